/*
 * Drives an enemy that throws pooled rocks at the player while the player is within maxDist, one
 * throw per attack cycle. Start detaches the sibling falling rock and smoke effect and saves their
 * positions and its own for reInitObject. Update aims, releases a rock partway through the attack
 * animation, then waits two seconds before starting the next attack. A rock that enters its
 * trigger while reporting isShootingToOgre costs a life. On the last life the enemy is knocked
 * back and the falling rock is released. A death timer then runs, and its expiry hands the object
 * to the checkpoint controller through cleanUpObject.
 */
using UnityEngine;

public struct saveTransformData {
	public Vector3 position;
	public Quaternion rotation;
	public Transform trans;
	
	public saveTransformData(Vector3 pos, Quaternion rot, Transform trans) {
		position = pos;
		rotation = rot;
		this.trans = trans;
	}
}

public class Ogre2EnemyBehaviour : MonoBehaviour {
	
	public float speedThrow = 500f;
	public float maxDist = 7f;
	/// <summary>
	/// Starts at 1, so the first qualifying rock kills; both cleanUpObject and reInitObject set it
	/// back to 1.
	/// </summary>
	private int amountLives = 1;
	private float speedDead = 0.4f;
	public float powerDie = 2.5f;
	public GameObject rockThrow;
	private GameObject player;
	private bool throwed = false;
	private float timeWait = 0f;
	private bool isDead = false;
	private float timeDead = 0f;
	private GameObject ParticleSmoke;
	private CheckpointController CPC;
	private GameObject fallingRock;
	private int saveLayer;
	private Vector3 savedRockPosition;
	private Vector3 savedPosition;
	private ControllingStuff CS;
	private GameObject newRock;
	
	private AudioSource throwRockAudio;
	
	// Use this for initialization
	void Start () {
		animation["Ogre2_Attack3"].wrapMode = WrapMode.Once;
		animation["Ogre2_Attack1"].wrapMode = WrapMode.Loop;
		animation["Ogre2_Hit"].wrapMode = WrapMode.Once;
		animation["Ogre2_Died"].wrapMode = WrapMode.Once;
		animation.Play("Ogre2_Attack3");
		player = GameObject.FindWithTag("Player");
		// Both helpers are found among this object's siblings and then unparented, so they stay
		// fixed in world space when the enemy moves or dies.
		fallingRock = getChildNum(transform.parent, "FallingRock").gameObject;
		fallingRock.transform.parent = null;
		saveLayer = fallingRock.layer;
		savedRockPosition = fallingRock.transform.position;
		savedPosition = transform.position;
		ParticleSmoke = getChildNum(transform.parent, "ParticleSmoke").gameObject;
		ParticleSmoke.GetComponent<CFX_AutoDestructShuriken>().UnfollowParent();
		ParticleSmoke.SetActive(false);
		CS = GameObject.Find("Controller").GetComponent<ControllingStuff>();
		CPC = GameObject.Find("CheckpointManager").GetComponent<CheckpointController>();
		throwRockAudio = GameObject.Find("ThrowRockAudio").audio;
	}
	
	private GameObject getRock() {
		
		// Takes a rock from the ControllingStuff pool at the rockThrow marker's pose, gives it the
		// marker's parent, and forces its scale.
		GameObject rock = CS.queueThrowRockFromPool(rockThrow.transform.position, rockThrow.transform.rotation);
		rock.transform.parent = rockThrow.transform.parent;
		
		rock.transform.localScale = new Vector3(0.23f, 0.307f, 0.307f);
		return rock;
	}
	
	/// <summary>
	/// Returns the first direct child whose name matches exactly, otherwise logs an error and
	/// returns null.
	/// </summary>
	public Transform getChildNum(Transform root, string nameX) {
		for (int i = 0; i < root.childCount; ++i) {
			if (string.Compare(root.GetChild(i).name, nameX) == 0) {
				return root.GetChild(i);
			}
		}
		
		Debug.LogError("GetChildNum: Child '" + nameX + "' not found.");
		return null;
	}
	
	/// <summary>
	/// Called when the death timer runs out; resets the attack state and passes this object to the
	/// checkpoint controller.
	/// </summary>
	private void cleanUpObject() {
		if (isDead) {
			isDead = false;
			throwed = false;
			animation.Play("Ogre2_Attack3");
			timeWait = 0f;
			timeDead = 0f;
			amountLives = 1;
			CPC.DestroyObject(gameObject, 11);
		} 
		amountLives = 1;
		animation.Stop();
	}
	
