using UnityEngine;

/// <summary>
/// A projectile thrown by the first boss. setDest sends it in a straight line to the point at the
/// given speed in units per second; it is removed once it gets there, or when the level is reset
/// on a respawn.
/// </summary>
public class ProjectileBossBehaviour : MonoBehaviour {
	private Vector3 dest;
	private float speed;
	private bool isFlying;

	public void setDest(Vector3 pos, float f) {
		dest = pos;
		speed = f;
		isFlying = true;
	}

	void Update () {
		if(!isFlying)
			return;
		Vector3 toDest = dest - transform.position;
		float step = speed * Time.deltaTime;
		if(toDest.magnitude <= step) {
			transform.position = dest;
			isFlying = false;
			Destroy(gameObject);
			return;
		}
		transform.position += toDest.normalized * step;
	}

	public void resetObjectState() {
		Destroy(gameObject);
	}
}
