/*
 * Drives one ogre enemy. It patrols a loop of waypoints taken from its own child objects. It
 * chases the player when a raycast inside a 50-degree cone reaches layer 18. When it loses sight,
 * it walks back to its loop along a path from Pathfinding, and it can taunt a dead player. Being
 * killed hands its joints to physics, and after a short timer the ogre is passed to
 * CheckpointController; reInitObject later restores the pose saved in Start. dirMove holds the
 * normalized vector from the current target to the ogre (or zero), so every move subtracts it.
 */
using UnityEngine;
using System.Collections.Generic;

public class OgreEnemyBehaviour : MonoBehaviour {
	public float speedMove = 0.7f;
	public float speedDead = 0.6f, timeDead;
	public float quatRotSpeed = 2.5f;
	private bool isDead = false, alreadySaw = false, returnRoute = false;
	public bool checkPlayerView = true;
	private GameObject forceObject, forceObject2, renderObject, ParticleSmoke;
	private GameObject FlashHitLight, rightEye, leftEye;
	private CheckpointController CPC;
	private GameObject player;
	private Vector3 dirMove;
	private Vector3[] positions;
	/// <summary>
	/// Points of the return path copied from Pathfinding.CalculatePath, walked from index currRoute
	/// down to 0; holds up to 100 points.
	/// </summary>
	private Vector2[] shortestRoute = new Vector2[100];
	/// <summary>
	/// Pose snapshot taken in Start, one entry per transform in breadth-first order; loadTransforms
	/// writes it back in the same order, so both walks must visit the same transforms.
	/// </summary>
	private saveTransformData[] allTransData = new saveTransformData[80];
	private int currPos, currRoute = 0, chosenFunType;
	/// <summary>
	/// totalDecrease is how much speedMove was trimmed near a waypoint, so it can be added back
	/// when chasing, taunting or dying; timeCalcPath is a cooldown in seconds after a path
	/// calculation during which the player cannot be spotted again.
	/// </summary>
	private float totalDecrease = 0f, timeCalcPath;
	private Pathfinding PF;
	private PunchingHit PH;
	private ControllingStuff CS;
	private Vector3 startPos;
	private bool isDestroyed, isMakingFun, alreadyOhh;

