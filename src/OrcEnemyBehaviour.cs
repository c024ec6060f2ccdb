/*
 * Runs a scripted orc chase along a route of nodes read from the children of orcRoute. Trigger
 * boxes start the chase. On each node the orc reaches, it applies that node's flags and speed
 * change and moves on to the linked node. On the node named "18" it plays a fire-punch that
 * launches a projectile, sinks the ground block and shows a magma burst. Update handles one phase
 * per frame, in this order: ground block sinking, punch animation, pursuit after touching the
 * player, then node following. OnTriggerEnter either starts that pursuit by killing the player or
 * breaks crates by tag through PunchingHit. Other scripts restore state through the setters and
 * the two reset methods.
 */
using UnityEngine;
using System.Collections.Generic;

public class OrcEnemyBehaviour : MonoBehaviour {
	
	public GameObject[] triggerBoxes;
	private TriggerBoxController[] TBC;
	
	public bool isChasing;
	
	public GameObject orcRoute;

	/// <summary>
	/// Holds one entry per pair of route child and link, so a child with several links appears
	/// several times, and FindNode returns the first of them.
	/// </summary>
	private List<RouteNode> allNodes;
	
	/// <summary>
	/// Counts the entries added by fillNodes, so it tracks allNodes.Count.
	/// </summary>
	private int amountNodes;
	
	private RouteNode currentNode;
	
	private float currSpeedMove;
	
	public GameObject firePunchOrc;
	
	private GameObject player;

	/// <summary>
	/// Set when the orc touches playerColl, which switches Update to walking straight at the
	/// player.
	/// </summary>
	private bool IWon = false;

	private CharacterMotor CM;

	public GameObject playerColl;

	private PunchingHit PH;

	private bool isDoingAnim = false;

	public GameObject[] breakBricks1;
	public GameObject[] breakBricks2;

	private CheckpointController CPC;
	
	private Quaternion origRot;

	private bool doFirePunch = false;

	public GameObject boomFirePunch;

	public GameObject magmaBurst;
	
	private bool justStarted = true;

	public GameObject groundBlock;

	/// <summary>
	/// While true, Update does nothing but sink groundBlock and then returns.
	/// </summary>
	bool fallingGroundBlock = false;

	Vector3 origGroundBlockPos;

	/// <summary>
	/// currSpeedMove starts at maxSpeedMove. Node speedIncrease values are added to it without
	/// clamping against these bounds.
	/// </summary>
	public float maxSpeedMove = 0.5f;
	public float speedBoost = 0.07f;
	public float minSpeedMove = 0.1f;
	
	float wonSpeed = 2.5f;
	
	public float lookSpeed = 1.0f;
	
	/// <summary>
	/// Read from PlayerPrefs with default 1. Mode 2 skips the checkpoint after the punch, and any
	/// mode other than 1 hides magmaBurst in resetObjectState.
	/// </summary>
	int gameMode = 1;
	
	void Awake () {
		animation["RunORC"].wrapMode = WrapMode.Loop;
		animation["AttackORC"].wrapMode = WrapMode.Loop;
		animation["IdleORC"].wrapMode = WrapMode.Loop;
		animation["WalkORC"].wrapMode = WrapMode.Loop;
		origGroundBlockPos = groundBlock.transform.position;
		
		magmaBurst.SetActive(false);
		
		TBC = new TriggerBoxController[triggerBoxes.Length];
		
		for (int i = 0; i < triggerBoxes.Length; i++) {
			TBC[i] = triggerBoxes[i].GetComponent<TriggerBoxController>();
		}

		firePunchOrc.SetActive (false);
		
		player = GameObject.FindWithTag ("Player");

		allNodes = new List<RouteNode>();
		
		fillNodes();
		
		// The route objects serve only as position markers, so they are hidden once fillNodes has
		// read them; their transforms still give positions.
		orcRoute.SetActive(false);
		
		currSpeedMove = maxSpeedMove;
		
		CM = player.GetComponent<CharacterMotor>();

		PH = GameObject.Find("PunchingBounds").GetComponent<PunchingHit>();

		CPC = GameObject.Find ("CheckpointManager").GetComponent<CheckpointController>();
		
		origRot = transform.rotation;
		
		gameMode = PlayerPrefs.GetInt("gameMode",1);
		
		CM.setEnableFallingOff(false);
	}
	
