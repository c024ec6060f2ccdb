/*
 * Holds a per-trigger time limit and shake flag that TimerKill reads when starting its countdown.
 */
using UnityEngine;

public class TimerStartBehaviour : MonoBehaviour {

	public bool shakeCam;
	public float maxElapsed = 10f;

	public float getMaxElapsed() {
		return maxElapsed;
	}
	
	public bool getShakeCam() {
		return shakeCam;
	}
}
