/*
 * Stores the start position. Touching a MovingPlatform trigger stops animation and knocks the
 * pelvis bone away with an impulse. resetObjectState turns animation back on and restores the
 * position.
 */
using UnityEngine;

public class ArcherRagdoll : MonoBehaviour 
{
	private Vector3 savedTrans;
	// Use this for initialization
	void Start () 
	{
		savedTrans = transform.position;
	}

	void resetObjectState()
	{
		animation.enabled = true;
		transform.position = savedTrans;
	}

	void OnTriggerEnter(Collider coll) 
	{
				if (coll.CompareTag("MovingPlatform")){
		animation.enabled = false;
		// The impulse pushes the pelvis toward negative x and upward.
		GameObject.Find("ArcherRagdoll/RigPelvis").rigidbody.AddForce(new Vector3(-700.0f,350.0f,0.0f), ForceMode.Impulse);
		
						
				}

	}
}
