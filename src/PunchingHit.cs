/*
 * Handles everything the player's punch trigger touches and applies the result. OnTriggerStay
 * sorts each touching collider by layer and tag: notes and time plates are collected, and crates
 * break or enemies die only while CharacterMotor reports punching or magic mode. Crate breaking
 * uses the breakColl field, which setBreakColl must fill before the hit effect and doBreak methods
 * that read it. Broken crates and particles mostly come from ControllingStuff pools, and the
 * CheckpointController destroys the originals. Update also kills the player on dead-crate contact
 * outside magic mode. In play-mode difficulty 2 it kills whatever enemy last hit the player.
 */
using UnityEngine;

public class PunchingHit : MonoBehaviour {
	
	private CharacterMotor CM;

	private CheckpointController CPC;

	public GameObject brokenCrate;
	public GameObject brokenDeadCrate;
	public GameObject brokenUpCrate;
	public GameObject brokenPUCrate;

	public GameObject hitCrateParticle;
	public GameObject hitCPCrateParticle;
	public GameObject hitMagicCrateParticle;
	public GameObject hitDeadCrateParticle;
	public GameObject hitMageEnemyParticle;
	public GameObject hitMageEnemyParticleLight;
	/// <summary>
	/// Cached particle system of hitCrateParticle, set in Start only when that object is assigned.
	/// </summary>
	private ParticleSystem hitCrateSystem;

	/// <summary>
	/// Collider of the crate currently being broken; shared by the hit effect methods and the
	/// argument-less doBreak methods.
	/// </summary>
	private Collider breakColl;

	public AudioSource BodyPunch1;
	public AudioSource BodyPunch2;
	public AudioSource BodyPunch3;
	public AudioSource OgrePunch1;

	private CollectingStuff CS;

	private ControllingStuff COS;

	/// <summary>
	/// Last object already handled by killEnemyOnHit, so each new last hit is handled only once.
	/// </summary>
	private GameObject oldLastHit;

	private VinylMode VM;

	private AudioSource punchesSound;
	/// <summary>
	/// Clip time at which punchesSound is stopped in Update; -1 means let it play to the end.
	/// </summary>
	private float stopPunchTime=-1;

	/// <summary>
	/// Read from PlayerPrefs in Start, default 1; mode 2 looks up VinylMode and suppresses up-crate
	/// notes.
	/// </summary>
	private int gameMode=1;

	private Collider lastColl;

    private void Start() {
		CM=GameObject.FindGameObjectWithTag("Player").GetComponent<CharacterMotor>();
		CPC=GameObject.Find("CheckpointManager").GetComponent<CheckpointController>();
		CS=GameObject.FindWithTag("Player").GetComponent<CollectingStuff>();
		COS=GameObject.Find("Controller").GetComponent<ControllingStuff>();

		if(hitCrateParticle!=null)
			hitCrateSystem=hitCrateParticle.particleSystem;
		Player=GameObject.FindGameObjectWithTag("Player");

		punchesSound=GameObject.Find("punchesSound").audio;
		punchesSound.volume=0.4f*10;

		oldLastHit=null; // used for resetting stuff

		gameMode=PlayerPrefs.GetInt("gameMode",1);

		// VM stays null unless gameMode is 2 and the loaded level is not LevelSelect.
		if(gameMode==2 && Application.loadedLevelName!="LevelSelect") {
			VM=GameObject.Find("VinylMode").GetComponent<VinylMode>();
		}

		int playMode=PlayerPrefs.GetInt("playMode",0);

		if(playMode==2) {
			// Play mode 2 widens the punch trigger by 0.07, so hits register from slightly farther
			// away.
			GetComponent<CapsuleCollider>().radius+=0.07f;
		}
    }

    private void resetObjectState() {
    	// Clearing both lets the same object count as a new hit in Update again.
    	oldLastHit=null;
    	CM.setLastHit(null);
    }

