/*
 * Lets a pooled particle object return itself to the ControllingStuff pool for its type once its
 * ParticleSystem, children included, has finished.
 */
using UnityEngine;

[RequireComponent (typeof (ParticleSystem))]
public class ParticlePool : MonoBehaviour{
	private ControllingStuff COS;
	private ParticleSystem PS;
	private int type = -1;
    	public float timeWait = 0.5f;
	
	public void setParticleType(int set){
		type = set;
	}

	void Awake (){
		COS = GameObject.Find("Controller").GetComponent<ControllingStuff>();
		PS = GetComponent<ParticleSystem>();
	}
	
	void Update (){
		if(gameObject.activeSelf && !PS.IsAlive(true))
			cleanUpObject();
	}
	
	public void cleanUpObject(){
		if(gameObject.activeSelf){
			// Types 1 and 3 go back to their pools, type 2 does nothing, and anything else,
			// including the initial -1, logs an error.
			switch(type){
			case 1:
				COS.addPDCBackToPool(gameObject);
				break;
			case 2:
				break;
			case 3:
				COS.addCNBackToPool(gameObject);
				break;
			default:
				Debug.LogError("Unknown Particle in pool!");
				break;
			}
		}
	}
}
