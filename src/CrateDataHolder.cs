/*
 * Tracks a crate's starting position, an optional parent tagged FloatingPlatform and a child named
 * FSShadow. It also freezes the crate's rigidbody by making it kinematic once the crate has moved
 * freely for a random 5 to 10 seconds. The reset methods move the crate back to its saved position
 * and hand optimized crates back to physics.
 */
using UnityEngine;
using System;

public class CrateDataHolder : MonoBehaviour {
	
	Vector3 origPos;
	public bool isOptimized;
	public GameObject fakeShadow;
	public GameObject theParent;
	float timeCheck;
	float maxCheck;
	Rigidbody rb;
	
	void Start () {
		origPos = transform.position;
		if(transform.parent && transform.parent.CompareTag("FloatingPlatform")){
			theParent = transform.parent.gameObject;
		}else{
			theParent = null;
		}
		Transform tmpRoot = getChildNum(transform, "FSShadow", true);
		if(tmpRoot){
			fakeShadow = tmpRoot.gameObject;
		}
		
		// Random.value lies in 0..1, so the timeout falls between 5 and 10 seconds; a value of 0.4
		// gives 7 seconds.
		maxCheck = 5.0f + UnityEngine.Random.value*5.0f;
		rb = rigidbody;
	}
	
	void Update () {
		// Kinematic bodies gather no time, so the count only runs while physics moves the crate.
		if(rb.isKinematic==true){
			return;
		}
		
		timeCheck += Time.deltaTime;
		
		if(timeCheck > maxCheck){
			timeCheck = 0.0f;
			isOptimized = true;
			rb.isKinematic = true;
		}
	}
	
	public void setOptimized(bool set){
		isOptimized = set;
		timeCheck = 0.0f;
	}
	
	public bool getOptimized(){
		return isOptimized;
	}
	
	
	public Transform getChildNum(Transform root, string nameX, bool allowError){
		for(int i=0; i<root.childCount; i++){
			if(String.Compare(root.GetChild(i).name, nameX)==0){
				return root.GetChild(i);
			}
		}
		if(!allowError){
		}
		return null;
	}
	
	public GameObject getImportantParent(){
		return theParent;
	}
	
	public bool hasImportantParent(){
		return theParent ? true : false;
	}
	
	public GameObject getShadow(){
		return fakeShadow;
	}
	
	public Vector3 getOrigPosition(){
		return origPos;
	}
	
	public void saveObject(){
		origPos = transform.position;
	}
	
	/// <summary>
	/// A crate on a floating platform keeps its place; resetObjectStateX does the same restore
	/// without this check.
	/// </summary>
	public void resetObjectState(){
		if(theParent){
			return;
		}
		transform.position = origPos;
		if(isOptimized){
			rigidbody.isKinematic = false;
		}
	}
	
	public void resetObjectStateX(){
		transform.position = origPos;
		if(isOptimized){
			rigidbody.isKinematic = false;
		}
	}
	
	public void reloadProperties(){
		timeCheck = 0.0f;
		maxCheck = 5.0f + UnityEngine.Random.value*5.0f;
		resetObjectState();
		collider.enabled = true;
	}
}