	public void reInitObject() {
		throwed = false;
		animation.Stop();
		timeWait = 0f;
		amountLives = 1;
		
		rigidbody.isKinematic = true;
		transform.position = savedPosition;
		animation.Play("Ogre2_Walk");
		
		fallingRock.layer = saveLayer;
		fallingRock.rigidbody.isKinematic = true;
		fallingRock.collider.enabled = true;
		fallingRock.transform.position = savedRockPosition;
		
		fallingRock.GetComponent<DestroyTime>().resetTimeOut();
	}

	// Update is called once per frame
	void Update () {
		if (isDead) {
			// timeDead starts at 0.75 and drops by 0.4 per second, so cleanup runs about 1.875
			// seconds after death.
			timeDead -= speedDead*Time.deltaTime;
			if (timeDead < 0.0f)
				cleanUpObject();
			
			return;
		}
		// The enemy does nothing, not even turn, while the player is out of range or while the
		// Attack1 loop started by hasKilledPlayer plays.
		if (Vector3.Distance(transform.position, player.transform.position) > maxDist || animation.IsPlaying("Ogre2_Attack1"))
			return;

		if (!throwed && !animation.IsPlaying("Ogre2_Attack3") && !animation.IsPlaying("Ogre2_Hit")) {
			animation.Play("Ogre2_Attack3");
		} 
		
		// Uses its own height so it only turns around the vertical axis.
		transform.LookAt(new Vector3(player.transform.position.x, transform.position.y, player.transform.position.z));
		
		// Release happens once Attack3 passes 40% of its length; throwed blocks further releases
		// until the wait ends.
		if (!throwed && animation["Ogre2_Attack3"].normalizedTime  > 0.4f) {
			newRock = getRock();
			newRock.GetComponent<ThrowRockBehaviour>().enabled = true;
			newRock.GetComponent<ThrowRockBehaviour>().setOgreParent(gameObject);
			newRock.transform.parent = null;
			newRock.rigidbody.isKinematic = false;
			// dir points from a spot 0.3 above the player toward the rock, so the impulse along
			// -dir sends it at the player. Velocities are zeroed so only this impulse sets the
			// motion.
			Vector3 dir = newRock.transform.position - (player.transform.position + new Vector3(0,0.3f,0));
			dir.Normalize();
			newRock.rigidbody.velocity = Vector3.zero;
			newRock.rigidbody.angularVelocity = Vector3.zero;
			newRock.rigidbody.AddForce(-dir * speedThrow, ForceMode.Impulse);
			throwRockAudio.Play();
			throwed = true;
		}
		
		if (throwed == true) {
			timeWait += Time.deltaTime;
			// Two seconds after a throw, Attack3 restarts and the next throw becomes possible.
			if (timeWait > 2.0f) {
				throwed = false;
				animation.Play("Ogre2_Attack3");
				timeWait = 0f;
			}
		}
	}
	
	public void hasKilledPlayer() {
		animation.Play("Ogre2_Attack1");
	}

	void OnTriggerEnter(Collider coll) {
		
		if (isDead)
			return;

		Transform parentTrans = coll.transform.parent;
		// Only colliders whose parent carries a ThrowRockBehaviour reporting isShootingToOgre
		// count as hits.
		if (parentTrans && parentTrans.gameObject && parentTrans.gameObject.GetComponent<ThrowRockBehaviour>() && parentTrans.gameObject.GetComponent<ThrowRockBehaviour>().isShootingToOgre()) {
			amountLives--;
			throwed = false;
			audio.Play();
			if (amountLives == 0) {
				rigidbody.isKinematic = false;
				// Knockback points from the player toward the hitting collider, scaled by
				// powerDie.
				rigidbody.AddForce((coll.transform.position - player.transform.position).normalized*powerDie, ForceMode.Impulse);
				// The falling rock is handed to physics with its collider off.
				fallingRock.layer = 0;
				fallingRock.rigidbody.isKinematic = false;
				fallingRock.collider.enabled = false;
				fallingRock.rigidbody.WakeUp();
				ParticleSmoke.SetActive(true);
				ParticleSmoke.transform.parent = null;
				animation.CrossFade("Ogre2_Died");
				isDead = true;
				timeDead = 0.75f;
			} else {
				animation.CrossFade("Ogre2_Hit");
				// Attack3 is queued to start, with a 1.5 second fade, once the hit animation
				// completes.
				animation.CrossFadeQueued("Ogre2_Attack3", 1.5f, QueueMode.CompleteOthers);
			}
		}
	}
}
