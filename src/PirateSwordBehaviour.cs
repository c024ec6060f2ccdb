/*
 * Moves a thrown, spinning sword in a straight line for timeWait seconds or until it hits a crate
 * or layer 8, then lets it fall as a physics body. Two seconds later it goes back to the
 * ControllingStuff pool, and resetObject restores the pooled defaults.
 */
using UnityEngine;

public class PirateSwordBehaviour : MonoBehaviour {
	/// <summary>
	/// Mask for the shadow raycast, leaving out layers 2, 9, 13 and 14.
	/// </summary>
	private const int LM = ~((1<<2)|(1<<9)|(1<<13)|(1<<14));
	Vector3 dirMove = Vector3.zero;
	float speedMove, timeDestroy = 0f, timeWait = 5f;
	private bool goingToDestroy;
	private GameObject flamesObj, swordShadow;
	private ControllingStuff CS;
	Quaternion saveQuat;

	void Awake () {
		CS = GameObject.Find("Controller").GetComponent<ControllingStuff>();
		flamesObj = getChildNum(transform, "Flames").gameObject;
		swordShadow = getChildNum(transform, "Shadow").gameObject;
		saveQuat = transform.rotation;
		calculateShadow();
 	}

	public void setDirection(Vector3 dir, float speed){
		dirMove = dir;
		speedMove = speed;
	}

	/// <summary>
	/// Places the shadow 0.07 above the ground found within 4 units below; if nothing is hit it
	/// stays where it was. Also starts the flames.
	/// </summary>
	public void calculateShadow(){
		RaycastHit hitRayc;
		if(Physics.Raycast(transform.position, Vector3.down, out hitRayc, 4f, LM)){
			swordShadow.transform.position = hitRayc.point + new Vector3(0,0.07f,0);
		}
		flamesObj.particleSystem.Play();
	}

	Transform getChildNum(Transform root, string nameX){
		for(int j = 0; j < root.childCount; j++){
			if(string.Compare(root.GetChild(j).name, nameX) == 0){
				return root.GetChild(j);
			}
		}
		Debug.LogError ("GetChildNum: Child '" + nameX + "' not found.");
		return null;
	}

	public void setThrowSwordWait(float timeW){
		timeWait = timeW;
	}
	
	void Update () {
		timeDestroy += Time.deltaTime;
		// After timeWait the sword falls and 2 seconds later it is pooled; with the default 5,
		// that is at 5 s and 7 s.
		if(timeDestroy > timeWait && !goingToDestroy){
			disableMovement();
		}
		if(timeDestroy > timeWait+2f){
			resetObjectState();
		}
		if(!goingToDestroy){
			transform.Translate(dirMove*Time.deltaTime*speedMove, Space.World);
			// Spins 1200 degrees per second about world up while flying.
			transform.Rotate(0,1200f*Time.deltaTime,0,Space.World);
		}
	}

	public void disableMovement(){
		// Setting timeDestroy to timeWait makes the 2-second pooling delay count from this moment
		// even when the sword hits early.
		timeDestroy = timeWait;
		tag = "Untagged";
		rigidbody.isKinematic = false;
		rigidbody.velocity = dirMove;
		collider.isTrigger = false;
		flamesObj.particleSystem.Stop();
		goingToDestroy = true;
		return;
	}

	void OnTriggerEnter(Collider coll){
		if(goingToDestroy){
			return;
		}
		if(coll.CompareTag("Crates") || coll.gameObject.layer == 8){
			disableMovement();
		}
	}

        public void resetObjectState(){
                if(enabled){
                        CS.addPSBackToPool(gameObject);
                }
        }

	public void resetObject(){
		dirMove = Vector3.zero;
		speedMove = 0f;
		timeDestroy = 0f;
		goingToDestroy = false;
		timeWait = 5f;
		rigidbody.isKinematic = true;
		collider.isTrigger = true;
		collider.enabled = false;
		transform.rotation = saveQuat;
		flamesObj.particleSystem.Stop();
		tag = "EnemySword";
	}
}
