using UnityEngine;
using System.Collections.Generic;

public class SkeletonEnemyBehaviour : MonoBehaviour {

	// Variables
	public GameObject duplicateSkeleton; 
	public GameObject[] triggerBoxes;
	private TriggerBoxController[] TBC;
	public bool isChasing;
	public GameObject skeletonRoute;
	private List<RouteNode> allNodes;
	private int amountNodes;
	private RouteNode currentNode;
	public float maxSpeedMove = 0.5f;
	public float speedBoost = 0.07f;
	public float minSpeedMove = 0.1f;
	private float currSpeedMove;
	private GameObject player;
	private bool IWon;
	private CharacterMotor CM;
	public GameObject playerColl;
	private int playerCollInstance;
	private PunchingHit PH;
	private bool isDoingAnim;
	public GameObject[] breakBricks1;
	public GameObject[] breakBricks2;
	private bool justStarted = true;
	private float timeGo;
	private float waitGo;
	private CheckpointController CPC;
	public GameObject camNode;
	private Quaternion origRot;
	private float wonSpeed = 2.5f;
	private GameObject audioTheme;
	
	private void Awake () {
		// Get the id from the player collider object for later
		playerCollInstance = playerColl.GetInstanceID();
		// Set up the animations
		animation["Run"].wrapMode = WrapMode.Loop;
		animation["Attack1"].wrapMode = WrapMode.Loop;
		animation["Attack1"].speed = 0.6f;
		animation["Knock_back"].speed = 0.4f;
		animation["Knock_back"].wrapMode = WrapMode.Once;
		
		audioTheme = GameObject.Find("AudioTheme");
		
		// Insert all of the trigger boxes from the TBC component
		TBC = new TriggerBoxController[triggerBoxes.Length];
		for(int triggBox = 0; triggBox < triggerBoxes.Length; triggBox++){
			TBC[triggBox] = triggerBoxes[triggBox].GetComponent<TriggerBoxController>();
		}
		// Finding the player obviously
		player = GameObject.FindWithTag("Player");
		allNodes = new List<RouteNode>();
		fillNodes();
		// The route objects are only needed for their data, so they are hidden once read.
		skeletonRoute.SetActive(false);
		// The current speed is gonna be max speed on the start
		currSpeedMove = maxSpeedMove;
		// Get the characterMotor from the player
		CM = player.GetComponent<CharacterMotor>();
		// The punchingHitManager
		PH = GameObject.Find("PunchingBounds").GetComponent<PunchingHit>();
		// Grabs the checkPointController from the CPC component
		CPC = GameObject.Find("CheckpointManager").GetComponent<CheckpointController>();
		origRot = transform.rotation;
		// Falling off is disabled for the chase and enabled again at the duplicate hand-off.
		CM.setEnableFallingOff(false);
	}
	// This is used to get the give child
	public Transform getChildNum(Transform root, string nameX){
		for(int j = 0; j < root.childCount; j++){
			if(string.Compare(root.GetChild(j).name, nameX) == 0){
				return root.GetChild(j);
			}
		}
		// if not found
		Debug.LogError("GetChildNum: Child '" + nameX + "' not found.");
		return null;
	}
	
	public bool getJustStarted(){
		return justStarted;
	}
	
	public void setJustStarted(bool started){
		justStarted = started;
	}
	
