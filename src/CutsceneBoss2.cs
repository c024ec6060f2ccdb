/*
 * Plays the second boss's intro as a frame-driven state machine, run from the camera. On the first
 * frame it places the boss at bossPos facing the player and locks player control. The camera then
 * creeps toward the boss. States 1 to 8 chain together: melee attack, smoke and tree smash, spell,
 * waiting for the voice, jump, rising off screen, then a drop back to the boss's original local
 * pose. When done, it starts Boss2Behaviour, releases control, clears the cutscene flag and
 * removes itself.
 */
using UnityEngine;

public class CutsceneBoss2 : MonoBehaviour 
{
	private GameObject player;
	private int currentState = 1;
	private Vector3 origPos;
	private Quaternion origRot;
	private float totalTime = 0.0f;
	private GameObject boss;
	public GameObject[] allTrees;
	public Transform bossPos;
	private AudioSource voiceStart;
	private bool firstTime = true;
	private Vector3 moveVect;
	private bool isReady;
	private Vector3 camMoveVect;
	private GameObject smokeExplosion;
	private float totalMoved = 0.0f;
	
	// Use this for initialization
	void Start () 
	{
		player = GameObject.FindWithTag("Player");
		voiceStart = GameObject.Find("Voice5").audio;
		boss = GameObject.Find("Boss");
		origPos = boss.transform.localPosition;
		origRot = boss.transform.localRotation;
		// The direction is computed once from the camera's starting position, so the approach
		// follows a straight fixed line.
		camMoveVect = (bossPos.position + new Vector3(0.0f, 2.5f, 0.0f) - 
						transform.position).normalized;
		
		LevelController.isInCutscene = true;
		
		smokeExplosion = GameObject.Find("SmokeExplosion");
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(firstTime)
		{
			firstTime = false;
			
			moveVect = (boss.transform.position - bossPos.position).normalized;
			boss.transform.position = bossPos.position;
			Vector3 lookPos = player.transform.position;
			// Using the parent's height as the look height makes the boss turn only around its
			// vertical axis.
			lookPos.y = boss.transform.parent.position.y;
			boss.transform.LookAt(lookPos);
			
			transform.LookAt(bossPos.position);
			
			player.GetComponent<CharacterMotor>().canControl = false;
		}
		
		if(isReady)
		{
			boss.GetComponent<Boss2Behaviour>().startWork();
			player.GetComponent<CharacterMotor>().canControl = true;
			LevelController.isInCutscene = false;
			
			Destroy(this);
			return;
		}
		
		// The camera moves at 8 units per second and stops once it is within 7 units of the point
		// 2.5 above bossPos.
		if(Vector3.Distance(transform.position, 
							bossPos.position + new Vector3(0.0f, 2.5f, 0.0f)) > 7.0f)
		{
			transform.position += camMoveVect * Time.deltaTime * 8;
		}
		
		totalTime += Time.deltaTime;
		if(totalTime > 1.5f && currentState == 1)
		{
			boss.animation.CrossFade("meleeattack01");
			currentState = 2;
			totalTime = 0.0f;
		}
		
		// The state checks run in order within one frame, so a state can advance more than once
		// per frame if its next condition already holds.
		if(currentState == 2 && boss.animation["meleeattack01"].normalizedTime > 0.5f)
		{
			smokeExplosion.particleSystem.Play();
			smashTrees();
			currentState = 3;
		}
		
		if(currentState == 3 && boss.animation["meleeattack01"].normalizedTime > 0.85f)
		{
			boss.animation.CrossFade("castspell");
			currentState = 4;
		}
		
		// This waits only until the voice source is not playing; nothing in this class starts it.
		if(currentState == 4 && !voiceStart.isPlaying)
		{
			boss.animation.CrossFade("jumpattack");
			// totalTime is reset here, so the 1.3 s rise limit in state 6 counts from the start of
			// the jump, including the time spent in state 5.
			currentState = 5;
			totalTime = 0.0f;
		}
		
		if(currentState == 5 && boss.animation["jumpattack"].normalizedTime > 0.4f)
		{
			currentState = 6;
		}
		
		if(currentState == 6)
		{
			// The boss rises at 20 units per second.
			boss.transform.position += new Vector3(0.0f, Time.deltaTime * 20, 0.0f);
			if(totalTime > 1.3f)
			{
				currentState = 7;
			}
		}
		
		if(currentState == 7)
		{
			// The original local pose is restored, and then the boss is lifted 4 units so that
			// state 8 can bring it down into place.
			boss.transform.localPosition = origPos;
			boss.transform.localRotation = origRot;
			boss.transform.position += new Vector3(0.0f, 4.0f, 0.0f);
			
			deleteAllTrees();
			GetComponent<SphereCamera>().shouldWaitOnCutscene = false;
			currentState = 8;
		}
		
		if(currentState == 8)
		{
			if(totalMoved < 4.0f)
			{
				// totalMoved tracks the descent: 4 units at 10 units per second take about 0.4 s.
				// The final snap to origPos removes any overshoot from the last step.
				totalMoved += Time.deltaTime * 10.0f;
				boss.transform.position -= new Vector3(0.0f, Time.deltaTime * 10, 0.0f);
			}
			else
			{
				boss.transform.localPosition = origPos;
				boss.animation.CrossFade("idle");
				Destroy(smokeExplosion);
				isReady = true;
			}
			
		}
		
	}
	
	/// <summary>
	/// Each tree must have a Rigidbody. It becomes non-kinematic and is pushed with force 220000
	/// from a point 2.5 below the boss, within radius 30.
	/// </summary>
	void smashTrees()
	{
		for(int i = 0; i < allTrees.Length; i++)
		{
			allTrees[i].rigidbody.isKinematic = false;
			allTrees[i].rigidbody.AddExplosionForce(220000, 
													boss.transform.position - 
														new Vector3(0.0f, 2.5f, 0.0f), 30);
		}
	}
	
	void deleteAllTrees()
	{
		for(int i = 0; i < allTrees.Length; i++)
		{
			// The trees are hidden rather than destroyed, once the boss is off screen.
			allTrees[i].SetActive(false);
		}
	}
}
