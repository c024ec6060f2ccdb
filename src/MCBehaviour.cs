using UnityEngine;

/// <summary>
/// The bat (its colliders tagged EnemyBat, this script on the root). It hovers at its post and,
/// while the player is within alertDistance of that post, flies at the player. A punch knocks it
/// away from the hit and it drops; once down it is handed to the CheckpointManager as type 15,
/// which brings it back through reInitObject on a respawn.
/// </summary>
public class MCBehaviour : MonoBehaviour {
	private Vector3 origPos;
	private Quaternion origRot;
	private GameObject player;
	private CheckpointController CPC;
	private bool isDead;
	private bool stopAttacking;
	private float timeDead;
	private float flyTime;
	private Vector3 fallVelocity;
	private float speed = 2.0f;
	private float alertDistance = 5.0f;

	void Start () {
		origPos = transform.position;
		origRot = transform.rotation;
		player = GameObject.FindWithTag("Player");
		CPC = GameObject.Find("CheckpointManager").GetComponent<CheckpointController>();
	}

	void Update () {
		if(!player)
			return;
		if(isDead) {
			// Knocked away and falling for 1.5 s, spinning, before cleanup.
			timeDead -= Time.deltaTime;
			fallVelocity.y -= 9.81f * Time.deltaTime;
			transform.position += fallVelocity * Time.deltaTime;
			transform.Rotate(0f, 0f, 360f * Time.deltaTime);
			if(timeDead < 0f)
				cleanUpObject();
			return;
		}
		flyTime += Time.deltaTime;
		Vector3 pPos = player.transform.position;
		Vector3 target = origPos;
		// The distance is measured from the post, so the bat gives up once the player has left it.
		if(!stopAttacking && Vector3.Distance(pPos, origPos) < alertDistance) {
			target = pPos + new Vector3(0f, 0.5f, 0f);
			transform.LookAt(new Vector3(pPos.x, transform.position.y, pPos.z));
		}
		// The wing beat bobs it up and down.
		target.y += Mathf.Sin(flyTime * 6f) * 0.15f;
		Vector3 move = target - transform.position;
		float step = speed * Time.deltaTime;
		if(move.magnitude > step)
			transform.position += move.normalized * step;
		else
			transform.position = target;
	}

	public void kill(Vector3 from) {
		isDead = true;
		timeDead = 1.5f;
		Vector3 away = transform.position - from;
		away.y = 0f;
		fallVelocity = away.normalized * 3f + new Vector3(0f, 2f, 0f);
		if(collider)
			collider.enabled = false;
	}

	public bool getDead() {
		return isDead;
	}

	public void cleanUpObject() {
		if(isDead) {
			isDead = false;
			if(collider)
				collider.enabled = true;
			CPC.DestroyObject(gameObject, 15);
		}
	}

	public void reInitObject() {
		transform.position = origPos;
		transform.rotation = origRot;
		flyTime = 0f;
		stopAttacking = false;
	}

	public void resetObjectState() {
		transform.position = origPos;
		transform.rotation = origRot;
		stopAttacking = false;
	}

	public void stopAttackingPlayer() {
		stopAttacking = true;
	}
}