    private void Update() {
    	// check for DeadCratesTouching
		if(CM.getDeadCrateTouch() && !CM.playerIsInMagicMode()) {
			// The dead crate is recorded as the last hit before the kill.
			CM.setLastHit(CM.getDeadCrate());
			CM.killPlayer();

			hitDeadCrate(CM.getDeadCrate());
			// useLight=true is passed here; destroyOtherCrates passes false.
			doBreakDeadCrate(3000,CM.getDeadCrate(),true);

			// Without this reset the touch flag would trigger the kill again on the next frame.
			CM.resetDeadCrateTouch();
		}
    	
    	// Handles the last hit only when it is non-null and differs from the one already handled,
    	// so each hitter is processed once.
    	if(CM.getPlayModeDiff()==2 && CM.getLastHit()!=oldLastHit && CM.getLastHit()!=null) {
    		oldLastHit=CM.getLastHit();

    		killEnemyOnHit(oldLastHit);
    	}

    	// stop punching audio
    	if(stopPunchTime!=-1 && stopPunchTime<punchesSound.time) {
    		punchesSound.Stop();
    		stopPunchTime=-1;
    	}
	}

	public void hitCPCrate() {
		hitCPCrateParticle.particleSystem.Play(true);
		// Reads breakColl, so setBreakColl must run first.
		hitCPCrateParticle.transform.position=breakColl.transform.position;
	}

	// play this when the player punched into a crate
	public void hitCrate() {
		hitCrateSystem.Play();

		hitCrateParticle.transform.position=breakColl.transform.position;
	}

	public void hitMagicCrate() {
		hitMagicCrateParticle.particleSystem.Play(true);

		hitMagicCrateParticle.transform.position=breakColl.transform.position;
	}

	/// <summary>
	/// Null-safe; the particle comes from the pool at the crate's position.
	/// </summary>
	public void hitDeadCrate(Collider bColl) {
		if(bColl==null)
			return;

		COS.queueParticleDeadCrateFromPool(bColl.transform.position);
	}

	public void hitMageEnemy(Vector3 impactPoint) {
		hitMageEnemyParticle.particleSystem.Play(true);
		hitMageEnemyParticle.transform.position=impactPoint;

		punchesSound.transform.position=impactPoint;

		// The third part from 1.22 plays to the end of the clip, so stopPunchTime is cleared.
		if(Random.value>0.66f) {
			punchesSound.time=0;
			stopPunchTime=0.6f;
			punchesSound.Play();
		} else if(Random.value>0.66f) {
			punchesSound.time=0.63f;
			stopPunchTime=1.2f;
			punchesSound.Play();
		} else {
			punchesSound.time=1.22f;
			stopPunchTime=-1;
			punchesSound.Play();
		}
	}

	public void hitOgreEnemy(Vector3 impactPoint) {
		hitMageEnemyParticle.particleSystem.Play(true);
		hitMageEnemyParticle.transform.position=impactPoint;

		// About half of ogre hits use OgrePunch1 with pitch from 0.88 to 1.18. Otherwise about
		// 0.17 play the first punchesSound segment and about 0.33 play the tail.
		if(Random.value>0.5f) {
			OgrePunch1.pitch=Random.value*0.3f+0.88f;
			OgrePunch1.transform.position=impactPoint;
			OgrePunch1.Play();
		} else if(Random.value>0.66f) {
			punchesSound.transform.position=impactPoint;

			punchesSound.time=0;
			stopPunchTime=0.6f;
			punchesSound.Play();
		} else {
			punchesSound.transform.position=impactPoint;

			punchesSound.time=1.22f;
			stopPunchTime=-1;
			punchesSound.Play();
		}
	}

	public void hitFlowerEnemy(Vector3 impactPoint) {
		hitMageEnemyParticle.particleSystem.Play(true);
		hitMageEnemyParticle.transform.position=impactPoint;
	}

