/*
 * Drives an enemy that idles, turns to face the player when near and plays its combat loop when
 * nearer. After justDied it switches to a fade-out state: Update then only counts speedFadeOut
 * down each frame and destroys the object, skipping all player tracking.
 */
using UnityEngine;

public class AgentBehaviour : MonoBehaviour {

	public float minDist;
	public float minSecondDist;
	
	private bool cleanupAgent;
	public Material copyMaterial;
	
	public float speedFadeOut;
	
	private Collider katanaObj;
	
	// Use this for initialization
	void Start () {
		animation["AgentIdle"].wrapMode = WrapMode.Loop;
		animation["AgentCombat"].wrapMode = WrapMode.Loop;
		animation["AgentCombat"].speed = 0.8f;
		animation.Play();
		
		player = GameObject.FindWithTag("Player");
		
		// Reaches the sword collider through a fixed chain of child indexes, so changing the model
		// hierarchy breaks this lookup.
		katanaObj = transform.GetChild(1).GetChild(2).GetChild(0).GetChild(0).GetChild(0).GetChild(2).GetChild(0).GetChild(0).GetChild(1).collider;
	}
	
	GameObject player;
	
	// Update is called once per frame
	void Update () {
		
		if(cleanupAgent) {
			// Starting from the 1 set in justDied, this takes 100 frames before the object is
			// destroyed.
			speedFadeOut -= 0.01f;
			
			if(speedFadeOut <= 0f) {
				Destroy(this.gameObject);
			}
			
			return;
		}
		
		if(Vector3.Distance(player.transform.position, transform.position) < minDist) {
			Vector3 lookDir = player.transform.position - transform.position;
			lookDir.y = 0f;
			
			transform.rotation = Quaternion.LookRotation(lookDir);
			
			// This is checked only inside the minDist branch, so combat plays only when the player
			// is closer than both distances.
			if(Vector3.Distance(player.transform.position, transform.position) < minSecondDist) {
				animation.CrossFade("AgentCombat");
			} else {
				animation.CrossFade("AgentIdle");
			}
			
		} else {
			animation.CrossFade("AgentIdle");	
		}
	}
	
	public void justDied(Vector3 posDie) {
		// Repeat calls after the first death are ignored.
		if(cleanupAgent) {
			return;
		}
		
		Destroy(collider);
		
		Vector3 lookDir = posDie - transform.position;
		lookDir.y = 0;
		
		transform.rotation = Quaternion.LookRotation(lookDir);
		
		transform.GetChild(1).rigidbody.AddExplosionForce(40000f, posDie, 20f);
		
		Destroy(katanaObj);
		
		animation.Stop();
		cleanupAgent = true;
		
		speedFadeOut = 1f;
	}
}
