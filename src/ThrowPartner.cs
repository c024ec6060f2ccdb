/*
 * Runs an aim-and-throw special move. While the special is active, it casts a ray from the camera
 * through the touch point, moves the test marker to the hit point and turns the player to face it.
 * A throw input with a target shows the partner and sends it toward that point. Start finds the
 * player, camera and partner and spawns a hidden trajectory marker. disableThrow clears every flag
 * and gives control back.
 */
using UnityEngine;

public class ThrowPartner : MonoBehaviour {

	CharacterMotor CM;
    private bool isPerformingSpecial;

	GameObject partner;
    //we need this to turn off the special outside player
    private bool isInit = true;

	//new trajectory thingy
	public GameObject trajectoryPoint;
	GameObject trajectoryPointObj;
	Vector3 targetPos;
	public GameObject test;

	int LM;

	GameObject CAM;
	bool alreadyThrown = false;

	GameObject player;

	PlatformInputController PIC;
	float speedThrow;

	Vector3 moveVect;

	// Use this for initialization
	void Start () {

		CM = GameObject.FindWithTag("Player").GetComponent<CharacterMotor>();

		CAM = GameObject.FindWithTag("MainCamera");

		player = GameObject.FindWithTag("Player");

		partner = GameObject.Find("Partner");

		trajectoryPointObj = (GameObject)Instantiate(trajectoryPoint);
		trajectoryPointObj.SetActive(false);
		trajectoryPointObj.transform.localScale = new Vector3(1f, 1f, 1f);

        if (partner)
        {
            partner.SetActive(false);
        }

		// Layer mask for the raycast in drawTrajectory, so only colliders on the layers it
		// includes can be targeted.
		LM = -6029829;
	}

	void Update () {

        // This is sent before the checks below, so a special cancelled later this frame reaches
        // CharacterMotor only on the next frame.
        CM.setPerformingSpecial(isPerformingSpecial);

        if (isPerformingSpecial || CM.inputSpecial )
        {

            //initial call to setup the controller
            if (isInit)
            {
                // isInit limits this setup to the first frame of each activation, and disableThrow
                // sets it back to true.
                enableTrajectoryPoints();
				trajectoryPointObj.transform.position = player.transform.position;
            }

            isInit = false;

				isPerformingSpecial = true;

				// drawTrajectory parks test at Vector3.zero on a miss, so a zero position counts
				// as no target.
				if(CM.inputThrow && !alreadyThrown && test.transform.position != Vector3.zero){ //clicked and the target point is on something
					alreadyThrown = true;
					test.SetActive(false);
					partner.SetActive(true);
					CM.setSpecialExploded(false);
					partner.GetComponent<PartnerBehaviour>().setDest(test.transform.position, CAM.transform.position);
					CM.setShowBasicControls(true);
					disableTrajectoryPoints();
					// After a throw, disableThrow clears alreadyThrown, so the next activation can
					// aim and throw again.
					disableThrow();
                
				} else if(!alreadyThrown) {
					if(CM.inputThrow){ // clicked, but nothing targeted => cancel the click, so that we can throw again
						CM.inputThrow = false;
					}
					drawTrajectory();

					if(test.transform.position != Vector3.zero){ // when the middle cursor is on something
						player.transform.LookAt(new Vector3(test.transform.position.x, player.transform.position.y, test.transform.position.z));
					}

				}

            //offing the ULTIMATE
            if (!CM.inputSpecial)
            {
                // Releasing the special input ends the move, whether or not anything was thrown.
                disableThrow();
            }
            

        }

	}
	//resets when triple tap is pressed
	public void resetObjectState(){
		disableThrow();
	}

	void disableThrow(){
		isPerformingSpecial = false;
		isInit = true;
		CM.inputThrow = false;
		CM.inputSpecial = false;
		alreadyThrown = false;
		if(test)
		test.SetActive(false);
		alreadyThrown = false;
		CM.setShowBasicControls(true);
		player.GetComponent<CharacterMotor>().enabled = true;
		disableTrajectoryPoints();
	}
	
    
    	void disableTrajectoryPoints(){
		trajectoryPointObj.SetActive(false);
		CM.canControl = true;
	}
	
	
	void enableTrajectoryPoints(){
		trajectoryPointObj.SetActive(true);
		test.SetActive(true);
		// The partner starts at the camera, which is also the origin passed to setDest.
		partner.transform.position = CAM.transform.position;
		CM.canControl = false;
		CM.setShowBasicControls(false);
	}
	
	void drawTrajectory(){
		RaycastHit hit;
		Vector2 ScreenMidP = CM.touchRaw;
		Ray ray = CAM.camera.ScreenPointToRay(ScreenMidP);
		// Targets count only within 15 units of the camera.
		if (Physics.Raycast( ray, out hit , 15f, LM ) && Vector3.Distance(hit.point,CAM.transform.position) > 1){ //distance check so it doesnt see the player
				//handle colour change
				trajectoryPointObj.renderer.sharedMaterial.SetColor("_TintColor", Color.blue);
				test.transform.position = hit.point;
				
				test.transform.LookAt(hit.point + ray.direction * 10);
				trajectoryPointObj.transform.position = test.transform.position;
                
        } else {
			// Red shows a miss, and zeroing test blocks a throw in Update.
			trajectoryPointObj.renderer.sharedMaterial.SetColor("_TintColor", Color.red);
			test.transform.position = Vector3.zero;
			trajectoryPointObj.transform.position = hit.point;
			hit.point = Vector3.zero;
		}
	}


}
