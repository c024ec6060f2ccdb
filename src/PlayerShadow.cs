using UnityEngine;

public class PlayerShadow : MonoBehaviour {
	
	private int LM;
	
	private GameObject player;

	private GameObject hittedObject;

    private void Start() {
		player=GameObject.FindWithTag("Player");
		// Fixed layer bitmask for the ground raycast, set in code rather than in the inspector.
		LM=-1835525;
		// Unparented so the shadow moves only by the position set in LateUpdate and not with the
		// player's transform.
		transform.parent=null;
	}

	public GameObject getHittedObject() {
		return hittedObject;
	}

    /// <summary>
    /// Runs in LateUpdate so it reads the player position after this frame's movement.
    /// </summary>
    private void LateUpdate() {
    	transform.position=player.transform.position;

    	RaycastHit hit;

    	// Starts the ray 0.4 above the player so ground level with the feet is still hit; the ray
    	// reaches 5 down.
    	Vector3 p1=player.transform.position+new Vector3(0,0.4f,0);
    	Vector3 d1=Vector3.down;

    	if(Physics.Raycast(p1,d1,out hit,5,LM)) {
    		// something hit
    		// Raised 0.02 above the hit point to keep the shadow from z-fighting with the ground.
    		transform.position=new Vector3(transform.position.x,(hit.point+new Vector3(0,0.02f,0)).y,transform.position.z);

    		float diffHeight=Mathf.Abs(transform.position.y-player.transform.position.y);

    		// add some manual mip-mapping
    		transform.localScale=new Vector3(0.1855f,0.1855f,0.1855f)-Vector3.one*(diffHeight-0.15f)/15;

    		// Holds the previous value when the ray misses.
    		hittedObject=hit.transform.gameObject;
		}
    }

}
