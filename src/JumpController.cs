/*
 * Reacts to triggers this object stays in, routing each by tag. Time plates take time off through
 * VinylMode, crates landed on from above break through PunchingHit and bounce the player through
 * CharacterMotor, and dead crates kill the player. A moving platform is remembered until its
 * trigger is exited. Start caches these helpers, but assigns VinylMode only when the saved
 * gameMode is 2 outside LevelSelect, which is the only case in which the TimePlate branch has a VM
 * to call.
 */
using UnityEngine;

public class JumpController : MonoBehaviour {
    private CharacterMotor CM;
    private CheckpointController CPC;
    private GameObject Player;
	PunchingHit PH;

	private GameObject isOnFixedPlatform = null;

	private VinylMode VM;
	
	void Start () {
		this.CM = GameObject.FindGameObjectWithTag("Player").GetComponent<CharacterMotor>();
		this.CPC = GameObject.Find("CheckpointManager").GetComponent<CheckpointController>();
		this.PH = GameObject.Find("PunchingBounds").GetComponent<PunchingHit>();
		
		if(PlayerPrefs.GetInt("gameMode", 1)==2 && Application.loadedLevelName!="LevelSelect"){
			VM = GameObject.Find("VinylMode").GetComponent<VinylMode>();
		}
		
		this.Player = GameObject.FindGameObjectWithTag("Player");
	}

	public GameObject getIsOnFixedPlatform(){
		return isOnFixedPlatform;
	}
	
    void OnTriggerStay(Collider checkColl)
    {
        GameObject hitObj = checkColl.gameObject;
		if(hitObj.CompareTag("TriggerCheck"))
		{
			return;
		}
		
		if(hitObj.CompareTag("TimePlate")){
			TimePlateBehaviour TPB = hitObj.GetComponent<TimePlateBehaviour>();
			// OnTriggerStay fires on every physics step while overlapping, so the alreadyBroken
			// flag keeps a plate from taking time off more than once.
			if(TPB.alreadyBroken){
				return;
			}
			
			VM.decreaseTime(TPB.tm);
			TPB.alreadyBroken = true;
			hitObj.SetActive(false);			
			return;
		}
		
		if(!CM.getIsCrateJump())
        {
        	// Landing needs a velocity that is not rising plus grounding, and the outer check
        	// blocks a new crate reaction while a crate jump is active.
        	if(CM.getVelo().y <= 0.0f && CM.IsGrounded())
        	{
	            if(hitObj.CompareTag("Crates") || hitObj.CompareTag("CPCrate"))
	            {
	                CM.doCrateJump(0.0f);
	                PH.setBreakColl(checkColl);
	                if (hitObj.CompareTag("Crates"))
	                {
	                    PH.hitCrate();
	                    PH.doBreakCrate(2000.0f, true);
	                }else{
	                    CPC.setCheckpoint(hitObj, true);
	                    PH.hitCPCrate();
	                    PH.doBreakCPCrate(2000.0f);
	                }
	            }else if(hitObj.CompareTag("UpCrate")){
	            	CM.doCrateJump(0.5f);
	            	Player.transform.position += new Vector3(0.0f, 0.1f, 0.0f);
	            }else if(hitObj.CompareTag("CrateLarger")){
	            	CM.doCrateJump(0.0f);
	                PH.setBreakColl(checkColl);
	                PH.hitCrate();
	                PH.doBreakCrateLarger(1750.0f, true);
	            }else if(hitObj.CompareTag("PedalUpCrate")){
	            	CM.doCrateJump(0.0f);
	                PH.setBreakColl(checkColl);
	                PH.hitCrate();
	                PH.doBreakPUCrate(2500.0f, checkColl);
	                CM.increasePedalups();
	            }
	        }
        }
        
        // Dead crates act on any contact, grounded or not, unless a crate jump or magic mode is
        // active.
        if(!CM.getIsCrateJump() && !CM.playerIsInMagicMode() && hitObj.CompareTag("DeadCrate")){
        	PH.hitDeadCrate(checkColl);
    	    PH.doBreakDeadCrate(2750.0f, checkColl, true);
    	    CM.killPlayer();
        }
        if(hitObj.CompareTag("MovingPlatform")){
        	isOnFixedPlatform = hitObj.gameObject;
        }
    }

    void Update () {
    }
    
    void OnTriggerExit (Collider checkColl) {
	    // Leaving any MovingPlatform clears the reference, even if it is not the one stored.
	    if(checkColl.CompareTag("MovingPlatform")) {
        	isOnFixedPlatform = null;
        }
    }
}
