/*
 * Holds a rock (child 0) until fallRock drops it with gravity and a 500-unit downward impulse. The
 * rock freezes once it comes within 0.6 units of the position of child 1, a marker hidden on
 * Start. The getters and setters reach child 0 through the hierarchy on each call, so they do not
 * depend on the rockMesh cached in Start.
 */
using UnityEngine;

public class FallingRockBehaviour : MonoBehaviour {
	
	bool isFalling = false;
	Vector3 endPoint;
	GameObject rockMesh;

	void Start () {
		// Only the marker's position is kept, so hiding the marker afterwards does not move the
		// target.
		endPoint = transform.GetChild(1).position;
		rockMesh = transform.GetChild(0).gameObject;
		transform.GetChild(1).gameObject.SetActive(false);
	}
	
	void Update () {
		if(isFalling && Vector3.Distance(rockMesh.transform.position, endPoint)<0.6f){
			rockMesh.collider.enabled = true;
			rockMesh.rigidbody.isKinematic = true;
			// Disabling the component stops further Update calls, so the landing step runs only
			// once.
			this.enabled = false;
		}
	}
	
	public bool getIsKinematic(){
		return transform.GetChild(0).gameObject.rigidbody.isKinematic;
	}
	
	public void setGravity(bool set){
		transform.GetChild(0).gameObject.rigidbody.useGravity = set;
	}
	
	public void setColliderEnabled(bool set){
		transform.GetChild(0).gameObject.collider.enabled = set;
	}
	
	public bool getColliderEnabled(){
		return transform.GetChild(0).gameObject.collider.enabled;
	}
	
	public void setFalling(bool set){
		isFalling = set;
	}
	
	public Vector3 getPosition(){
		return transform.GetChild(0).position;
	}
	
	public void setPosition(Vector3 pos){
		transform.GetChild(0).position = pos;
	}
	
	public void setKinematic(bool set){
		transform.GetChild(0).gameObject.rigidbody.isKinematic = set;
	}
	
	public bool getIsFalling(){
		return isFalling;
	}
	
	public bool getUseGravity(){
		return transform.GetChild(0).gameObject.rigidbody.useGravity;
	}

	public void fallRock(){
		rockMesh.rigidbody.isKinematic = false;
		rockMesh.rigidbody.useGravity = true;
		rockMesh.rigidbody.WakeUp();
		rockMesh.rigidbody.AddForce(new Vector3(0.0f,-500,0.0f), ForceMode.Impulse);
		isFalling = true;
	}
}
