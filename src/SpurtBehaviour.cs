using UnityEngine;

/// <summary>
/// The second boss's spurt (the "Spurt" object). startSpurting sends it from the start point to
/// the target over the given time, facing the target; its collider and particles are on only
/// while it runs.
/// </summary>
public class SpurtBehaviour : MonoBehaviour {
	private Vector3 fromPos;
	private Vector3 targetPos;
	private float duration;
	private float elapsed;
	private bool isSpurting;

	void Start () {
		setRunning(false);
	}

	public void startSpurting(Vector3 target, Vector3 from, float time) {
		fromPos = from;
		targetPos = target;
		duration = time;
		elapsed = 0f;
		transform.position = from;
		transform.LookAt(target);
		setRunning(true);
	}

	void Update () {
		if(!isSpurting)
			return;
		elapsed += Time.deltaTime;
		float t = duration > 0f ? Mathf.Min(elapsed / duration, 1f) : 1f;
		transform.position = fromPos + (targetPos - fromPos) * t;
		if(t >= 1f)
			setRunning(false);
	}

	private void setRunning(bool run) {
		isSpurting = run;
		if(collider)
			collider.enabled = run;
		if(particleSystem) {
			if(run)
				particleSystem.Play();
			else
				particleSystem.Stop();
		}
	}
}