	/// <summary>
	/// Returns the first direct child whose name compares equal to nameX, or logs an error and
	/// returns null.
	/// </summary>
	public Transform getChildNum (Transform root, string nameX) {
		for (int i = 0; i < root.childCount; i++) {
			if (
				string.Compare(root.GetChild(i).name, nameX) == 0
			) {
				return root.GetChild(i);
			}
		}
		
		Debug.LogError ("GetChildNum: Child '" + nameX + "' not found.");
		return null;
	}
	
	public bool getIsDoingAnim() {
		return isDoingAnim;
	}
	
	public bool getJustStarted() {
		return justStarted;
	}
	
	public bool getIsFirePunch() {
		return doFirePunch;
	}
	
	public void setJustStarted(bool started) {
		justStarted = started;
	}
	
	/// <summary>
	/// Requires every route child to carry RouteNodeInfo and at least one link overall, otherwise
	/// allNodes[0] throws. Null links are stored as null, and FindNode later turns them into a node
	/// with no object, which ends the chase.
	/// </summary>
	private void fillNodes() {
		for (int i = 0; i < orcRoute.transform.childCount; i++) {
			RouteNodeInfo thisNodeInfo = orcRoute.transform.GetChild(i).gameObject.GetComponent<RouteNodeInfo>();
			for (int x = 0; x < thisNodeInfo.attachedToNodes.Count; x++) {
				RouteNode newNode;
				newNode.thisNode = orcRoute.transform.GetChild(i).gameObject;

				if (thisNodeInfo.attachedToNodes[x] != null) {
					newNode.attachedToNode = thisNodeInfo.attachedToNodes[x];
				} else {
					newNode.attachedToNode = null;
				}
				
				newNode.stopChasing = thisNodeInfo.stopChasing;
				newNode.jumpToNextNode = thisNodeInfo.jumpToNextNode;
				newNode.speedIncrease = thisNodeInfo.speedIncrease;
				newNode.enableCollider = thisNodeInfo.enableCollider;
				newNode.doKnockBack = thisNodeInfo.doKnockBack;
				newNode.freeFalling = thisNodeInfo.freeFalling;
				
				if (thisNodeInfo.fallingRock != null) {
					newNode.fallingRock = thisNodeInfo.fallingRock.GetComponent<FallingRockBehaviour>();
				} else {
					newNode.fallingRock = null;
				}
				
				allNodes.Add(newNode);
				amountNodes++;
			}
		}
		currentNode = allNodes[0];
	}
	