	void Start () {
		CPC = GameObject.Find("CheckpointManager").GetComponent<CheckpointController>();
		PF = GameObject.Find("Controller").GetComponent<Pathfinding>();
		CS = GameObject.Find("Controller").GetComponent<ControllingStuff>();
		forceObject = CS.getChildNum(CS.getChildNum(transform,"Root_JNT"), "Spine1_JNT").gameObject;
		renderObject = CS.getChildNum(transform,"base").gameObject;
		ParticleSmoke = CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(transform, "Root_JNT"), "Spine1_JNT"), "Spine2_JNT"), "SpineEND_JNT"), "ParticleSmoke").gameObject;
		rightEye = CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(transform, "Root_JNT"), "Spine1_JNT"), "Spine2_JNT"), "SpineEND_JNT"), "R_Eye_JNT").gameObject;
		leftEye = CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(transform, "Root_JNT"), "Spine1_JNT"), "Spine2_JNT"), "SpineEND_JNT"), "L_Eye_JNT").gameObject;
		ParticleSmoke.SetActive(false);
		
		player = GameObject.FindWithTag("Player");
		// The first three children are not waypoints; each child from index 3 on is one, so the
		// ogre needs at least one such child or positions[0] below fails.
		positions = new Vector3[transform.childCount-3];
		PH = GameObject.Find("PunchingBounds").GetComponent<PunchingHit>();
		fillPositions();
		
		// Run and walk play at 1.3 times speedMove, e.g. 0.91 at the default 0.7; Jump plays once
		// here but is switched to PingPong when used for taunting.
		animation["Ogre_Jump"].wrapMode = WrapMode.Once;
		animation["Ogre_Jump"].speed = 1f;
		animation["Ogre_Run"].speed = speedMove * 1.3f;
		animation["Ogre_Walk"].wrapMode = WrapMode.Loop;
		animation["Ogre_Run"].wrapMode = WrapMode.Loop;
		animation["Ogre_Attack"].wrapMode = WrapMode.Loop;
		animation["Ogre_Walk"].speed = speedMove * 1.3f;
		animation.Play("Ogre_Walk");

		SkinnedMeshRenderer SMR = (SkinnedMeshRenderer)renderObject.renderer;
		SMR.updateWhenOffscreen = true;

		// Vector from the first waypoint to the ogre; movement subtracts it, so the ogre heads
		// toward positions[0].
		dirMove = (transform.position - positions[0]).normalized;
		currPos = 0;
		startPos = transform.position;

		enableKinematic();

		// ParticleSmoke is detached while the pose is saved so the snapshot leaves it out, then
		// put back under its joint.
		Transform parentP = ParticleSmoke.transform.parent;
		ParticleSmoke.transform.parent = null;
		saveTransforms(this.transform);
		ParticleSmoke.transform.parent = parentP;
	}

	/// <summary>
	/// Turns both eye joints 50 degrees about their local Y axis; each call adds another 50.
	/// </summary>
	public void eyesLookWeird(){
		rightEye.transform.Rotate(0,-50,0, Space.Self);
		leftEye.transform.Rotate(0,-50,0, Space.Self);
	}

        /// <summary>
        /// Puts the ogre back at its start and first waypoint and clears the chase, return and
        /// taunt flags; unlike reInitObject it leaves the joints, the saved pose and isDead as they
        /// are.
        /// </summary>
        public void resetObjectState(){
                transform.position = startPos;
                currPos = 0;
                dirMove = (transform.position - positions[currPos]).normalized;
		dirMove.y = 0;
                animation.Play("Ogre_Walk");
                isDestroyed = false;
                isMakingFun = false;
                alreadySaw = false;
                returnRoute = false;
		alreadyOhh = false;
        }

	/// <summary>
	/// Records the world position of every child from index 3 on and hides those children;
	/// positions must already be sized to childCount-3.
	/// </summary>
	public void fillPositions(){
		for(int t = 3; t < transform.childCount; t++){
			positions[t-3] = transform.GetChild(t).transform.position;
			transform.GetChild(t).gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Makes the ragdoll joint bodies kinematic so the animation drives them; disableKinematic
	/// lists the same joints and hands them to physics.
	/// </summary>
	public void enableKinematic(){
		CS.getChildNum(CS.getChildNum(CS.getChildNum(transform, "Root_JNT"), "Spine1_JNT"), "Spine2_JNT").gameObject.rigidbody.isKinematic = true;
		CS.getChildNum(CS.getChildNum(transform, "Root_JNT"), "L_LegUpper_JNT").gameObject.rigidbody.isKinematic = true;
		CS.getChildNum(CS.getChildNum(transform, "Root_JNT"), "R_LegUpper_JNT").gameObject.rigidbody.isKinematic = true;
		CS.getChildNum(CS.getChildNum(CS.getChildNum(transform, "Root_JNT"), "L_LegUpper_JNT"), "L_LegLower_JNT").gameObject.rigidbody.isKinematic = true;
		CS.getChildNum(CS.getChildNum(CS.getChildNum(transform, "Root_JNT"), "R_LegUpper_JNT"), "R_LegLower_JNT").gameObject.rigidbody.isKinematic = true;
		CS.getChildNum(CS.getChildNum(transform, "Root_JNT"), "Spine1_JNT").gameObject.rigidbody.isKinematic = true;
		CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(transform, "Root_JNT"), "Spine1_JNT"), "Spine2_JNT"),"L_ArmUpper_JNT").gameObject.rigidbody.isKinematic = true;
		CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(transform, "Root_JNT"), "Spine1_JNT"), "Spine2_JNT"),"L_ArmUpper_JNT"), "L_ArmLower_JNT").gameObject.rigidbody.isKinematic = true;
		CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(transform, "Root_JNT"), "Spine1_JNT"), "Spine2_JNT"),"SpineEND_JNT").gameObject.rigidbody.isKinematic = true;
		CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(transform, "Root_JNT"), "Spine1_JNT"), "Spine2_JNT"),"R_ArmUpper_JNT").gameObject.rigidbody.isKinematic = true;
		CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(transform, "Root_JNT"), "Spine1_JNT"), "Spine2_JNT"),"R_ArmUpper_JNT"), "R_ArmRower_JNT").gameObject.rigidbody.isKinematic = true;
	}
	
	public void disableKinematic(){
		CS.getChildNum(CS.getChildNum(CS.getChildNum(transform, "Root_JNT"), "Spine1_JNT"), "Spine2_JNT").gameObject.rigidbody.isKinematic = false;
		CS.getChildNum(CS.getChildNum(transform, "Root_JNT"), "L_LegUpper_JNT").gameObject.rigidbody.isKinematic = false;
		CS.getChildNum(CS.getChildNum(transform, "Root_JNT"), "R_LegUpper_JNT").gameObject.rigidbody.isKinematic = false;
		CS.getChildNum(CS.getChildNum(CS.getChildNum(transform, "Root_JNT"), "L_LegUpper_JNT"), "L_LegLower_JNT").gameObject.rigidbody.isKinematic = false;
		CS.getChildNum(CS.getChildNum(CS.getChildNum(transform, "Root_JNT"), "R_LegUpper_JNT"), "R_LegLower_JNT").gameObject.rigidbody.isKinematic = false;
		CS.getChildNum(CS.getChildNum(transform, "Root_JNT"), "Spine1_JNT").gameObject.rigidbody.isKinematic = false;
		CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(transform, "Root_JNT"), "Spine1_JNT"), "Spine2_JNT"),"L_ArmUpper_JNT").gameObject.rigidbody.isKinematic = false;
		CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(transform, "Root_JNT"), "Spine1_JNT"), "Spine2_JNT"),"L_ArmUpper_JNT"), "L_ArmLower_JNT").gameObject.rigidbody.isKinematic = false;
		CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(transform, "Root_JNT"), "Spine1_JNT"), "Spine2_JNT"),"SpineEND_JNT").gameObject.rigidbody.isKinematic = false;
		CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(transform, "Root_JNT"), "Spine1_JNT"), "Spine2_JNT"),"R_ArmUpper_JNT").gameObject.rigidbody.isKinematic = false;
		CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(transform, "Root_JNT"), "Spine1_JNT"), "Spine2_JNT"),"R_ArmUpper_JNT"), "R_ArmRower_JNT").gameObject.rigidbody.isKinematic = false;
	}
	
	/// <summary>
	/// Acts only while dead: gives back trimmed speed, clears state, sets isDestroyed so Update
	/// stops, and passes the object to CheckpointController.DestroyObject with 8.
	/// </summary>
	public void cleanUpObject(){
		if(isDead){
			animation.enabled = true;
			collider.enabled = true;
			isDead = false;
			returnRoute = false;
			isDestroyed = true;
			speedMove += totalDecrease;
			totalDecrease = 0f;
			alreadySaw = false;
			currRoute = 0;
			isMakingFun = false;
			timeCalcPath = 0;
			timeDead = 0f;
			CPC.DestroyObject(gameObject,8);
		}
	}

        /// <summary>
        /// Brings a destroyed ogre back: joints become kinematic before the saved pose is written,
        /// then the patrol restarts at the first waypoint and isDestroyed is cleared so Update runs
        /// again.
        /// </summary>
        public void reInitObject(){
		enableKinematic();
		loadTransforms(this.transform);

                transform.position = startPos;
		currPos = 0;
                dirMove = (transform.position - positions[currPos]).normalized;
		dirMove.y = 0;
                animation.Play("Ogre_Walk");
                isDestroyed = false;
                isMakingFun = false;
                alreadySaw = false;
                returnRoute = false;
        }

	/// <summary>
	/// Starts a taunt when the ogre is alive, active and within 5 units of the player, returning
	/// whether it did; the random value picks the style by thirds, e.g. 0.5 gives type 2, the jump.
	/// </summary>
	public bool makeFunOfDeathPlayer(){
		if(isDead || isDestroyed || Vector3.Distance(transform.position, player.transform.position) > 5f)
			return false;
		dirMove = (transform.position - player.transform.position).normalized;
		dirMove.y = 0f;
		isMakingFun = true;
		returnRoute = false;
		speedMove += totalDecrease;
		totalDecrease = 0f;
		float randNum = Random.value;
		if(randNum < 0.33f)
			chosenFunType = 1;
		else if(randNum > 0.66f)
			chosenFunType = 3;
		else
			chosenFunType = 2;
		animation["Ogre_Victory"].speed = 1.4f;
		return true;
	}
	
	void Update () {
		if(isDestroyed)
			return;
		Transform myTransf = transform;
		Transform playerTransf = player.transform;
		if(isDead){
			// timeDead starts at 0.75 and falls by speedDead per second, so with 0.6 the smoke
			// appears after about 0.67 s and cleanup follows at 1.25 s.
			timeDead -= speedDead*Time.deltaTime;
			if(timeDead < 0f){
				myTransf.position = startPos;
				cleanUpObject();
			} else if(timeDead < 0.35f){
				ParticleSmoke.SetActive(true);
                		ParticleSmoke.transform.parent = null;
			}
		} else {
			if(isMakingFun){
				// Taunting moves at speedMove+1 toward the player and recomputes the direction
				// each frame; each case stops the approach by zeroing dirMove once close enough.
				myTransf.position -= dirMove*Time.deltaTime*(speedMove+1f);
				dirMove = (myTransf.position - playerTransf.position).normalized;
				dirMove.y = 0f;
				Vector3 p = playerTransf.position;
				p = new Vector3(p.x, myTransf.position.y, p.z);
				Quaternion rotation = Quaternion.LookRotation(p - myTransf.position);
				myTransf.rotation = Quaternion.Lerp(myTransf.rotation, rotation, Time.deltaTime * quatRotSpeed);
				float distCh = Vector3.Distance(myTransf.position, p);
				switch(chosenFunType){
				case 1:
					if(distCh < 0.4f){
						animation.CrossFade("Ogre_Victory");
						dirMove = Vector3.zero;
					} else {
						animation.CrossFade("Ogre_Run");
					}
					break;
				case 2:
					if(distCh < 0.3f){
						animation["Ogre_Jump"].wrapMode = WrapMode.PingPong;
						animation.CrossFade("Ogre_Jump");
						dirMove = Vector3.zero;
					} else {
						animation.CrossFade("Ogre_Run");
					}
					break;
				case 3:
					if(distCh < 0.3f){
						animation["Ogre_SitDown"].wrapMode = WrapMode.ClampForever;
						animation.CrossFade("Ogre_SitDown");
						dirMove = Vector3.zero;
					} else {
						animation.CrossFade("Ogre_Run");
					}
					break;
				}
			} else {
				if(checkPlayerView){
					// Counts the cooldown down to exactly 0, since spotting below requires
					// timeCalcPath == 0.
					if(timeCalcPath > 0f){
						timeCalcPath -= Time.deltaTime;
						if(timeCalcPath < 0f)
							timeCalcPath = 0f;
					}
					Vector3 forwardPoint = myTransf.rotation * Vector3.forward;
					forwardPoint.Normalize();
					forwardPoint = myTransf.position + forwardPoint;
					Vector3 target = playerTransf.position;
					RaycastHit hit; 
					// The ray ignores layer 13; it starts above the ogre at the player's height
					// plus 0.3, aims at the same height on the player and reaches up to 6 units.
					int mask = ~(1<<13);
					Vector3 startR = new Vector3(myTransf.position.x, playerTransf.position.y+0.3f, myTransf.position.z);
					Vector3 directR = playerTransf.position + (new Vector3(0,0.3f,0)) - startR;
					directR.Normalize();
					// Both angles use vectors pointing back toward the ogre (minus its forward,
					// and player-to-ogre), so their difference equals the angle between its facing
					// and the player.
					float angle1 = getFullAngle(Vector3.forward, myTransf.position - forwardPoint);
					float angle2 = getFullAngle(Vector3.forward, myTransf.position - target);

					if(Physics.Raycast(startR, directR, out hit, 6, mask)){
						// Spots the player only if not already chasing, the cooldown is over, the
						// ray hit layer 18, the wrapped angle difference is under 50 degrees and
						// neither position is static environment; e.g. angles 170 and -170 give
						// Repeat(520,360)=160, minus 180 is -20, so 20 degrees passes.
						if(!alreadySaw && timeCalcPath == 0f && hit.collider.gameObject.layer == 18 && Mathf.Abs(Mathf.Repeat(angle1-angle2+180f,360f)-180f) < 50f && !PF.isStaticEnv(playerTransf.position) && !PF.isStaticEnv(myTransf.position)){
							returnRoute = false;
							animation.CrossFade("Ogre_Alert");
							alreadySaw = true;
							alreadyOhh = false;
						} else if(hit.collider.gameObject.layer != 18 && !(hit.collider.gameObject.CompareTag("DeadCrate")) && alreadySaw && !returnRoute){
							lostVisionOfPlayer();
							return;
						}
						if(alreadySaw && !returnRoute){
							// Gives back speed trimmed near a waypoint so the chase runs at full
							// speedMove.
							speedMove += totalDecrease;
							totalDecrease = 0f;
							if(audio && !alreadyOhh && animation["Ogre_Alert"].normalizedTime > 0.2f){
								audio.Play();
								alreadyOhh = true;
							}
							// Movement waits until the alert animation is 80% done, or goes on
							// once running or attacking has started playing.
							bool canMove = animation["Ogre_Alert"].normalizedTime > 0.8f || animation["Ogre_Run"].normalizedTime != 0f || animation["Ogre_Attack"].normalizedTime != 0f;
							if(canMove){
								dirMove = (myTransf.position - playerTransf.position).normalized;
								dirMove.y = 0f;
								Vector3 moveTo = myTransf.position - dirMove*Time.deltaTime*(speedMove+1f);
								// A step into static environment is not taken and ends the chase
								// instead.
								if(!PF.isStaticEnv(moveTo)){
									myTransf.position = moveTo;
								} else {
									lostVisionOfPlayer();
								}
							}
							Vector3 looktarget = playerTransf.position-myTransf.position;
							looktarget.y = 0f;
							Quaternion rotation = Quaternion.LookRotation(looktarget);
							myTransf.rotation = Quaternion.Lerp(myTransf.rotation, rotation, Time.deltaTime * (quatRotSpeed+1f));
							float distCh2 = Vector3.Distance(myTransf.position, playerTransf.position);
							// Within 0.8 units the attack is blended over the running animation.
							if(distCh2 < 0.8f){
								animation.Blend("Ogre_Attack");
							} else if(canMove){
								animation.CrossFade("Ogre_Run");
							}
							return;
						}
					} else {
						// Without a hit the ogre drops the chase and heads back to the current
						// waypoint, unless it is already following a return path.
						if(!returnRoute){
							alreadySaw = false;
							animation.CrossFade("Ogre_Walk");
							dirMove = (myTransf.position - positions[currPos]).normalized;
						}
					}
					if(returnRoute){
						animation.CrossFade("Ogre_Walk");
						myTransf.position -= dirMove*Time.deltaTime*speedMove;
						// Follows shortestRoute from the end toward index 0, snapping to a point
						// once within 0.07 units and aiming at the next; past index 0 it goes back
						// to patrolling toward positions[currPos].
						Quaternion rotation = Quaternion.LookRotation(new Vector3(shortestRoute[currRoute].x, myTransf.position.y, shortestRoute[currRoute].y) - myTransf.position);
						myTransf.rotation = Quaternion.Lerp(myTransf.rotation, rotation, Time.deltaTime * quatRotSpeed);
						float distRoute = Vector3.Distance(myTransf.position, new Vector3(shortestRoute[currRoute].x, myTransf.position.y, shortestRoute[currRoute].y));
						if(distRoute < 0.07f){
							myTransf.position = new Vector3(shortestRoute[currRoute].x, myTransf.position.y, shortestRoute[currRoute].y);
							currRoute--;
							if(currRoute < 0){
								returnRoute = false;
								dirMove = (myTransf.position - positions[currPos]).normalized;
								dirMove.y = 0f;
							} else {
								dirMove = (myTransf.position - new Vector3(shortestRoute[currRoute].x, 0f, shortestRoute[currRoute].y)).normalized;
								dirMove.y = 0f;
							}
						}
						
						return;
					}
				}
				// Patrol: step toward positions[currPos] at speedMove while turning to face it.
				myTransf.position -= dirMove*Time.deltaTime*speedMove;
				Quaternion rotat = Quaternion.LookRotation(positions[currPos] - myTransf.position);
				myTransf.rotation = Quaternion.Lerp(myTransf.rotation, rotat, Time.deltaTime * quatRotSpeed);
				float distCh = Vector3.Distance(myTransf.position, positions[currPos]);
				// Within 0.5 units the speed is trimmed by 0.02 per frame while above 0.2, tracked
				// in totalDecrease; farther out it is given back 0.05 per frame. E.g. from 0.7,
				// three close frames leave 0.64 with 0.06 owed.
				if(distCh < 0.5f){
					if(speedMove > 0.2){
						speedMove -= 0.02f;
						totalDecrease += 0.02f;
					}
				} else if(totalDecrease > 0f){
					speedMove += 0.05f;
					totalDecrease -= 0.05f;
				}
				// Within 0.2 units the next waypoint is taken, wrapping from the last back to
				// index 0.
				if(distCh < 0.2f){
					currPos++;
					if(currPos > positions.Length-1)
						currPos = 0;

					dirMove = (myTransf.position - positions[currPos]).normalized;
				}
			}
		}
		
	}

	void lostVisionOfPlayer(){
		alreadySaw = false;
		animation.CrossFade("Ogre_Walk");
		returnToRoute();
	}

	/// <summary>
	/// Sets a 1-second spotting cooldown and asks Pathfinding for a route from here to
	/// positions[currPos]; on null the ogre walks straight to the waypoint instead.
	/// </summary>
	void returnToRoute(){
		returnRoute = true;
		timeCalcPath = 1f;
		Vector2 [] route = PF.CalculatePath(transform.position.x, transform.position.z, positions[currPos].x, positions[currPos].z);
		if (route == null){
			returnRoute = false;
			dirMove = (transform.position - positions[currPos]).normalized;
			dirMove.y = 0;
			animation.Play("Ogre_Walk");
			print("No valid path received!");
		} else {
			int j;
			// The route ends at the first entry equal to (99999, 99999); points before it are
			// copied and walked from the last one back, and an empty route means walking straight
			// to the waypoint.
			for(j = 0; !route[j].Equals(new Vector2(99999.0f, 99999.0f)); j++){
				shortestRoute[j] = route[j];
			}
			currRoute = j-1;
			if(currRoute < 0){
				returnRoute = false;
				dirMove = (transform.position - positions[currPos]).normalized;
				dirMove.y = 0f;
			} else {
				dirMove = (transform.position - new Vector3(shortestRoute[currRoute].x, transform.position.y, shortestRoute[currRoute].y)).normalized;
				dirMove.y = 0f;
			}
		}	
	}

	/// <summary>
	/// Returns the angle between a and b in degrees, signed by which side of a b lies: positive
	/// toward Cross(up, a), which for a = forward is +X; e.g. b = (1,0,1) gives +45.
	/// </summary>
	float getFullAngle(Vector3 a, Vector3 b){
		Vector3 c = Vector3.Cross(Vector3.up, a);
 		float angle = Vector3.Angle(b, a);
  		float sign  = (Vector3.Dot(b, c) > 0.0f ? 1.0f : -1.0f);
  		return(sign*angle); 
	}

	/// <summary>
	/// Ragdolls the ogre and throws it: velocities are cleared, then an upward impulse of 150 and
	/// an explosion impulse of 600 from impactPos with radius 4 act on the Spine1 body.
	/// </summary>
	public void kill(Vector3 impactPos){
		killWithoutForce();
		forceObject.rigidbody.velocity = Vector3.zero;
		forceObject.rigidbody.angularVelocity = Vector3.zero;
		forceObject.rigidbody.AddForce(0,150,0, ForceMode.Impulse);
		forceObject.rigidbody.AddExplosionForce(600,impactPos,4,0, ForceMode.Impulse);
	}

	/// <summary>
	/// Disables the collider and animation and hands the joints to physics, then starts the 0.75
	/// death timer that Update counts down.
	/// </summary>
	public void killWithoutForce(){
		collider.enabled = false;
		isDead = true;
		animation.enabled = false;
		disableKinematic();
		forceObject.rigidbody.AddForce(0, 0.1f, 0, ForceMode.Force);
		timeDead = 0.75f;
	}
	
	public bool getDead(){
		return isDead;
	}

	/// <summary>
	/// Touching a crate breaks it; touching a DeadCrate breaks it and kills the ogre with force
	/// from the crate's position.
	/// </summary>
	void OnTriggerEnter(Collider coll){
		if(coll.gameObject.CompareTag ("Crates")){
			PH.setBreakColl(coll);
			PH.doBreakCrate(1500f, false);
		} else if(coll.gameObject.CompareTag("DeadCrate")){
			PH.doBreakDeadCrate(1000f ,coll, false);
			kill(coll.gameObject.transform.position);
		}
	}

	/// <summary>
	/// Breadth-first walk from root storing the world position and local rotation of every
	/// transform; children of an object named ParticleSmoke are skipped.
	/// </summary>
	void saveTransforms(Transform root){
		int totalSaved = 0;
		Queue<saveTransformData> queueT = new Queue<saveTransformData>();
		queueT.Enqueue(new saveTransformData(root.position, root.localRotation, root));
		allTransData[totalSaved] = new saveTransformData(root.position, root.localRotation, root);
		totalSaved++;
		while(queueT.Count > 0){
			saveTransformData curr = queueT.Dequeue();
			if(curr.trans.childCount == 0){
				//do nothing
			} else {
				for(int t = 0; t < curr.trans.childCount; t++){
					if(curr.trans.gameObject.name == "ParticleSmoke")
						continue;
					else {
						allTransData[totalSaved] = new saveTransformData(curr.trans.GetChild(t).position, curr.trans.GetChild(t).localRotation, curr.trans.GetChild(t));
						queueT.Enqueue(allTransData[totalSaved]);
						totalSaved++;
					}
				}
			}
		}
	}

	/// <summary>
	/// Writes the snapshot back in the same breadth-first order; ParticleSmoke is detached first if
	/// still attached, so the child lists match the ones seen by saveTransforms.
	/// </summary>
	void loadTransforms(Transform root){
		int totalSaved = 0;
		Queue<saveTransformData> queueT = new Queue<saveTransformData>();
		queueT.Enqueue(new saveTransformData(root.position, root.localRotation, root));
		root.position = allTransData[totalSaved].position;
		root.localRotation = allTransData[totalSaved].rotation;
		totalSaved++;
		if(ParticleSmoke.transform.parent != null){
                	ParticleSmoke.SetActive(true);
                	ParticleSmoke.transform.parent = null;
		}
		while(queueT.Count > 0){
			saveTransformData curr = queueT.Dequeue();
			if(curr.trans.childCount == 0){
				//do nothing
			} else {
				for(int t = 0; t < curr.trans.childCount; t++){
					if(curr.trans.gameObject.name == "ParticleSmoke")
						continue;
					else {
						curr.trans.GetChild(t).position = allTransData[totalSaved].position;
            		            		curr.trans.GetChild(t).localRotation = allTransData[totalSaved].rotation;
						queueT.Enqueue(allTransData[totalSaved]);
						totalSaved++;
					}
				}
			}
		}
	}
}
