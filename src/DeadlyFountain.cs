/*
 * Runs the fountain's particle systems and its collider on a timer, so the water only harms while
 * it is visibly falling. Once the linked trigger box fires, the fountain shuts down for good until
 * resetObjectState restarts the cycle.
 */
using UnityEngine;

public class DeadlyFountain : MonoBehaviour {
	private ParticleSystem[] particles = new ParticleSystem[7];
	private float timeWater;
	private bool isWatering;
	public float startDelay;
	public TriggerBoxController TBC;
	private bool stopWatering;
	
	void Start () {
		for (int a = 0; a < transform.childCount; a++) {
			particles[a] = transform.GetChild(a).particleSystem;
		}
		isWatering = true;
		timeWater = startDelay;
	}
	
	public void resetObjectState() {
		stopWatering = false;
		timeWater = startDelay;
		isWatering = true;
		enablePS();
	}

	void Update () {
		if (stopWatering) {
			return;
		}
	
		timeWater -= Time.deltaTime;
		
		if (isWatering) {
			if (timeWater < 0f) {
				isWatering = false;
				disablePS();
				// The off phase lasts 3 s, and the collider switches off 0.15 s into it, when the
				// timer drops below 2.85.
				timeWater = 3f;
			} else if (timeWater < 1.5f) {
				collider.enabled = true;
			}
		} else{
			if (timeWater < 0f) {
				enablePS();
				isWatering = true;
				// The on phase lasts 1.7 s, and the collider comes back when the timer drops below
				// 1.5, which is 0.2 s after the water restarts.
				timeWater = 1.7f;
			} else if (timeWater < 2.85f) {//water drops a little after it hits the ground
				collider.enabled = false;
			}
		}
		
		if (TBC && TBC.getTriggered()) {
			stopWatering = true;
			collider.enabled = false;
			disablePS ();
		}
	}
	
	private void disablePS() {
		if (particleSystem) {
			particleSystem.Stop();
		}
		for (int a = 0; a < transform.childCount; a++) {
			particles[a].Stop();
		}
	}
	
	private void enablePS() {
		if (particleSystem) {
			particleSystem.Play();
		}
		for (int a = 0; a < transform.childCount; a++) {
			particles[a].Play();
		}
	}
	
}
