/*
 * Counts down timeOut only while the Rigidbody is non-kinematic. On expiry it either makes the
 * body kinematic, which then stops the countdown, or destroys the object. resetTimeOut restores
 * the starting value for reuse.
 */
using UnityEngine;

public class DestroyTime : MonoBehaviour 
{
	public float timeOut = 5.0f;
	public bool onlyKine = false;
	// Use this for initialization
	private float timeOutSave = 0.0f;
	
	void Start () 
	{
		timeOutSave = timeOut;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The countdown pauses while the body is kinematic, so a body frozen by onlyKine never
		// reaches Destroy.
		if(rigidbody.isKinematic)
		{
			return;
		}
		
		timeOut -= Time.deltaTime;
		if(timeOut < 0.0f)
		{
			if(onlyKine)
			{
				rigidbody.isKinematic = true;
			}
			else
			{
				Destroy(gameObject);
			}
		}
	}
	
	public void resetTimeOut()
	{
		timeOut = timeOutSave;	
	}
}
