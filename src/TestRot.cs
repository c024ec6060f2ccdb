using UnityEngine;

public class TestRot : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Turns by frame, not by time: at 60 fps this is 360 degrees per second about local Y.
		transform.Rotate(0, 6, 0);
	}
}
