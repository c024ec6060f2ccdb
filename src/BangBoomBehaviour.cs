/*
 * Remembers the world position and rotation from Start, and resetObjectState puts the object back
 * there.
 */
using UnityEngine;

public class BangBoomBehaviour : MonoBehaviour 
{
	private Vector3 savePos;
	private Quaternion saveRot;

	// Use this for initialization
	void Start () 
	{
		savePos = transform.position;
		saveRot = transform.rotation;
	}
	
	public void resetObjectState()
	{
		transform.position = savePos;
		transform.rotation = saveRot;
	}
}