	/// <summary>
	/// Called from Update in difficulty 2 with the object that last hit the player. It dispatches
	/// on tag and stops at the first match. Shaman, flower and bat components are looked up on the
	/// root, the others on the object itself. Inactive objects are skipped.
	/// </summary>
	private void killEnemyOnHit(GameObject lastHit) {
		if(!lastHit.activeSelf)
			return;

		if(lastHit.CompareTag("HardRock")) {
			// rocks are enemies
			if(lastHit.GetComponent<ThrowRockBehaviour>()!=null) {
				// Punching a rock back sends it toward the ogre instead of killing anything.
				lastHit.GetComponent<ThrowRockBehaviour>().shootToOgre();
			}

			return;
		}

		if(lastHit.CompareTag("EnemyShaman")) {
			lastHit.transform.root.GetComponent<ShamanEnemy>().kill(transform.position);

			return;
		}

		if(lastHit.CompareTag("EnemySword")) {
			// Sword objects are only stopped, not killed.
			lastHit.GetComponent<PirateSwordBehaviour>().disableMovement();

			return;
		}

		if(lastHit.CompareTag("EnemyPirate")) {
			lastHit.GetComponent<PirateBehaviour>().kill(transform.position);
			
			return;
		}

		if(lastHit.CompareTag("EnemyFlower")) {
			lastHit.transform.root.gameObject.GetComponent<FlowerEnemyBehaviour>().kill(transform.position);
			
			return;
		}

		if(lastHit.CompareTag("EnemyMage")) {
			lastHit.GetComponent<MageEnemyBehaviour>().kill(transform.position);
			
			return;
		}
		
		if(lastHit.CompareTag("EnemyBat")) {
			lastHit.transform.root.GetComponent<MCBehaviour>().kill(transform.position);

			return;
		}

		if(lastHit.CompareTag("EnemyOgre")) {
			lastHit.GetComponent<OgreEnemyBehaviour>().kill(transform.position);
			
			return;
		}
		
		if(lastHit.CompareTag("EnemyZombie")) {
			lastHit.GetComponent<ZombieBehaviour>().kill(transform.position);
			
			return;
		}
	}

	GameObject Player;

