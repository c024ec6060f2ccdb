/*
 * Plays a splash effect and sound where an enemy or a TriggerCheck object enters this water
 * trigger box. The splash height is worked out once in Start from the box's top surface.
 */
using UnityEngine;

public class WaterSplash : MonoBehaviour {

	public GameObject splash;
	private float splashY;
	private AudioSource splashSnd;
	private CharacterMotor CM;

	// Use this for initialization
	void Start () {
		CM = GameObject.FindWithTag("Player").GetComponent<CharacterMotor>();
		splashSnd = GameObject.Find("SplashSound").audio;
		if(splashSnd == null) {
			Debug.LogError("Splash sound not found!");
		}
		// Puts splashes 0.15 above the top of the box: with y 0, size.y 2 and center.y 0 this
		// gives 1.15.
		splashY = (transform.position.y + ((BoxCollider)collider).size.y/2f)+((BoxCollider)collider).center.y + 0.15f;
	}

	void OnTriggerEnter(Collider coll) {
		Transform root = coll.transform.root;
		// Enemy tags are checked on the root of the entering object, while TriggerCheck is checked
		// on the entering collider itself.
		if(root.CompareTag("EnemyPirate") || root.CompareTag("EnemyOgre") || 
		   root.CompareTag("EnemyShaman") ||
		   root.CompareTag("EnemyMage") || 
		   root.CompareTag("EnemyZombie")) {
			if(!splashSnd.isPlaying) {
				splashSnd.Play();
			}
			// A running splash is stopped before it is moved so that Play restarts it at the new
			// position.
			if(splash.particleSystem.isPlaying) {
				splash.particleSystem.Stop();
			}
			splash.transform.position = new Vector3(coll.transform.position.x, 
			                                        splashY,
			                                        coll.transform.position.z);
			splash.particleSystem.Play();
		} else if(coll.transform.CompareTag("TriggerCheck")) {
			if(!splashSnd.isPlaying) {
				splashSnd.Play();
			}
			if(splash.particleSystem.isPlaying) {
				splash.particleSystem.Stop();
			}
			splash.transform.position = new Vector3(coll.transform.position.x, 
			                                        splashY,
			                                        coll.transform.position.z);
			splash.particleSystem.Play();
		}
	}
}