	/// <summary>
	/// Returns true as soon as any one box reports triggered, and false for an empty array.
	/// </summary>
	private bool getAllTriggered() {
		for (int i = 0; i < TBC.Length; i++) {
			if (TBC[i].getTriggered() == true) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Both brick sets explode from a point 2 units left of and below the orc. Set 1 gets 2500 of
	/// impulse with upward modifier 1, while set 2 gets 350 with modifier 2.
	/// </summary>
	private void breakTheBricks1() {
		for (int i = 0; i < breakBricks1.Length; i++) {
			breakBricks1[i].rigidbody.isKinematic = false;
			breakBricks1[i].rigidbody.WakeUp();
			breakBricks1[i].rigidbody.AddExplosionForce(2500f, transform.position - new Vector3(2.0f,2.0f,0), 10.0f,1.0f, ForceMode.Impulse);
		}
	}
	
	private void breakTheBricks2() {
		for (int i = 0; i < breakBricks2.Length; i++) {
			breakBricks2[i].rigidbody.isKinematic = false;
			breakBricks2[i].rigidbody.WakeUp();
			breakBricks2[i].rigidbody.AddExplosionForce(350f, transform.position - new Vector3(2.0f,2.0f,0), 10.0f,2.0f, ForceMode.Impulse);
		}
	}
	
	public RouteNode getCurrentNode() {
		return currentNode;
	}

	/// <summary>
	/// Fires only when the current node is named "18" and no punch is already running. Because it
	/// is called right after advancing, "18" is the node the orc is now heading to. For example,
	/// with the projectile at (0,0,0) and the node at (10,0,0), boomFirePunch lands at (2,0.5,0).
	/// </summary>
	public void checkForPunch() {
		if (currentNode.thisNode.gameObject.name == "18" && !isDoingAnim) {
			firePunchOrc.transform.position = new Vector3 (transform.position.x, transform.position.y-0.8f, transform.position.z);
			transform.LookAt(currentNode.thisNode.transform.position);
			
			animation["AttackORC"].speed = 0.7f;
			animation["AttackORC"].wrapMode = WrapMode.Once;
			animation.Play ("AttackORC");
			isDoingAnim = true;
			boomFirePunch.transform.parent = null;
			boomFirePunch.SetActive(false);
			boomFirePunch.transform.position = firePunchOrc.transform.position + (currentNode.thisNode.transform.position - firePunchOrc.transform.position).normalized*2.0f+new Vector3(0,0.5f,0);
		}
	}

	void Update () {
		
		// Sinks at 4 units per second and forces the player's jump input each frame until the
		// block is below -1.5.
		if (fallingGroundBlock) {
			groundBlock.transform.position -= new Vector3(0,Time.deltaTime*4.0f,0);
			CM.inputJump = true;
			if (groundBlock.transform.position.y < -1.5f) {
				fallingGroundBlock = false;
			}
			
			return;
		}
		
		// start to chase a player
		if (isChasing == false && getAllTriggered() == true && isDoingAnim == false) {
			// Breaking the bricks and starting the music happen on the first chase only. Later
			// chases only resume running.
			if (justStarted == true) {
				breakTheBricks1();
				GameObject.Find("AudioTheme").audio.Play();
				justStarted = false;
			}
			isChasing = true;
			animation.Play ("RunORC");
		}
		
		// the orc isgetting near the player for a punch
		if (isDoingAnim == true) {
			// burst the magma block
			if (animation["AttackORC"].normalizedTime > 0.47f && doFirePunch == false) {
				// Beyond 47% of the clip the burst effect appears, and beyond 60% the projectile
				// launches.
				boomFirePunch.SetActive(true);
			}
			if (animation["AttackORC"].normalizedTime > 0.6f && doFirePunch == false) {
				firePunchOrc.SetActive (true);
				doFirePunch = true;
			}
			
			if (doFirePunch == true) {
				// The projectile moves at seven times the orc speed, for example 0.5 × 7 = 3.5
				// units per second.
				firePunchOrc.transform.position += (currentNode.thisNode.transform.position - firePunchOrc.transform.position).normalized*currSpeedMove*7.0f*Time.deltaTime;
			}
			
			// Arrival within 0.6 ends the punch: the clip is reset to looping, the chase stops,
			// the ground block starts sinking and the projectile drops 1.2 out of view.
			if (Vector3.Distance(firePunchOrc.transform.position,currentNode.thisNode.transform.position) < 0.6f) {
				fallingGroundBlock = true;
				
				isDoingAnim = false;
				animation["AttackORC"].speed = 1;
				animation["AttackORC"].wrapMode = WrapMode.Loop;
				isChasing = false;
				doFirePunch = false;
				firePunchOrc.transform.position -= new Vector3(0,1.2f,0);
				if (gameMode != 2) {
					CPC.setCheckpoint(GameObject.Find("CheckPointHack"),true);
					CPC.setCameraPosition(GameObject.Find("CheckPointHack").transform.position + new Vector3(0,0,10));
				}
				
				animation.Play ("IdleORC");
				magmaBurst.SetActive(true);
				magmaBurst.audio.Play();
			}
		} else if (IWon == true) {
			// Turns only on the horizontal plane toward the player. It attacks within 0.8, and
			// otherwise walks at 2.5 units per second.
			Vector3 followTo = player.transform.position+new Vector3(0,0.3f,0);
			followTo.y = transform.position.y;
			Quaternion rotation = Quaternion.LookRotation(followTo-transform.position);
			transform.rotation = Quaternion.Slerp (transform.rotation,rotation, Time.deltaTime * wonSpeed);
			
			if (Vector3.Distance(transform.position,player.transform.position) < 0.8f) {
				animation.Play("AttackORC");
			} else {
				Vector3 direction = player.transform.position - transform.position;
				direction.y = 0;
				direction.Normalize ();
				transform.position += direction*Time.deltaTime*wonSpeed;
			}
		} else {
			if (isChasing == true) {
				// A node counts as reached within 0.2. Its flags apply once, and then the target
				// moves on.
				if (Vector3.Distance(currentNode.thisNode.transform.position, transform.position) < 0.2f) {
					if (currentNode.stopChasing == false) {
						isChasing = true;
					} else {
						isChasing = false;
					}
					
					currSpeedMove += currentNode.speedIncrease;
					
					collider.enabled = currentNode.enableCollider;
					
					// if the enemy has a bridge to jump to the next place. no action needed since its in the same position
					if (currentNode.jumpToNextNode == false) {
						
						// A missing link yields a node with null thisNode, which stops the chase.
						currentNode = FindNode(currentNode.attachedToNode);

						if (currentNode.thisNode == null) {
							isChasing = false;
							return;
						}
					} else {
						// Jump nodes teleport the orc onto the next node instead of walking. With no
						// next node the chase ends here, as above.
						currentNode = FindNode(currentNode.attachedToNode);
						if (currentNode.thisNode != null) {
							transform.position = currentNode.thisNode.transform.position;
						} else {
							Debug.Log ("Orc route end!");
							isChasing = false;
							return;
						}
					}
					
					checkForPunch();
				}
				// While a punch is running, the orc neither moves nor turns.
				if (isDoingAnim == false) {
					// move to the node
					transform.position += (currentNode.thisNode.transform.position - transform.position).normalized*currSpeedMove*Time.deltaTime;
					// look at the node
					Vector3 followTo = currentNode.thisNode.transform.position;
					Quaternion rotation = Quaternion.LookRotation(followTo-transform.position);
					transform.rotation = Quaternion.Lerp (transform.rotation,rotation, Time.deltaTime * lookSpeed);
					
					// Measured on the orc's own height, so the player's vertical offset is
					// ignored.
					float playerDist = Vector3.Distance (new Vector3(player.transform.position.x,transform.position.y,player.transform.position.z),transform.position);

					//speed up or down orc based on what his current distance is to the player.
					if (playerDist > 2.4f && maxSpeedMove > currSpeedMove) {
						currSpeedMove += speedBoost*Time.deltaTime;
					} else if (playerDist < 2.0f && minSpeedMove < currSpeedMove) {
						currSpeedMove -= speedBoost/1.5f*Time.deltaTime;
					}
					// Keeps the run cycle matched to movement, so speed 0.5 plays the clip at 0.2.
					animation["RunORC"].speed = currSpeedMove/2.5f;
				}
			}
		}
	}
	
	public float getCurrSpeed() {
		return currSpeedMove;
	}
	
	/// <summary>
	/// Leaves the node, speed, isChasing and isDoingAnim untouched, so callers restore those
	/// through the setters.
	/// </summary>
	public void reInitObject() {
		IWon = false;
		doFirePunch = false;
		boomFirePunch.SetActive(false);
		firePunchOrc.SetActive(false);
		fallingGroundBlock = false;
		animation["AttackORC"].speed = 1;
		animation["AttackORC"].wrapMode = WrapMode.Loop;
		groundBlock.transform.position = origGroundBlockPos;
		animation.Play ("RunORC");
		transform.rotation = origRot;
	}
	
	public void resetObjectState() {
		IWon = false;
		if (gameMode != 1) {
			magmaBurst.SetActive(false);
		}
	}

	public void setIsDoingAnim(bool set) {
		isDoingAnim = set;
	}
	
	public void setCurrentNode (RouteNode set) {
		currentNode = set;
	}

	public void setCurrSpeed (float speed) {
		currSpeedMove = speed;
	}
	
	/// <summary>
	/// Matches by instance ID. A null or unknown object returns a RouteNode whose thisNode is null,
	/// which callers check.
	/// </summary>
	private RouteNode FindNode (GameObject node) {
		for (int i = 0; i < allNodes.Count; i++) {
			if (node != null && node.GetInstanceID() == allNodes[i].thisNode.GetInstanceID()) {
				return allNodes[i];
			}
		}
		
		RouteNode emptyNode;
		emptyNode = new RouteNode();
		emptyNode.thisNode = null;
		
		return emptyNode;
	}

	/// <summary>
	/// Only the first matching case runs. The player is killed once until IWon is cleared.
	/// Checkpoint crates break only while the player is alive and above height 0.
	/// </summary>
	void OnTriggerEnter (Collider coll) {
		GameObject triggeredWith = coll.gameObject;
		if (triggeredWith.GetInstanceID() == playerColl.GetInstanceID() && IWon == false) {
			IWon = true;
			CM.killPlayer();
		} else if (triggeredWith.CompareTag("Crates")) {
			PH.setBreakColl(coll);
			PH.doBreakCrate(3000f,false);
		} else if (triggeredWith.CompareTag("DeadCrate")) {
			PH.hitDeadCrate(coll);
			PH.doBreakDeadCrate (3500f,coll,false);
		} else if (triggeredWith.CompareTag("CPCrate") && CM.isPlayerDead() == false) {
			if (player.transform.position.y > 0) {
				PH.setBreakColl(coll);
				CPC.setCheckpoint(player,true);
				PH.doBreakCPCrate(2000f);
			}
		} else if (triggeredWith.CompareTag ("CrateLarger")) {
			PH.setBreakColl(coll);
			PH.doBreakCrateLarger(2750f,true);
		}
	}
}
