/*
 * Plain value record of a rock's falling flag, rigidbody kinematic and gravity settings, position,
 * and whether the rock and its collider are enabled.
 */
using UnityEngine;

public struct FallingRockData {
	public bool isFalling, isKinematic, useGravity;
	public Vector3 position;
	public bool enabled, colliderEnabled;
	public FallingRockData(bool isFalling, bool isKinematic, bool useGravity, Vector3 position, bool enabled, bool collEnabled){
		this.isFalling = isFalling;
		this.isKinematic = isKinematic;
		this.useGravity = useGravity;
		this.position = position;
		this.enabled = enabled;
		this.colliderEnabled = collEnabled;
	}
}