    /// <summary>
    /// Runs every physics step for each overlapping collider, so each branch guards against
    /// repeats. The checks run in order and the first match returns: notes and time plates are
    /// collected without punching, and metal crates are ignored.
    /// </summary>
    private void OnTriggerStay(Collider hitColl) {

    	GameObject hitObj=hitColl.gameObject;

		GameObject root=hitColl.transform.root.gameObject; // check the root for the shaman enemy

		if(hitObj.CompareTag("Player"))
			return;

    	// check if magic mode / p is punching
    	bool isPunching=CM.getIsPunching();
    	bool isInMagicMode=CM.playerIsInMagicMode();

    	if(hitObj.layer==9) {
			// layer==NoteCollider
			CS.collectedNote(hitColl);

    		return;
    	}

		if(hitObj.CompareTag("MetalCrate")) {
			return;
		}
		
		if(hitObj.CompareTag("TimePlate")) {
			collectTimePlate(hitObj);

			return;
		}

        // Breaking a crate only happens inside this block, while punching or in magic mode.
        if(isPunching || isInMagicMode) {
	        // layer10==HitCollider
	        if(hitObj.layer==10) {
	            // Set before the hit effect and doBreak calls because they read breakColl.
	            setBreakColl(hitColl);

				if(hitObj.CompareTag("CPCrate")) {
					// set checkpoint
					hitCPCrate();
					CPC.setCheckpoint(hitColl.gameObject,true);

					doBreakCPCrate(2000);
				} else {
					// Dead crates break only in magic mode, and larger crates are never broken
					// here; both return before any effect plays.
					if((hitObj.CompareTag("DeadCrate") && !isInMagicMode) || hitObj.CompareTag("CrateLarger"))
						return;

					hitCrate();

					if(hitObj.CompareTag("UpCrate")) {
						doBreakUpCrate(2500,false);
					} else if(hitObj.CompareTag("PedalUpCrate")) {
						doBreakPUCrate(2500,hitColl);
						CM.increasePedalups();
					} else if(hitObj.CompareTag("DeadCrate") && isInMagicMode) {
						hitDeadCrate(hitColl);
						doBreakDeadCrate(3000,hitColl);
					} else if(hitObj.CompareTag("MagicCrate")) {
						setBreakColl(hitColl);
						hitMagicCrate();
						doBreakCrate(2000,false);

						// Breaking a magic crate switches the player into magic mode.
						CM.setMagicMode(true,false,1f);
					} else {
						doBreakCrate(2750,true);
					}
				}
	            // The layer-10 block always returns, so no enemy handling follows a crate hit.
	            return;
	        }
        }
        
		if(hitObj.CompareTag("HardRock")) {
			if(isPunching || isInMagicMode) {
				if(hitObj.GetComponent<ThrowRockBehaviour>()!=null) {
					hitObj.GetComponent<ThrowRockBehaviour>().shootToOgre();
					return;
				}
			}
		}

		// Each enemy branch does nothing while movement is disallowed. It checks getDead so a body
		// that stays in the trigger is not killed twice. The effect appears 0.2 above the
		// collider.
		if((isPunching || isInMagicMode) && hitObj.CompareTag("EnemyMage")) {
			if(CM.getDisallowMovement())
				return;

			MageEnemyBehaviour MageEB=hitObj.GetComponent<MageEnemyBehaviour>();

			if(MageEB!=null && !MageEB.getDead()) {
				hitMageEnemy(hitColl.transform.position+new Vector3(0,0.2f,0));
				MageEB.kill(Player.transform.position);
			}
			
			return;
		}
		
		if((isPunching || isInMagicMode) && hitObj.CompareTag("EnemyBat")) {
			if(CM.getDisallowMovement())
				return;

			MCBehaviour MCB=hitObj.transform.root.GetComponent<MCBehaviour>();

			if(MCB!=null && !MCB.getDead()) {
				hitMageEnemy(hitColl.transform.position+new Vector3(0,0.2f,0));
				MCB.kill(Player.transform.position);
			}
			
			return;
		}

		if((isPunching || isInMagicMode) && hitObj.CompareTag("EnemyOgre")) {
			if(CM.getDisallowMovement())
				return;

			OgreEnemyBehaviour Ogre=hitObj.GetComponent<OgreEnemyBehaviour>();
			
			if(Ogre!=null && !Ogre.getDead()) {
				hitOgreEnemy(hitColl.transform.position+new Vector3(0,0.2f,0));

				Ogre.kill(Player.transform.position);
			}
			
			return;
		}
		
		if((isPunching || isInMagicMode) && hitObj.CompareTag("EnemyZombie")) {
			if(CM.getDisallowMovement())
				return;

			ZombieBehaviour ZombieB=hitObj.GetComponent<ZombieBehaviour>();
			
			if(ZombieB!=null && !ZombieB.getDead()) {
				hitMageEnemy(hitColl.transform.position+new Vector3(0,0.2f,0));

				ZombieB.kill(Player.transform.position);
			}
			
			return;
		}
		
		// The boss reacts to real punches only, not magic mode, and only while isVulnerable is
		// true.
		if(isPunching && hitObj.CompareTag("Boss1")) {
			if(CM.getDisallowMovement())
				return;

			// make him vulnerable!
			Boss1Behaviour Boss1B=hitObj.GetComponent<Boss1Behaviour>();
			
			if(!Boss1B.isVulnerable())
				return;

			Boss1B.hitBoss();
			return;
		}

		if((isPunching || isInMagicMode) && hitObj.CompareTag("EnemyPirate")) {
			if(CM.getDisallowMovement())
				return;

			PirateBehaviour PirateB=hitObj.GetComponent<PirateBehaviour>();

			if(PirateB!=null && !PirateB.getDead()) {
				hitMageEnemy(hitColl.transform.position+new Vector3(0,0.2f,0));

				PirateB.kill(Player.transform.position);
			}
			
			return;
		}

		if((isPunching || isInMagicMode) && hitObj.CompareTag("EnemyShaman")) {
			if(CM.getDisallowMovement())
				return;

			// Shaman components sit on the hierarchy root, captured before the tag checks.
			ShamanEnemy ShB=root.GetComponent<ShamanEnemy>();

			if(ShB!=null && !ShB.getDead()) {
				hitMageEnemy(hitColl.transform.position+new Vector3(0,0.2f,0));

				ShB.kill(Player.transform.position);
			}
			
			return;
		}

		if((isPunching || isInMagicMode) && hitObj.CompareTag("EnemyFlower")) {
			if(CM.getDisallowMovement())
				return;

			FlowerEnemyBehaviour FlowerB=hitColl.transform.root.gameObject.GetComponent<FlowerEnemyBehaviour>();

			if(FlowerB!=null && !FlowerB.getDead()) {
				hitFlowerEnemy(hitColl.transform.position);

				FlowerB.kill(Player.transform.position);
			}
			
			return;
		}

		// Treasure opens only on a grounded, controllable punch. isOpened keeps the reward from
		// being granted again.
		if(isPunching && hitObj.CompareTag("Treasure") && CM.canControl && CM.IsGrounded()) {
			TreasureController TC=hitObj.GetComponent<TreasureController>();

			if(TC==null)
				return;

			if(TC.isOpened())
				return;

			TC.tryOpening();
			TC.getReward(Player.transform.position);
			
			return;
		}
    }

