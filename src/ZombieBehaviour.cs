/*
 * Controls a single zombie. Awake caches the player, three spawn points with their particle spots,
 * looping walk animations at 1.5× speed, the armature's "master" bone used for death impulses, and
 * a hidden smoke child. doJob picks a random walk, places the zombie at spawn 1–3 and enables the
 * component. Update then walks it toward the player on the horizontal plane, or idles facing the
 * player. After kill or killWithoutForce, Update shrinks the zombie and destroys it about 2.5 s
 * later.
 */
using UnityEngine;
using System;

public class ZombieBehaviour : MonoBehaviour {
	
	private GameObject player;
	private GameObject spawnPos1;
	private GameObject spawnPos2;
	private GameObject spawnPos3;
	
	private ParticleSystem spawnParticle1;
	private ParticleSystem spawnParticle2;
	private ParticleSystem spawnParticle3;
	
	private Boolean isDead = false;
	private GameObject forceObject;
	private float timeDead = 0;
	
	private GameObject ParticleSmoke;
	
	private Boolean stopAttacking = false;
	
	private Vector3 origScale;
	
	private float decreaseScale;
	
	private float speedMove = 0.7f;
	private float speedDead = 0.6f;
	
	void Awake() {
		origScale = transform.localScale;
		player = GameObject.FindWithTag("Player");
		spawnPos1 = GameObject.Find("SpawnZombie1");
		spawnPos2 = GameObject.Find("SpawnZombie2");
		spawnPos3 = GameObject.Find("SpawnZombie3");
		spawnParticle1 = GameObject.Find("ZombieParticleSpot1").particleSystem;
		spawnParticle2 = GameObject.Find("ZombieParticleSpot2").particleSystem;
		spawnParticle3 = GameObject.Find("ZombieParticleSpot3").particleSystem;
		
		animation["walk01"].wrapMode = WrapMode.Loop;
		animation["idle01"].wrapMode = WrapMode.Loop;
		animation["walk02"].wrapMode = WrapMode.Loop;
		animation["walk03"].wrapMode = WrapMode.Loop;
		animation["walk04"].wrapMode = WrapMode.Loop;
		
		animation["walk01"].normalizedSpeed = 1.5f;
		animation["walk02"].normalizedSpeed = 1.5f;
		animation["walk03"].normalizedSpeed = 1.5f;
		animation["walk04"].normalizedSpeed = 1.5f;
		
		animation.Play("idle01");
		
		// forceObject is looked up under the root transform, while ParticleSmoke is looked up
		// under this transform.
		forceObject = getChildNum(getChildNum(transform.root, "Armature"), "master").gameObject;
		
		ParticleSmoke = getChildNum(getChildNum(getChildNum(transform, "Armature"), "master"), "ParticleSmoke").gameObject;
		ParticleSmoke.SetActive(false);
	}
	
	/// <summary>
	/// Searches only direct children. On a miss it logs an error and returns null, so a missing
	/// bone makes the chained calls in Awake throw.
	/// </summary>
	public Transform getChildNum(Transform root, String nameX) {
		for (int i = 0; i < root.childCount; i++) {
			if (String.Compare(root.GetChild(i).name, nameX) == 0) {
				return root.GetChild(i);
			}
		}
		Debug.LogError("GetChildNum: Child '" + nameX + "' not found.");
		return null;
	}
	
	public Boolean getDead() {
		return isDead;
	}
	
	public void resetObjectState() {
		// Only an enabled zombie is destroyed; a disabled one stays for reuse.
		if (this.enabled)
			Destroy(gameObject);
	}
	
	public void kill(Vector3 impactPos) {
		killWithoutForce();
		
		// Existing bone motion is cleared so the launch is the same however the zombie was moving.
		forceObject.rigidbody.velocity = Vector3.zero;
		forceObject.rigidbody.angularVelocity = Vector3.zero;
		
		forceObject.rigidbody.AddForce(0f, 50f, 0f, ForceMode.Impulse);
		forceObject.rigidbody.AddExplosionForce(250.0f, impactPos, 4.0f, 0, ForceMode.Impulse);
	}
	
	public void killWithoutForce() {
		// With the collider off the zombie can't be hit again, and the death timer and shrink rate
		// start here.
		collider.enabled = false;
		isDead = true;
		animation.enabled = false;

		forceObject.rigidbody.AddForce(0f, 0.1f, 0f, ForceMode.Force);
		timeDead = 1.5f;
		
		// The shrink rate is set so the scale reaches zero as timeDead does: with origScale.x 1.5
		// the rate is 1 × 0.6 per second, so 1.5 lasts 2.5 s, and timeDead 1.5 at 0.6 per second
		// also ends at 2.5 s.
		decreaseScale = origScale.x / 1.5f;
	}
	
	public void destroyYourself() {
			Destroy(gameObject);
	}
	
	void Update () {
		
		if (isDead) {
			timeDead -= speedDead * Time.deltaTime;
			
			Vector3 tempScale = transform.localScale;
			
			if (tempScale.x > 0.0f) {	
				// The same amount is taken off every axis, based on the x scale only.
				float decreaseScale_ = decreaseScale * Time.deltaTime * speedDead;
				tempScale.x -= decreaseScale_;
				tempScale.y -= decreaseScale_;
				tempScale.z -= decreaseScale_;
				transform.localScale = tempScale;
			}
			
			if (timeDead < 0)
				Destroy(gameObject);
			
			// Below 0.35 s of timer left, which is about the last 0.58 s, the death animation is
			// requested.
			if (timeDead < 0.35f)
				animation.Play("death01");
			return;
		}
		
		if (stopAttacking){
				animation.Play("idle01");
				return;
		}
		
		// Once the player is past x = −9.8 the zombie stops and only turns to face them.
		if (player.transform.position.x > -9.8f) {
			animation.Play("idle01");
			transform.LookAt(new Vector3(player.transform.position.x, transform.position.y, player.transform.position.z));
			return;
		}
		
		Vector3 dir = player.transform.position - transform.position;
		dir = dir.normalized;
		
		// y is dropped after normalizing, so when the heights differ the horizontal speed is below
		// speedMove.
		dir.y = 0;
		
		transform.position = transform.position + (dir * speedMove * Time.deltaTime);
		
		transform.LookAt(new Vector3(player.transform.position.x, transform.position.y, player.transform.position.z));
	}
		
		
	public void stopAttackingPlayer() {
		stopAttacking = true;
	}
	
	public void doJob(int startPos) {
		// Each check draws a fresh random value, giving walk01 25%, walk02 18.75%, walk03 about
		// 14.1% and walk04 about 42.2%.
		if (UnityEngine.Random.value < 0.25f) {
			animation.Play("walk01");
		} else if (UnityEngine.Random.value < 0.25f) {
			animation.Play("walk02");
		} else if (UnityEngine.Random.value < 0.25f) {
			animation.Play("walk03");
		} else {
			animation.Play("walk04");
		}
		
		// Any startPos other than 1–3 leaves the position unchanged and plays no particles, but
		// the zombie is still enabled.
		switch (startPos){
		case 1:
			transform.position = spawnPos1.transform.position;
			spawnParticle1.Play();
			break;
		case 2:
			transform.position = spawnPos2.transform.position;
			spawnParticle2.Play();
			break;
		case 3:
			transform.position = spawnPos3.transform.position;
			spawnParticle3.Play();
			break;
		}
		
		enabled = true;
	}
}
