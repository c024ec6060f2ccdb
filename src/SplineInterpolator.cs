using UnityEngine;

/// <summary>
/// On MainCamera: while enabled, flies the camera along the path SplineController gave it, on a
/// smooth curve through the nodes in flightTime seconds, turning from the camera's own rotation to
/// the last node's. At the end it stays there and getBackLoop turns true until setBackLoop clears
/// it (ShopBehaviour then opens the shop's GUI).
/// </summary>
public class SplineInterpolator : MonoBehaviour {
	private Transform[] nodes;
	private Quaternion startRot;
	private float elapsed;
	private float flightTime = 3.0f;
	private bool isFlying;
	private bool backLoop;

	public void startFlight(Transform[] path) {
		nodes = path;
		startRot = transform.rotation;
		elapsed = 0f;
		isFlying = true;
		backLoop = false;
	}

	void Update () {
		if(!isFlying)
			return;
		elapsed += Time.deltaTime;
		float progress = Mathf.Min(elapsed / flightTime, 1f);
		int last = nodes.Length - 1;
		if(last == 0 || progress >= 1f) {
			transform.position = nodes[last].position;
			transform.rotation = nodes[last].rotation;
			isFlying = false;
			backLoop = true;
			return;
		}
		float s = progress * last;
		int i = (int)Mathf.Floor(s);
		Vector3 p0 = nodes[i > 0 ? i - 1 : 0].position;
		Vector3 p3 = nodes[i + 2 <= last ? i + 2 : last].position;
		transform.position = catmullRom(p0, nodes[i].position, nodes[i + 1].position, p3, s - i);
		transform.rotation = Quaternion.Slerp(startRot, nodes[last].rotation, progress);
	}

	private Vector3 catmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t) {
		return (p1 * 2f + (p2 - p0) * t + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * (t * t) + (p1 * 3f - p0 - p2 * 3f + p3) * (t * t * t)) * 0.5f;
	}

	public bool getBackLoop() {
		return backLoop;
	}

	public void setBackLoop(bool b) {
		backLoop = b;
	}
}
