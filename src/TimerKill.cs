/*
 * Countdown that kills the player. A triggered box carrying TimerStartBehaviour starts it, Update
 * accumulates scaled time, and going past that box's limit shows the explosion at the player and
 * calls killPlayer. Other code can halt it through setRunning or resetObjectState.
 */
using UnityEngine;

public class TimerKill : MonoBehaviour {
	public TriggerBoxController[] triggerBoxes;
	private float currentElapsed;
	private bool isRunning;
	private float maxElapsed;
	private CharacterMotor CM;
	private RailCamera RC;
	public GameObject triggerBoom;
	private AudioSource sound;
	public float speedRunning = 1f;
	// Use this for initialization
	void Start () {
		triggerBoom.SetActive(false);
		CM = GameObject.FindWithTag("Player").GetComponent<CharacterMotor>();
		RC = GameObject.FindWithTag("MainCamera").GetComponent<RailCamera>();
		sound = GameObject.Find("LavaSound").audio;
	}
	
	public float getMaxElapsed() {
		return maxElapsed;
	}
	
	public float getCurrentElapsed() {
		return currentElapsed;
	}
	
	public bool running() {
		return isRunning;
	}
	// Update is called once per frame
	void Update () {
		for(int i=0;i<triggerBoxes.Length;i++) {
			// Starts only when idle, so triggering again while running does not restart the count.
			// If several boxes fire in one frame, the first in array order wins, because isRunning
			// is then already true.
			if (triggerBoxes[i].getTriggered() && triggerBoxes[i].GetComponent<TimerStartBehaviour>() && !isRunning) {
				currentElapsed = 0;
				isRunning = true;
				sound.Play();
				maxElapsed = triggerBoxes[i].GetComponent<TimerStartBehaviour>().getMaxElapsed();
				if (triggerBoxes[i].GetComponent<TimerStartBehaviour>().getShakeCam()) {
					RC.shake = true;
				}

			}
		}
		if (isRunning) {
			// speedRunning scales the count; at 2, a 10-second limit runs out after 5 real
			// seconds.
			currentElapsed += Time.deltaTime * speedRunning;
			if (currentElapsed > maxElapsed) {
				RC.shake = false;
				isRunning = false;
				doBoom();
				CM.killPlayer();
			}
		}
	}
	
	public void setRunning(bool set) {
		isRunning = set;
	}
	
	public void resetObjectState() {
		RC.shake = false;
		isRunning = false;
		maxElapsed = 0;
		currentElapsed = 0f;
	}
	
	public void doBoom() {
		isRunning = false;
		RC.shake = false;
		triggerBoom.transform.position = CM.transform.position;
		triggerBoom.SetActive(true);
	}
}
