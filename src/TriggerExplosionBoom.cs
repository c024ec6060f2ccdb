/*
 * Fires once per reset when its own trigger box reports a hit: it stops the player's TimerKill
 * countdown and the camera shake, then shows the explosion object at a fixed world position.
 * resetObjectState re-arms it and hides the explosion.
 */
using UnityEngine;

public class TriggerExplosionBoom : MonoBehaviour {
	public GameObject triggerBoom;
	private TriggerBoxController TBC;
	private bool alreadyTriggered;
	private RailCamera RC;
	private TimerKill TK;
	
	// Use this for initialization
	void Start () {
		triggerBoom.SetActive(false);
		TBC = GetComponent<TriggerBoxController>();
		RC = GameObject.FindWithTag("MainCamera").GetComponent<RailCamera>();
		TK = GameObject.FindGameObjectWithTag("Player").GetComponent<TimerKill>();
	}
	
	public void resetObjectState() {
		alreadyTriggered = false;
		triggerBoom.SetActive(false);
	}
	// Update is called once per frame
	void Update () {
		if (TBC.getTriggered() && !alreadyTriggered) {
			alreadyTriggered = true;
			TK.setRunning(false);
			RC.shake = false;
			triggerBoom.transform.position = new Vector3(48.66f,1.77f,-68.75f);
			triggerBoom.SetActive(true);
		}
	}

}
