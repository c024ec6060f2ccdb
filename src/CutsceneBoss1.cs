/*
 * Runs the first boss's intro cutscene from the camera object. On the first frame it takes control
 * from the player, then after a one second pause it slides this transform toward moveToPos while
 * the boss plays "curse". On arrival it plays the voice once, waits, and tells CutsceneZombies to
 * kill its zombies. It then glides back to the starting pose at 1.5 times the speed. Once back, it
 * starts Boss1Behaviour and RailCamera, gives control back, clears LevelController.isInCutscene
 * and removes this component.
 */
using UnityEngine;

public class CutsceneBoss1 : MonoBehaviour 
{
	private float speedMove = 5.0f;
	private Transform boss;
	public Transform moveToPos;
	private bool isReady = false;
	private float waitingTime = 0.0f;
	private Vector3 origPos;
	private Quaternion origRot;
	private bool isMovingBack = false;
	private bool startMoving = false;
	private GameObject cutsceneZombies;
	private bool alreadySaid = false;
	private AudioSource boaStartVoice;
	private GameObject player;
	
	private Vector3 offsetBoss = new Vector3(0.0f, 0.5f, 0.0f);
	private bool firstTime = true;
	
	// Use this for initialization
	void Start () 
	{
		boaStartVoice = GameObject.Find("BoaVoices/1").audio;
		boss = GameObject.Find("Boss").transform;
		cutsceneZombies = GameObject.Find("CutsceneZombies");
		player = GameObject.FindWithTag("Player");
		// The starting pose is saved here so the return trip can end exactly where the camera
		// began.
		origPos = this.transform.position;
		origRot = this.transform.rotation;
		
		// Set in Start so other scripts see the cutscene flag from the first frame.
		LevelController.isInCutscene = true;
	}
	
	// Update is called once per frame
	void Update () 
	{		
		if(firstTime)
		{
			firstTime = false;
			// Done on the first Update rather than in Start, once the player object is known to be
			// found.
			player.GetComponent<CharacterMotor>().canControl = false;
		}
		
		// The first wait reuses waitingTime, which is never cleared before arrival. It enters the
		// arrival hold at about 1.0, so the 2.2 s test below gives a hold of roughly 1.2 s at
		// moveToPos.
		if(!startMoving)
		{
			waitingTime += Time.deltaTime;
			if(waitingTime < 1.0f)
			{
				return;
			}
		}
	
		startMoving = true;
		// isReady is set at the end of the return trip, so the handoff happens on the frame after
		// the camera snaps home.
		if(isReady)
		{
			boss.GetComponent<Boss1Behaviour>().startWork();
			this.GetComponent<RailCamera>().startWork();
			player.GetComponent<CharacterMotor>().canControl = true;
			LevelController.isInCutscene = false;
			
			// Only this component is removed; the camera and its RailCamera stay.
			Destroy(this);
			return;
		}
	
		if(isMovingBack)
		{			
			// The vector points from origPos to the camera, so subtracting it moves back toward
			// origPos at 5 × 1.5 = 7.5 units per second.
			Vector3 moveVect = (this.transform.position - origPos).normalized * speedMove * 1.5f * Time.deltaTime;
			this.transform.rotation = 
				Quaternion.Slerp(this.transform.rotation, origRot, Time.deltaTime * 4.0f);

			this.transform.position -= moveVect; 
			// Snaps when less than one step remains, so the camera cannot overshoot and jitter
			// around origPos.
			if(Vector3.Distance(this.transform.position, origPos) < moveVect.magnitude)
			{
				this.transform.rotation = origRot;
				this.transform.position = origPos;
				isReady = true;
			}	
			// This return skips the look-at below, so the rotation settles on origRot instead of
			// on the boss.
			return;
		}
		else
		{
			// The vector points away from the target, so subtracting it closes in at speedMove (5)
			// units per second.
			Vector3 moveVect = (this.transform.position - moveToPos.position).normalized * speedMove 
								* Time.deltaTime;
			
			if(Vector3.Distance(this.transform.position, moveToPos.position) > moveVect.magnitude)
			{
				this.transform.position -= moveVect; 
				boss.animation.Play("curse", PlayMode.StopAll);		
			}
			else
			{
				// The flag keeps the voice from restarting on each frame of the hold.
				if(!alreadySaid)
				{
					boaStartVoice.Play();
				}
				alreadySaid = true;
				
				this.transform.position = moveToPos.position;
				waitingTime += Time.deltaTime;
				
				boss.animation.Play("curse", PlayMode.StopAll);
				
				if(waitingTime > 2.2f)
				{
					// The timer resets so it can be reused, and isMovingBack switches to the
					// return branch on the next frame.
					cutsceneZombies.GetComponent<CutsceneZombies>().killTheZombies();
					waitingTime = 0.0f;
					isMovingBack = true;
				}
			}	
		}
			
		// The camera aims 0.5 units above the boss's pivot and turns toward it gradually each
		// frame instead of snapping.
		Vector3 targetPos = boss.position + offsetBoss;
		Quaternion targetRot = Quaternion.LookRotation(targetPos - this.transform.position);
		this.transform.rotation = 
		Quaternion.Slerp(this.transform.rotation, targetRot, Time.deltaTime * 1.0f);

	}
}