	private void fillNodes(){
		// Here we insert all the data from the seperate scripts
		RouteNodeInfo rInfo;
		// Every child of the route must carry a RouteNodeInfo. A child with several
		// attachedToNodes adds one RouteNode per link, so allNodes can hold the same thisNode more
		// than once, and FindNode returns the first match.
		for(int i = 0; i < skeletonRoute.transform.childCount; i++){
			rInfo = skeletonRoute.transform.GetChild (i).gameObject.GetComponent<RouteNodeInfo>();
			// For each attachedTo node, create one routenode
			for(int j = 0; j < rInfo.attachedToNodes.Count; j++){
				RouteNode rNode;
				rNode.thisNode = skeletonRoute.transform.GetChild(i).gameObject;
				if(rInfo.attachedToNodes[j] != null){
					rNode.attachedToNode = rInfo.attachedToNodes[j];
				}else{
					rNode.attachedToNode = null;
				}
				rNode.stopChasing = rInfo.stopChasing;
				rNode.jumpToNextNode = rInfo.jumpToNextNode;
				rNode.speedIncrease = rInfo.speedIncrease;
				rNode.enableCollider = rInfo.enableCollider;
				rNode.doKnockBack = rInfo.doKnockBack;
				rNode.freeFalling = rInfo.freeFalling;
				if(rInfo.fallingRock != null){
					rNode.fallingRock = rInfo.fallingRock.GetComponent<FallingRockBehaviour>();
				}else{
					rNode.fallingRock = null;
				}
				allNodes.Add(rNode);
				amountNodes++;
			}
		}
		// start on the first node
		currentNode = allNodes[0];
	}
	// Returns if at least one mushroom has been collected
	private bool getAllTriggered(){
		for(int trigg = 0; trigg < TBC.Length; trigg++){
			if(TBC[trigg].getTriggered() == true){
				return true;
			}
		}
		return false;
	}
	private void breakTheBricks1(){
		foreach(GameObject brick in breakBricks1){
			brick.rigidbody.isKinematic = false;
			brick.rigidbody.WakeUp();
			brick.rigidbody.AddExplosionForce(2500f,transform.position - new Vector3(2f, 2f, 0f), 10f, 1f, ForceMode.Impulse);
		}
	}
	private void breakTheBricks2(){
		foreach(GameObject brick in breakBricks2){
			brick.rigidbody.isKinematic = false;
			brick.rigidbody.WakeUp();
			brick.rigidbody.AddExplosionForce(350f,transform.position - new Vector3(2f, 2f, 0f), 10f, 2f, ForceMode.Impulse);
		}
	}
	public bool getIsDoingAnim(){
		return isDoingAnim;
	}
	
	public RouteNode getCurrentNode(){
		return currentNode;
	}
	
	
	private void Update () {
		// The start bool will be true when the player isn't finished
		if(isChasing == false && getAllTriggered()== true){
			// The first time it's true, do this
			if(justStarted == true){
				breakTheBricks1();
				if(!audioTheme.audio.isPlaying){
					audioTheme.audio.Play();
				}
				justStarted = false;
			}
			
			isChasing = true;
			// Play the run animation
			animation.Play("Run");
		}
		
		
		if(IWon == true){
			// Look at player
			Vector3 lookAt = player.transform.position + new Vector3(0f, 0.3f, 0f);
			lookAt.y = transform.position.y;
			Quaternion newRot = Quaternion.LookRotation(lookAt - transform.position);
			transform.rotation = Quaternion.Slerp(transform.rotation, newRot , Time.deltaTime * wonSpeed);
			// When I'm at the player
			if(Vector3.Distance(transform.position, player.transform.position) < 0.8f){
				// kill
				animation.Play("Attack1");
			}else{
				// walk towards the player
				Vector3 direction = player.transform.position - transform.position;
				// Dropping y keeps the walk on the horizontal plane.
				direction.y = 0;
				direction.Normalize();
				transform.position += (direction * Time.deltaTime * wonSpeed);
			}
			return;
		}
		if(isDoingAnim == true){
			if(animation.IsPlaying("Knock_back") == false){
				timeGo += Time.deltaTime;
				// The wait only starts counting once Knock_back has finished, so the total pause
				// is the animation length plus waitGo (1 second).
				if(waitGo < timeGo){
					timeGo = 0;
					animation.Play("Run");
					// A stop node keeps the skeleton still after the knock-back, because isChasing
					// is set from the node that was current when the wait ended.
					isChasing = !currentNode.stopChasing;
					isDoingAnim = false;
				}
			}
		}
		// If the rock should fall when this animation is playing, do it now
		if(isDoingAnim == true && animation["Knock_back"].time > animation["Knock_back"].length / 2f
			&& currentNode.fallingRock != null){
			currentNode.fallingRock.fallRock();
			if(camNode != null){
				camNode.GetComponent<CameraNodeInfo>().attachedToNodes[0] = null;
			}
		}
		if(isChasing == true){
			if(Vector3.Distance(currentNode.thisNode.transform.position, transform.position) < 0.25f){
				// Here we wanna do the knockback anim & wait before next node + boost
				if(currentNode.doKnockBack == true){
					isChasing = false;
					isDoingAnim = true;
					animation.CrossFade("Knock_back");
					// 1 second for it to do its thing
					waitGo = 1f;
				}
				// Here we stop maybe
				isChasing = !currentNode.stopChasing;
				// Increase speed or not
				currSpeedMove += currentNode.speedIncrease;
				// Disable/enable bounds
				collider.enabled = currentNode.enableCollider;
				if(currentNode.jumpToNextNode == false){
					// Reached the node so get the next node
					currentNode = FindNode(currentNode.attachedToNode);
					// FindNode returns a node with a null thisNode when attachedToNode is null or
					// not in allNodes; that marks the end of the route, so stop here before the
					// move code dereferences it.
					if(currentNode.thisNode == null){
						isChasing = false;
						return;
					}
				}else{
					// Here we just jump to the next node; with none the route ends here, as above
					currentNode = FindNode(currentNode.attachedToNode);
					if(currentNode.thisNode != null){
						transform.position = currentNode.thisNode.transform.position;
					}else{
						Debug.Log("Skeleton route end!");
						isChasing = false;
						return;
					}
				}
				// <Script for instanception duplication>
				doingDuplicate();
				// </Script for instanception duplication>
			}
			if(isDoingAnim){
				return;
			}
			// Move
			transform.position += (currentNode.thisNode.transform.position - transform.position).normalized
			* currSpeedMove * Time.deltaTime;
			// Look towards node
			transform.LookAt(currentNode.thisNode.transform.position);
			// Speedup based on distance from player (works)
			float distance = player.transform.position.x - transform.position.x;
			// This means it's too close so speed up
			if(distance > 1.9f && maxSpeedMove > currSpeedMove){
				// He is too close vs speed increase
				currSpeedMove += speedBoost * Time.deltaTime;
			}else if(distance < 1.6f && minSpeedMove < currSpeedMove){
				// He is too far vs speed decrease
				currSpeedMove -= speedBoost * Time.deltaTime;
			}
			
			// Increase speed based on new movement speed
			animation["Run"].speed = currSpeedMove / 2.5f;
		}
	}
	private void doingDuplicate(){
		// Only the node named "11" hands off to the duplicate; it enables the duplicate, resets
		// speed to max and lets the player fall off again.
		if(currentNode.thisNode.name != "11"){
			return;
		}
		duplicateSkeleton.GetComponent<SkeletonEnemyBehaviour>().enabled = true;
		currSpeedMove = maxSpeedMove;
		CM.setEnableFallingOff(true);
	}
	
