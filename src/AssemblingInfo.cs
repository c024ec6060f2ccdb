using UnityEngine;

/// <summary>
/// Records local position and rotation once per frame into 300-slot buffers and plays them back in
/// reverse on request.
/// </summary>
public class AssemblingInfo : MonoBehaviour 
{
	private bool shouldRecord = false;
	private int currPos = 0;
	private float speedGoingBack = 1;

	//data
	private Vector3 [] savePos = new Vector3[300];
	private Quaternion [] saveRot = new Quaternion[300];
	private bool goingBack = false;

	private float timeSmoothRot = 0;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Frames where the game is paused (timeScale 0) are not recorded, so pauses leave no
		// duplicate entries. Recording stops once the 300 slots are full.
		if (shouldRecord && Time.timeScale != 0 && currPos < savePos.Length)
		{
			savePos[currPos] = transform.localPosition;
			saveRot[currPos] = transform.localRotation;
			currPos++;
		}

		if (goingBack && currPos >= 0)
		{
			transform.localPosition = savePos[currPos];
			transform.localRotation = saveRot[currPos];
		}
	}

	/// <summary>
	/// Steps back one recorded frame and returns false once the start has been reached and the
	/// object has been reset.
	/// </summary>
	public bool goToPreviousData()
	{

		goingBack = true;
		shouldRecord = false;
		// Makes the body kinematic so physics does not fight the poses being played back.
		if (this.rigidbody)
		{
			rigidbody.isKinematic = true;
		}
		// After recording, currPos points one past the last entry, so the first call steps onto
		// the last recorded frame.
		currPos--;
		


		if (currPos < 0)
		{
			currPos = 0;
			transform.localPosition = savePos[currPos];
			transform.localRotation = saveRot[currPos];
			resetObjectState();
			return false;
		}
		return true;
	}

	void resetObjectState()
	{
		// Snaps back to the first recorded pose and clears all recording and playback state.
		if(currPos != 0)
		{
			transform.localPosition = savePos[0];
			transform.localRotation = saveRot[0];
		}
		shouldRecord = false;
		goingBack = false;
		currPos = 0;
		if (this.rigidbody)
		{
			rigidbody.isKinematic = false;
		}
	}

	public void recordOneNow()
	{
		if (currPos == savePos.Length)
		{
			return;
		}
		savePos[currPos] = transform.localPosition;
		saveRot[currPos] = transform.localRotation;
		currPos++;
	}

	public void stopRecording()
	{
		shouldRecord = false;
	}

	public void DoAssembleRecording()
	{
		shouldRecord = true;
	}
}