    private void setLoadingScene(string name, int num)
    {
        GameObject.Find("_LOADING").GetComponent<LoadingData>().levelName = name;
        GameObject.Find("_LOADING").GetComponent<LoadingData>().levelNum = num;
        GameObject.Find("_LOADING").GetComponent<LoadingData>().showAd = true;
        DontDestroyOnLoad(GameObject.Find("_LOADING"));

        Application.LoadLevel("Loading");
    }

	public void collectTimePlate(GameObject hitObj) {
		// decrease timer
		TimePlateBehaviour TPB=hitObj.GetComponent<TimePlateBehaviour>();
		
		// alreadyBroken makes the time reduction happen once, even across repeated trigger calls.
		if(TPB.alreadyBroken)
			return;

		// Reduces the VinylMode timer by the plate's tm value.
		VM.decreaseTime(TPB.tm);
		TPB.alreadyBroken=true;
		
		hitObj.SetActive(false);
	}

	public void doBreakCrate(float force, bool addStuff) {
		// Every doBreak method checks enabled first and disables the collider at the end. That
		// keeps further OnTriggerStay calls before destruction from spawning a second broken
		// crate.
		if(!breakColl.enabled)
			return;

		Vector3 pos=breakColl.transform.position;
		Quaternion rot=breakColl.transform.rotation;

		// The raycast and the pooled note crate both use the crate's position. The break force
		// pushes outward from a point 1 unit below the player.
		COS.crateRaycast(pos);

		COS.queueNoteCrateFromPool(pos,rot,addStuff,transform.position-new Vector3(0,1,0),20,force);

		CPC.DestroyObject(breakColl.gameObject,0);

		breakColl.enabled=false;
	}

	public void doBreakCPCrate(float force) {
		if(!breakColl.enabled)
			return;

		COS.queueCPCrateFromPool(breakColl.transform.position,breakColl.transform.rotation,transform.position-new Vector3(0,1,0),20,force);

		CPC.DestroyObject(breakColl.gameObject,2);

		breakColl.enabled=false;
	}

    // up crates act different, they add notes if addStuff=true
    public void doBreakUpCrate(float force, bool addStuff) {
		if(!breakColl.enabled)
			return;

		// Up crates are instantiated from the brokenUpCrate prefab, not taken from a pool.
		GameObject o=(GameObject)Instantiate(brokenUpCrate,breakColl.transform.position,breakColl.transform.rotation);

		BrokenCrateController BCC=o.GetComponent<BrokenCrateController>();

		BCC.addBreakForce(transform.position-new Vector3(0,1,0),20,force);
		// Notes are added only when requested and never in gameMode 2.
		if(addStuff && gameMode!=2)
			BCC.addNotes();

		CPC.DestroyObject(breakColl.gameObject,3);

		breakColl.enabled=false;
	}

