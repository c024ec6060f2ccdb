/*
 * On every frame that the linked trigger box reports a hit, moves the player to the target
 * transform; for targets on layer 20 it also calls the rail camera's goImm.
 */
using UnityEngine;

public class TeleportTo : MonoBehaviour {
	public TriggerBoxController teleportTrigger;
	public Transform teleportPosition;
	private GameObject player;
	private RailCamera RC;
	
	// Use this for initialization
	void Start () {
		player = GameObject.FindWithTag("Player");
		RC = GameObject.FindWithTag("MainCamera").GetComponent<RailCamera>();
	}
	
	// Update is called once per frame
	void Update () {
		if (teleportTrigger.getTriggered()) {
			player.transform.position = teleportPosition.position;
			if(teleportPosition.gameObject.layer == 20) {
				RC.goImm();
			}
		}
	}
}
