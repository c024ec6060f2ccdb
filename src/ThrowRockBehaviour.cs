/*
 * Drives a pooled rock projectile that an ogre holds and that can be knocked back toward it.
 * setOgreParent lights the flame, shootToOgre launches the rock at the ogre, and Update counts
 * down a three-second life before fading the rock out and handing it back to the ControllingStuff
 * pool. Hitting a dead crate fast enough breaks it and returns the rock at once, and resetObject
 * parks it out of view and disables it for reuse.
 */
using UnityEngine;

public class ThrowRockBehaviour : MonoBehaviour {

	private float lifeTime;

	private PunchingHit PH;
	private GameObject flameParticles;

	private GameObject ogreParent;
	private bool isShooting;
	private bool isFadingOut;
	private float speedFadeOut = 1.5f;
	private ControllingStuff CS;

	// Use this for initialization
	void Awake () {
		lifeTime = 3f;
		PH = GameObject.Find("PunchingBounds").GetComponent<PunchingHit>();
		CS = GameObject.Find("Controller").GetComponent<ControllingStuff>();
		// The rock prefab needs a direct child named RockFlame; otherwise getChildNum returns null
		// and reading gameObject from it fails here.
		flameParticles = getChildNum(this.transform, "RockFlame").gameObject;
	}

	/// <summary>
	/// Searches only direct children and returns the first whose name matches exactly; on no match
	/// it logs an error and returns null.
	/// </summary>
	public Transform getChildNum(Transform root, string nameX) {
		for(int i=0; i<root.childCount; i++) {
			if(string.Compare(root.GetChild(i).name, nameX)==0) {
				return root.GetChild(i);
			}
		}
		Debug.LogError("GetChildNum: Child '" + nameX + "' not found.");
		return null;
	}

	public void resetObject() {
		isShooting = false;
		isFadingOut = false;
		lifeTime = 3f;
		renderer.material.color = new Color(renderer.material.color.r,
		                                    renderer.material.color.g,
		                                    renderer.material.color.b,
               		                                     1f);
		ogreParent = null;
		// Disabling the component stops Update, so a parked rock neither ages nor fades until it
		// is enabled again.
		enabled = false;
		rigidbody.isKinematic = true;
		this.transform.position = new Vector3(0f, -50f, 0f);
	}

	public void setOgreParent(GameObject par) {
		ogreParent = par;
		flameParticles.particleSystem.Play();
	}

	public GameObject getOgreParent() {
		return ogreParent;
	}

	public bool isShootingToOgre() {
		return isShooting;
	}

	public void cleanUpObject() {
		// A rock still parented to something is not returned; only an active, free rock goes back
		// to the pool.
		if(enabled && !this.transform.parent) {
			CS.addTRBackToPool(this.gameObject);
		}
	}

	public void shootToOgre() {
		lifeTime = 3f;
		isShooting = true;
		// Points from a spot 2 units above the ogre's origin to the rock, and is then normalized
		// to length 1.
		Vector3 dirVec = (this.transform.position - (ogreParent.transform.position + new Vector3(0f, 2f, 0f)));
		dirVec.Normalize();
		// Steps the rock 1 unit toward the ogre before the launch.
		this.transform.position -= dirVec;
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		// Velocities are cleared first so the 700 impulse alone sets the flight toward the ogre.
		rigidbody.AddForce(-dirVec*700f, ForceMode.Impulse);
		flameParticles.particleSystem.Stop();
	}
	
	// Update is called once per frame
	void Update () {
		lifeTime -= Time.deltaTime;
		// The flame stops once, when the three-second life first runs out.
		if(lifeTime < 0 && !isFadingOut) {
			isFadingOut = true;
			flameParticles.particleSystem.Stop();
		}
		if(isFadingOut) {
			// Alpha drops by 1.5 per second, so from full opacity the fade takes about two thirds
			// of a second before the rock is pooled.
			renderer.sharedMaterial.color -= new Color(0f,0f,0f,speedFadeOut*Time.deltaTime);
			if(renderer.sharedMaterial.color.a <= 0f) {
				CS.addTRBackToPool(this.gameObject);
			}
		}
	}

	void OnCollisionEnter(Collision coll) {
		// Slow touches below a relative speed of 1.5 do not break the crate.
		if(coll.gameObject.CompareTag("DeadCrate") &&
		   coll.relativeVelocity.magnitude > 1.5f) {
			PH.hitDeadCrate(coll.collider);
			PH.doBreakDeadCrate(2500f, coll.collider, false);
			CS.addTRBackToPool(this.gameObject);
			flameParticles.particleSystem.Stop();
		}
	}

}
