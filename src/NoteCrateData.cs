using UnityEngine;

/// <summary>
/// One queued request for a broken note crate from ControllingStuffOLD's pool: where the pieces
/// appear, whether they carry notes, and the break force applied to them.
/// </summary>
public struct NoteCrateData {
	public Vector3 position;
	public Quaternion rotation;
	public bool addStuff;
	public Vector3 explosionPosition;
	public float radius;
	public float power;
}
