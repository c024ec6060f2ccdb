using UnityEngine;

public class TeleporterSelect : MonoBehaviour {
	public int levelNumber;
	public int worldNumber;
	private LevelInfoBehaviour LIB;

	// Use this for initialization
	void Awake () {
		// Expects an object named LevelInfo plus the world number, e.g. LevelInfo2 for world 2.
		LIB = GameObject.Find("LevelInfo"+worldNumber.ToString()).GetComponent<LevelInfoBehaviour>();
	}
	// Update is called once per frame
	void Update () {
	}
	
	void OnTriggerEnter(Collider coll) {
		if (coll.gameObject.CompareTag("Player")) {
			LIB.showScreen(levelNumber,worldNumber);
		}
	}
}
