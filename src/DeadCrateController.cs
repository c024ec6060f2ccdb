/*
 * Makes a crate hop: while jumpInAir is set, it tries a 16-unit upward impulse every 2 to 3
 * seconds with even odds. It keeps the same origin, FloatingPlatform parent and kinematic
 * optimization scheme as CrateDataHolder, and its reset methods restore the saved position and
 * re-enable physics on optimized crates.
 */
using UnityEngine;
using System;

public class DeadCrateController : MonoBehaviour {
    private float timeDo = 0;
    public bool jumpInAir = true;
    
    private bool isOptimized;
    private Vector3 origPos;
    private GameObject theParent;
    
    private float timeCheck;
    private float maxCheck;
    
    void Start()
    {
        origPos = transform.position;
		if(transform.parent && transform.parent.CompareTag("FloatingPlatform")){
			theParent = transform.parent.gameObject;
		}else{
			theParent = null;
		}
        
        maxCheck = 5.0f + UnityEngine.Random.value*5.0f;
    }
    
    public void reloadProperties(){
		timeDo = 0.0f;
		timeCheck = 0.0f;
		maxCheck = 5.0f + UnityEngine.Random.value*5.0f;
		resetObjectState();
		collider.enabled = true;
	}
	
	public void setOptimized(bool set){
		isOptimized = set;
		timeCheck = 0.0f;
	}
	
	public bool getOptimized(){
		return isOptimized;
	}
	
	public GameObject getImportantParent(){
		return theParent;
	}
	
	public bool hasImportantParent(){
		return theParent ? true : false;
	}
	
	public Vector3 getOrigPosition(){
		return origPos;
	}
	
	public void saveObject(){
		origPos = transform.position;
	}
	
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

    void Update()
    {
		// With jumpInAir off, neither hopping nor the switch to kinematic happens.
		if(jumpInAir==false){
			return;
		}
        timeDo += Time.deltaTime;
        if(timeDo < 3.0f)
        {
            return;
        }
        if(UnityEngine.Random.value > 0.5f)
        {
            rigidbody.AddForce(new Vector3(0.0f, 16.0f, 0.0f), ForceMode.Impulse);
        }
        // Restarting from Random.value rather than 0 makes the next try come after 2 to 3 seconds;
        // for example, 0.25 gives 2.75 seconds.
        timeDo = UnityEngine.Random.value;
		
		if(rigidbody.isKinematic==true){
			return;
		}
		
		// Only frames that pass the 3-second gate get here, one per hop cycle, so timeCheck grows
		// by a single frame's delta per cycle rather than by elapsed time.
		timeCheck += Time.deltaTime;
		
		if(timeCheck > maxCheck){
			timeCheck = 0.0f;
			isOptimized = true;
			rigidbody.isKinematic = true;
		}
    }
}
