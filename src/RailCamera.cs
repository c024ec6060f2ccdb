using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// On MainCamera: rides the rail that the CameraNodeInfo nodes lay out. Every link from a node to
/// one of its attachedToNodes is a stretch of rail; the camera glides to the point of the rail
/// nearest the player and turns to look at the player plus offsetPlayer. On a stretch that starts
/// at an isFree node the camera leaves the rail and keeps the offset to the player it had when it
/// got there; on a releaseHeight stretch it keeps only that height offset. Without a rail it
/// follows the player freely. The links are read by fillNodes, so a node changed later counts
/// once the rail is refilled (CheckpointController does so at checkpoints and respawns).
/// </summary>
public class RailCamera : MonoBehaviour {
	public bool shake;
	public Vector3 offsetPlayer = new Vector3(0f, 0.5f, 0f);

	private List<CameraNodeInfo> railFrom = new List<CameraNodeInfo>();
	private List<Transform> railTo = new List<Transform>();
	private GameObject player;
	private int currentStretch = -2;
	private Vector3 keptOffset;
	private Vector3 shakeOffset;
	private bool waitOnCutscene;
	private float speedFollow = 3.0f;
	private float speedLook = 5.0f;
	private float shakeAmount = 0.08f;

	// Awake, not Start: Boss1Behaviour disables this script in its Start, and CheckpointController
	// still calls lookAtPlayer on it.
	void Awake () {
		player = GameObject.FindWithTag("Player");
		fillNodes();
	}

	void LateUpdate () {
		// A cutscene drives the camera until it calls startWork.
		if(LevelController.isInCutscene)
			waitOnCutscene = true;
		if(waitOnCutscene || player == null)
			return;
		transform.position -= shakeOffset;
		Vector3 target = getTarget(false);
		transform.position += (target - transform.position) * Mathf.Min(1f, Time.deltaTime * speedFollow);
		Vector3 look = player.transform.position + offsetPlayer - transform.position;
		if(look != Vector3.zero)
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(look), Mathf.Min(1f, Time.deltaTime * speedLook));
		if(shake)
			shakeOffset = new Vector3(Random.Range(-shakeAmount, shakeAmount), Random.Range(-shakeAmount, shakeAmount), Random.Range(-shakeAmount, shakeAmount));
		else
			shakeOffset = Vector3.zero;
		transform.position += shakeOffset;
	}

	private Vector3 getTarget(bool imm) {
		Vector3 p = player.transform.position;
		int best = -1;
		float bestDist = 0f;
		Vector3 bestPoint = p;
		for(int i = 0; i < railFrom.Count; i++) {
			Vector3 a = railFrom[i].transform.position;
			Vector3 ab = railTo[i].position - a;
			float t = ab.sqrMagnitude > 0f ? Vector3.Dot(p - a, ab) / ab.sqrMagnitude : 0f;
			if(t < 0f)
				t = 0f;
			else if(t > 1f)
				t = 1f;
			Vector3 point = a + ab * t;
			float d = (point - p).sqrMagnitude;
			if(best == -1 || d < bestDist) {
				best = i;
				bestDist = d;
				bestPoint = point;
			}
		}
		// Reaching another stretch takes the camera's offset to the player at that moment; a jump
		// (goImm) keeps the one it had.
		if(best != currentStretch && !imm)
			keptOffset = transform.position - p;
		currentStretch = best;
		if(best == -1 || railFrom[best].isFree)
			return p + keptOffset;
		if(railFrom[best].releaseHeight)
			bestPoint.y = p.y + keptOffset.y;
		return bestPoint;
	}

	public void fillNodes() {
		CameraNodeInfo[] nodes = (CameraNodeInfo[])Object.FindObjectsOfType(typeof(CameraNodeInfo));
		for(int i = 0; i < nodes.Length; i++) {
			if(nodes[i].attachedToNodes == null)
				continue;
			for(int j = 0; j < nodes[i].attachedToNodes.Count; j++) {
				// A cut link (null) ends the rail at this node.
				if(nodes[i].attachedToNodes[j] != null) {
					railFrom.Add(nodes[i]);
					railTo.Add(nodes[i].attachedToNodes[j].transform);
				}
			}
		}
	}

	public void clearAllTheNodes() {
		railFrom.Clear();
		railTo.Clear();
		currentStretch = -2;
	}

	/// <summary>
	/// Jumps to the camera's place on the rail at once, looking at the player.
	/// </summary>
	public void goImm() {
		transform.position = getTarget(true);
		shakeOffset = Vector3.zero;
		lookAtPlayer();
	}

	public void lookAtPlayer() {
		transform.LookAt(player.transform.position + offsetPlayer);
	}

	public void startWork() {
		waitOnCutscene = false;
	}
}
