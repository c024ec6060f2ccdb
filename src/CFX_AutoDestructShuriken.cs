/*
 * Keeps a particle effect attached to its parent until something detaches it. Once detached, it
 * follows the parent's position, and after its particles die it either deactivates or hands itself
 * to the checkpoint manager for removal. reloadProperties reattaches it and stops playback so it
 * can be reused.
 */
using UnityEngine;

[RequireComponent (typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour {
	public bool OnlyDeactivate;
	
	private CheckpointController CPC;
	public GameObject parentInst;
	private float timeWait;
	private ParticleSystem partSystem;
	private bool unfollow;
	private Vector3 origPos;
	
	void Start() {
		CPC = GameObject.Find ("CheckpointManager").GetComponent<CheckpointController>();
	}
	
	void Awake() {
		if (transform.parent == null) {
			parentInst = null;
		} else {
			parentInst = transform.parent.gameObject;
		}
		partSystem = GetComponent<ParticleSystem> ();
		// Stored as a local offset, but once detached it is added to the parent's world position
		// instead.
		origPos = transform.localPosition;
	}
	
	public void cleanUpObject() {
		// Only detached, active effects are handed over for removal.
		if (gameObject.activeInHierarchy && gameObject.activeSelf && transform.parent == null) {
			CPC.DestroyObject (this.gameObject, 14);
		}
	}
	
	public void reloadProperties() {
		timeWait = 0f;
		if (!unfollow && parentInst) {
			transform.parent = parentInst.transform;
			transform.localPosition = origPos;
		}
	
		partSystem.Stop ();
	}
	
	public void UnfollowParent() {
		unfollow = true;
	}
	
	void Update() {
		if (transform.parent != null) {
			return;
		}
		
		timeWait += Time.deltaTime;
		
		//additional checks, made for air platforms and similarly moving platforms
		if (parentInst && !unfollow && parentInst.activeInHierarchy) {
			transform.position = parentInst.transform.position + origPos;
		}
		
		// Particle liveness, children included, is checked once every four seconds of detached
		// time, and the timer restarts whether or not the effect has finished.
		if (timeWait > 4f){
			if (!partSystem.IsAlive(true)) {
				if (OnlyDeactivate) {
					gameObject.SetActive(false);
				} else {
					cleanUpObject();
				}
			}
			timeWait = 0f;
		}
	}
}
