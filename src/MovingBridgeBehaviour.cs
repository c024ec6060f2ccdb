/*
 * Moves a platform along the world positions of its marker children, which are recorded and hidden
 * at start. In the default mode it loops through the markers with no end. With setFixedControl it
 * spins in place until JumpController reports the player on it. It then carries the player, with
 * input and the character controller turned off, to the last marker and stops. A child named
 * "Shadow" is detached, placed on the surface below by a raycast and kept under the platform's x
 * and z.
 */
using UnityEngine;

public class MovingBridgeBehaviour : MonoBehaviour {

	private Vector3 [] positions;
	private Vector3 dirMove;
	public float speedMove = 2f;
	private float speedRot = 7f;
	private int currPos;
	private JumpController JC;
	private CharacterMotor CM;
	private Transform shadowPlatform;
	public bool setFixedControl;
	private bool endMoving;
	private bool platformIsMoving;
	private Vector3 savePlayerPos;
	private int amountPos;
	// Use this for initialization
	void Start () {
		// The array is sized before the markers are counted; amountPos, set by fillPositions, is
		// the number of slots actually used.
		positions = new Vector3[transform.childCount - 1];
		fillPositions();
		transform.position = positions[0];
		// dirMove points from the target back to the platform, so subtracting it in Update moves
		// toward the target.
		dirMove = (transform.position - positions[1]).normalized;
		currPos = 1;

		JC = GameObject.Find("JumpCollider").GetComponent<JumpController>();
		CM = GameObject.FindWithTag("Player").GetComponent<CharacterMotor>();
		shadowPlatform = getChildNum(transform, "Shadow", true);
		if (shadowPlatform){
			// Raycast mask that ignores layers 2, 9, 19 and 20.
			int mask = ~(1 << 2 | 1 << 9 | 1 << 19 | 1 << 20);

			RaycastHit hit;
			// Casts 4 units down from 0.2 below the platform; the shadow sits 0.15 above water or
			// 0.07 above other surfaces.
			if (Physics.Raycast(transform.position-new Vector3(0f, 0.2f, 0f), Vector3.down, out hit, 4f, mask)){
				if (hit.collider.gameObject.CompareTag("Water")){
					shadowPlatform.transform.position = (hit.point + new Vector3(0f, 0.15f, 0f));
				}
				else {
					shadowPlatform.transform.position = (hit.point + new Vector3(0f, 0.07f, 0f));
				}
			}
			// Unparented so it keeps its own height and rotation; Update copies only x and z.
			shadowPlatform.parent = null;
		}
	}

	/// <summary>
	/// Returns the first direct child whose name matches exactly, or null; the error is logged only
	/// when acceptError is false.
	/// </summary>
	private Transform getChildNum(Transform root, string nameX, bool acceptError){
		for (int i = 0; i < root.childCount; i++){
			if (string.Compare(root.GetChild(i).name, nameX) == 0){
				return root.GetChild(i);
			}
		}
		if (!acceptError){
			Debug.LogError("GetChildNum: Child '"+nameX+"' not found.");
		}
		return null;
	}
	
	public void fillPositions(){
		amountPos = 0;
		for(int i = 0; i < transform.childCount; i++){
			// Shadow, Crates-tagged and Under children are not markers and stay active.
			if(transform.GetChild(i).gameObject.name == "Shadow" 
				|| transform.GetChild(i).gameObject.CompareTag("Crates")
				|| transform.GetChild(i).gameObject.name == "Under"
				) continue;
			positions[amountPos] = transform.GetChild(i).transform.position;
			amountPos++;
			// Each marker is hidden after its world position is recorded.
			transform.GetChild(i).gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Restores the Start state: at the first marker, heading for the second, not boarded and not
	/// finished.
	/// </summary>
	public void resetObjectState(){
		transform.position = positions[0];
		dirMove = (transform.position - positions[1]).normalized;
		currPos = 1;
		endMoving = false;
		platformIsMoving = false;
	}

	// Update is called once per frame
	void Update () {
		if(endMoving) return;
		if(!setFixedControl){
			transform.position -= dirMove * Time.deltaTime * speedMove;
			float dist = Vector3.Distance(transform.position, positions[currPos]);
			// A target within 0.2 counts as reached; after the last one the index wraps to 0, so
			// with three markers the order is 1, 2, 0, 1, ...
			if(dist < 0.2f){
				currPos++;
				if(currPos > amountPos - 1){
					currPos = 0;
				}
				dirMove = (transform.position - positions[currPos]).normalized;
			}
		}
		else{
			// The platform turns at speedRot degrees per second the whole time it is in this mode.
			transform.Rotate(new Vector3(0f, speedRot * Time.deltaTime, 0f));
			if(JC.getIsOnFixedPlatform() != null){
				if(JC.getIsOnFixedPlatform().GetInstanceID() == gameObject.GetInstanceID()){
					platformIsMoving = true;
					// The player's offset from the platform is saved so the player can be placed
					// at it each frame while riding.
					savePlayerPos = CM.gameObject.transform.position - transform.position;
					// With the controller and input off, only the platform moves the player.
					CM.gameObject.GetComponent<CharacterController>().enabled = false;
					CM.gameObject.GetComponent<PlatformInputController>().enabled = false;
					CM.gameObject.animation.CrossFade("SK_Idle", 0.3f, PlayMode.StopAll);
				}
			}
			if(platformIsMoving){
				CM.canControl = false;
				transform.position -= dirMove * Time.deltaTime * speedMove;
				float dist = Vector3.Distance(transform.position, positions[currPos]);
				if(dist < 0.2f){
					currPos++;
					// Reaching the last marker hands control back and ends all further updates, so
					// this mode never wraps.
					if(currPos > amountPos - 1){
						CM.canControl = true;
						CM.gameObject.GetComponent<CharacterController>().enabled = true;
						CM.gameObject.GetComponent<PlatformInputController>().enabled = true;
						endMoving = true;
						return;
					}
					dirMove = (transform.position - positions[currPos]).normalized;
				}
				CM.gameObject.transform.position = savePlayerPos + transform.position;
			}
		}
		if(shadowPlatform){
			shadowPlatform.position = new Vector3(transform.position.x, shadowPlatform.position.y, transform.position.z);
		}
	
	}
}
