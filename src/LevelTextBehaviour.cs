/*
 * Turns this object each frame to face the main camera, keeping its own height so it never tilts.
 */
using UnityEngine;

public class LevelTextBehaviour : MonoBehaviour
{
	private Transform cameraTrans;
	private void Start()
	{
		cameraTrans = GameObject.FindWithTag("MainCamera").transform;
	}
	private void Update()
	{
		Vector3 worldPosition = new Vector3(cameraTrans.position.x, transform.position.y, cameraTrans.position.z);
		transform.LookAt(worldPosition);
	}
}