	public float getCurrSpeed(){
		return currSpeedMove;
	}
	
	public void reInitObject(){
		IWon = false;
		animation.Play("Run");
		// This fixes the tiny changes because of LookAt's
		transform.rotation = origRot;
	}
	
	public void resetObjectState(){
		IWon = false;
	}
	
	public void setIsDoingAnim(bool set){
		isDoingAnim = set;
	}
	
	public void setCurrentNode(RouteNode set){
		currentNode = set;
	}
	public void setCurrSpeed(float speed){
		currSpeedMove = speed;
	}
	
	private RouteNode FindNode(GameObject node){
		for(int i = 0; i < allNodes.Count; i++){
			// Instance ids are compared instead of names, because route nodes may share names.
			if(node != null && node.GetInstanceID() == allNodes[i].thisNode.GetInstanceID()){
				return allNodes[i];
			}
		}
		// Otherwise return nothing
		RouteNode zeroNode = new RouteNode();
		zeroNode.thisNode = null;
		return zeroNode;
	}
	
	private void OnTriggerEnter(Collider coll){
		GameObject other = coll.gameObject;
		// Checks if the player hit the skeleton
		if(other.GetInstanceID() == playerCollInstance && IWon == false){
			IWon = true;
			CM.killPlayer();
			return;
		}
		// Breakable crate
		if(other.CompareTag("Crates")){
			// Check for collision & Break this
			PH.setBreakColl(coll);
			PH.doBreakCrate(3000f, false);
			return;
		}
		// Breakable dead crate
		if(other.CompareTag("DeadCrate")){
			// Hit it n shit
			PH.hitDeadCrate(coll);
			PH.doBreakDeadCrate(3500f, coll, false);
			return;
		}
		if(other.CompareTag("CPCrate")){
			// This break the CPCrate
			PH.setBreakColl(coll);
			CPC.setCheckpoint(coll.gameObject, true);
			PH.doBreakCPCrate(2000f);
			return;
		}
	}
}
