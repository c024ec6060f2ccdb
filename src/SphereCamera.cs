using UnityEngine;

/// <summary>
/// Camera of the second boss's arena. It waits while the intro (CutsceneBoss2) drives the camera;
/// once that clears shouldWaitOnCutscene it keeps the distance and height from the arena's centre
/// (the parent of "Boss") it had at that moment, moves round the centre on the player's side and
/// looks at the player.
/// </summary>
public class SphereCamera : MonoBehaviour {
	public bool shouldWaitOnCutscene = true;

	private GameObject player;
	private Transform centre;
	private bool started;
	private float radius;
	private float height;

	void Start () {
		player = GameObject.FindWithTag("Player");
		centre = GameObject.Find("Boss").transform.parent;
	}

	void LateUpdate () {
		if(shouldWaitOnCutscene || player == null)
			return;
		if(!started) {
			started = true;
			Vector3 off = transform.position - centre.position;
			height = off.y;
			off.y = 0f;
			radius = off.magnitude;
		}
		Vector3 dir = player.transform.position - centre.position;
		dir.y = 0f;
		// A player standing on the centre gives no direction, so the camera stays where it is.
		if(dir.sqrMagnitude > 0.0001f)
			transform.position = centre.position + dir.normalized * radius + new Vector3(0f, height, 0f);
		transform.LookAt(player.transform.position);
	}
}
