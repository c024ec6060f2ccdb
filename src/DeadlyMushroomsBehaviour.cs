/*
 * Sends a poison particle object back and forth between two mushrooms along a circular arc,
 * pausing timeWait seconds at each end. Child order matters: children 0 and 1 are the mushrooms, 2
 * is the particle and 3 is the skull, whose particle system plays on every arrival.
 */
using UnityEngine;

public class DeadlyMushroomsBehaviour : MonoBehaviour {
	
	GameObject poisonParticle;
	GameObject DM1;
	GameObject DM2;
	GameObject Skull;

	Vector3 rotPt;
	Vector3 moveDir;
	public float sizeArc = 3;
	public float speedRot = 1.0f;
	public float timeWait = 1.7f;
	float angleDiff = 0;
	float totalRot = 0;
	float timeP = 0.0f;
	
	bool isLeft;

	void Start () {
		this.poisonParticle = transform.GetChild(2).gameObject;
		this.DM1 = transform.GetChild(0).gameObject;
		this.DM2 = transform.GetChild(1).gameObject;
		this.Skull = transform.GetChild(3).gameObject;
		this.moveDir = DM1.transform.position - DM2.transform.position;
		
		// tmp is the midpoint between the mushrooms; the pivot sits sizeArc below it and the skull
		// sizeArc/2 above it, so with sizeArc 3 they are 3 units below and 1.5 above.
		Vector3 tmp = DM1.transform.position - moveDir/2.0f;

		this.rotPt = tmp - new Vector3(0.0f, sizeArc, 0.0f);
		this.Skull.transform.position = tmp + new Vector3(0.0f, sizeArc/2.0f);

		this.poisonParticle.transform.position = DM1.transform.position;
		this.isLeft = true;
	}
	
	void Update () {
		timeP += Time.deltaTime;
		if(timeP < timeWait){
			return;
		}

		if(isLeft){
			totalRot += speedRot;
		}else{
			totalRot -= speedRot;
		}
		
		if(isLeft){
			// The axis is the mushroom-to-mushroom direction turned 90 degrees about Y, and each
			// step is speedRot degrees per frame, not scaled by Time.deltaTime.
			poisonParticle.transform.RotateAround(rotPt, Quaternion.Euler(0.0f,90.0f,0.0f)*moveDir.normalized, -speedRot);
		}else{
			poisonParticle.transform.RotateAround(rotPt, Quaternion.Euler(0.0f,90.0f,0.0f)*moveDir.normalized, speedRot);
		}
		

		// Arriving within 0.35 units snaps the particle onto its target, so drift does not build
		// up; it then flips direction and restarts the pause.
		if(Vector3.Distance(poisonParticle.transform.position, DM2.transform.position)<0.35f && isLeft){
			poisonParticle.transform.position = DM2.transform.position;
			isLeft = false;
			timeP = 0.0f;
			totalRot = 0;
			Skull.particleSystem.Play();
		}
		if(Vector3.Distance(poisonParticle.transform.position, DM1.transform.position)<0.35f && !isLeft){
			poisonParticle.transform.position = DM1.transform.position;
			isLeft = true;
			timeP = 0.0f;
			totalRot = 0;
			Skull.particleSystem.Play();
		}
	}
}