	public void doBreakCrateLarger(float force, bool addStuff) {
		if(!breakColl.enabled)
			return;

		Vector3 pos=breakColl.transform.position;
		Quaternion rot=breakColl.transform.rotation;

		COS.queueNoteCrateLargerFromPool(pos,rot,addStuff,transform.position-new Vector3(0,1,0),20,force);

		CPC.DestroyObject(breakColl.gameObject,4);

		breakColl.enabled=false;
	}

	/// <summary>
	/// Takes its own collider instead of breakColl, so dead crates can break without changing
	/// breakColl.
	/// </summary>
	public void doBreakDeadCrate(float force, Collider breakCollider, bool useLight=true) {
		if(breakCollider==null || !breakCollider.enabled)
			return;

		Vector3 pos=breakCollider.transform.position;
		Quaternion rot=breakCollider.transform.rotation;

		COS.crateRaycast(pos);

		COS.queueDeadCrateFromPool(pos,rot,transform.position-new Vector3(0,1,0),20,force);

		CPC.DestroyObject(breakCollider.gameObject,5);

		breakCollider.enabled=false;
	}

	public void doBreakPUCrate(float force, Collider breakCollider) {
		if(breakCollider==null || !breakCollider.enabled) return;

		Vector3 pos=breakCollider.transform.position;
		Quaternion rot=breakCollider.transform.rotation;

		COS.crateRaycast(pos);

		// Pedal-up crates use a smaller radius than the others, 15 instead of 20.
		COS.queuePedalUpFromPool(pos,rot,transform.position-new Vector3(0,1,0),15,force);

		CPC.DestroyObject(breakCollider.gameObject,6);

		breakCollider.enabled=false;
	}

	/// <summary>
	/// Breaks or kills every collider in cH by its tag. Shaman and flower matches are found by the
	/// root's tag; colliders with no listed tag are left alone.
	/// </summary>
	public void destroyOtherCrates(Collider[] cH) {
		for(int i=0;i<cH.Length;i++) {
			if(cH[i].gameObject.CompareTag("DeadCrate")) {
				doBreakDeadCrate(3000,cH[i],false);
				// Only the dead-crate branch calls hitDeadCrate; the other crate branches add no
				// particle.
				hitDeadCrate(cH[i]);
			} else if(cH[i].gameObject.CompareTag("Crates")) {
				// The plain and up-crate branches go through breakColl, so each first points it at
				// the current collider.
				setBreakColl(cH[i]);
				doBreakCrate(2750,true);
			} else if(cH[i].gameObject.CompareTag("UpCrate")) {
				setBreakColl(cH[i]);
				doBreakUpCrate(20,false);
			} else if(cH[i].gameObject.CompareTag("EnemyOgre")) {
				cH[i].gameObject.GetComponent<OgreEnemyBehaviour>().kill(cH[i].transform.position);
			} else if(cH[i].gameObject.CompareTag("EnemyMage")) {
				cH[i].gameObject.GetComponent<MageEnemyBehaviour>().kill(cH[i].transform.position);
			} else if(cH[i].gameObject.CompareTag("EnemyPirate")) {
				cH[i].gameObject.GetComponent<PirateBehaviour>().kill(cH[i].transform.position);
			} else if(cH[i].transform.root.gameObject.CompareTag("EnemyShaman")) {
				cH[i].transform.root.gameObject.GetComponent<ShamanEnemy>().kill(cH[i].transform.position);
			} else if(cH[i].transform.root.gameObject.CompareTag("EnemyFlower")) {
				cH[i].transform.root.gameObject.GetComponent<FlowerEnemyBehaviour>().kill(cH[i].transform.position);
			} else if(cH[i].gameObject.CompareTag("PedalUpCrate")) {
				doBreakPUCrate(2750,cH[i]);
				CM.increasePedalups();
			}
		}
	}

    /// <summary>
    /// Sets the collider that the effect methods and the argument-less doBreak methods act on.
    /// </summary>
    public void setBreakColl(Collider coll) {
        breakColl=coll;
    }

}
