/*
 * Plays the player's death reaction once per death: each frame Update polls CharacterMotor for a
 * death action, reads the last object that hit the player, and picks a death variant from that
 * object's tag. Most variants finish with doDefaultDying, which starts the SK_Death animation and
 * sets the die time on the motor; some variants then override that time. The alreadyDone latch
 * blocks repeats until resetObjectState clears it for the next life.
 */
using UnityEngine;

public class PlayerDying : MonoBehaviour {
	
	private CharacterMotor CM;
	private GameObject DeathSkull;
	private GameObject player;

	private bool alreadyDone=false;

    private void Start() {
		CM=GameObject.FindWithTag("Player").GetComponent<CharacterMotor>();
		DeathSkull=GameObject.Find("DeathSkull");
		player=GameObject.FindWithTag("Player");
	}

	/// <summary>
	/// Linear search over the direct children of root only, returning the first whose name
	/// string.Compare reports equal; logs an error and returns null when none matches.
	/// </summary>
	private Transform getChildNum(Transform root, string nameX) {
  		for (int i=0; i<root.childCount; i++) {
    		if (string.Compare(root.GetChild(i).name,nameX)==0) {
      			return root.GetChild(i);
      		}
    	}
    	Debug.LogError("GetChildNum: Child '"+nameX+"' not found.");
  		return null;
	}

	public void resetObjectState() {
		alreadyDone=false;
	}

    private void Update() {
    	// alreadyDone keeps this branch to a single run per death, even though isDeathAction stays
    	// true across frames.
    	if(CM.isDeathAction() && !alreadyDone) {
    		alreadyDone=true;
    		GameObject lastHit=CM.getLastHit();

    		// A missing or deactivated hitter gets the plain death.
    		if(lastHit==null || !lastHit.activeSelf) {
    			doDefaultDying();
    		} else {
	    		switch(lastHit.tag) {
	    			case "EnemyOgre":
	                    lastHit.GetComponent<OgreEnemyBehaviour>().makeFunOfDeathPlayer();
	                    doDefaultDying();
	                    // Runs after doDefaultDying so this 4 replaces the 2.2 it set; the same
	                    // ordering applies to the water case's 2.
	                    CM.setTimeDie(4);
	    				break;
	                case "Water":
	                    if(DeathSkull!=null) {
	                        DeathSkull.particleSystem.Stop();
	                        DeathSkull.particleSystem.Play();
	                        // Places the skull at the player's x and z but at the water object's
	                        // height, so it appears on the surface.
	                        DeathSkull.transform.position=new Vector3(player.transform.position.x,lastHit.transform.position.y,player.transform.position.z);
	                    }
	                    doDefaultDying();
	                    CM.setTimeDie(2);
	                    break;
	                case "EnemySword":
	                    doDefaultDying();
	                    break;
	                case "HardRock":
	                    // A thrown rock's parent carries ThrowRockBehaviour, which leads back to
	                    // the ogre that threw it so that ogre is told it won.
	                    if(lastHit.transform.parent!=null && lastHit.transform.parent.gameObject!=null && lastHit.transform.parent.gameObject.GetComponent<ThrowRockBehaviour>()!=null) {
	                        lastHit.transform.parent.gameObject.GetComponent<ThrowRockBehaviour>().getOgreParent().GetComponent<Ogre2EnemyBehaviour>().hasKilledPlayer();
	                    }
	                    doDefaultDying();
	                    break;
	    			default:
	    				Debug.Log("No valid tag '"+lastHit.tag+"', using default");
	    				doDefaultDying();
	    				break;
	    		}
    		}
    	}

    	// quick fix for the "hit the ground and teleport back" - bug
    	if(alreadyDone && (animation["SK_Death"].normalizedTime<0.9f)) {
			CM.animation.CrossFade("SK_Death");
    	}

    }

    private void doDefaultDying() {
		// ClampForever holds the last frame of the death clip instead of looping or snapping back.
		CM.animation["SK_Death"].wrapMode=WrapMode.ClampForever;
		CM.animation.CrossFade("SK_Death");
		CM.setTimeDie(2.2f);
    }

}
