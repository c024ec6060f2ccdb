/*
 * On every frame, logs the phase of each active touch, prefixed by that touch's index in this
 * frame's touch list.
 */
using UnityEngine;

public class TestGyro : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// With no touches the loop does nothing and nothing is logged.
		for(int i=0;i<Input.touchCount;i++) {
			Touch touch = Input.GetTouch(i);
			switch(touch.phase) {
			case TouchPhase.Began:
				Debug.Log(i+". Began.");
				break;
			case TouchPhase.Moved:
				Debug.Log(i+". Moved.");
				break;
			case TouchPhase.Stationary:
				Debug.Log(i+". Stationary.");
				break;
			case TouchPhase.Ended:
				Debug.Log(i+". Ended.");
				break;
			case TouchPhase.Canceled:
				Debug.Log(i+". Canceled");
				break;
			}
		}
	}
}
