/*
 * Drives a three-life boss fight as a numbered state machine that Update advances once per frame,
 * using one shared timer, totalTime, which most transitions reset. The boss throws a volley of
 * aimed projectiles, then a volley of slower special throws at a saved player position, and then
 * raises zombies. Some summons also open a timed vulnerable window with jump bridges and a rail
 * camera. The public hitBoss breaks into this cycle with a scripted sequence that lifts and flings
 * the player, or ends the fight on the last life. resetObjectState restores the counters and the
 * camera for a fresh attempt.
 */
using UnityEngine;

public class Boss1Behaviour : MonoBehaviour {
	/* Current state: 
	 * 1: Idle state
	 * 2: Start Projectile throw process
	 * 3+4: Doing throw
	 * 5+6+7: Doing throw multiple
	 * 9: Spawning zombies
	 * 11: Vulnerable state
	*/
	private GameObject player;
	/// <summary>
	/// Besides the states listed above, 8 waits before the raise, 10 opens the window, 12 to 14 run
	/// the hit sequence, 15 is death, and 16 and 17 return to battle after a hit or a timeout.
	/// </summary>
	private int currentState=1;
	/// <summary>
	/// Seconds since the last transition that reset it; several states compare it against their own
	/// delay.
	/// </summary>
	private float totalTime;
	/// <summary>
	/// amount counts throws in the current volley, and lives minus timesHit gives the remaining
	/// lives.
	/// </summary>
	private int amount, lives=3;
	public GameObject projectileThrow, zombie;
	private Vector3 saveVect;
	private GameObject jumpBridges1, jumpBridges2, jumpBridges3;
	/// <summary>
	/// With these values a normal volley is 4 throws, because amount is raised before each throw
	/// and the volley ends once amount reaches normalAmountThrows. A special volley is 3 throws,
	/// because it ends only when amount exceeds specialAmountThrows.
	/// </summary>
	private float constNormalThrows=1.0f, constSpecialThrows=3.5f, normalAmountThrows=4.0f, specialAmountThrows=2.0f, timeNormalThrow=0.5f;
	public GameObject hitBossParticle, hitTornadoParticle;
	private ZombieBehaviour[] zombieScr;
	private int timesHit;
	public GameObject explosionParticle;
	/// <summary>
	/// These are added to the throw constants before setDest. The first summon adds 0.3 to both,
	/// and the first hit adds another 0.5 to normal throws, so a normal throw then passes 1.0 + 0.3
	/// + 0.5 = 1.8.
	/// </summary>
	private float multiplierNormalThrows, multiplierSpecialThrows;
	/// <summary>
	/// loopTime counts summons and picks the wave; currentZombie is the next free slot in
	/// zombieScr.
	/// </summary>
	private int loopTime, currentZombie;
	private GameObject CAM;
	private Vector3 initCamPos;
	private Quaternion initCamRot;
	private bool smoothActionCamera;
	private GameObject smoothActionPoint;
	public GameObject throwPlayerPoint;
	private bool firstSet, noZombieKill;
	private bool goToFixed;
	private float timeRot;
	private int qualitySetting;
	private bool stopAttacking;
	public AudioSource[] voices;

	// Use this for initialization
	void Start () {
		player = GameObject.FindWithTag("Player");
		CAM = GameObject.FindWithTag("MainCamera");

		// The camera pose at start is the battle view that goToFixed and firstSet return the
		// camera to.
		initCamPos = CAM.transform.position;
		initCamRot = CAM.transform.rotation;
		animation["projectile"].normalizedSpeed=0.5f;
		animation["defend"].normalizedSpeed=0.5f;
		animation["curse"].normalizedSpeed=0.5f;
		jumpBridges1 = GameObject.Find("JumpBridges1");
		zombieScr = new ZombieBehaviour[10];
		jumpBridges1.SetActive(false);
		CAM.GetComponent<RailCamera>().enabled = false;
		qualitySetting = PlayerPrefs.GetInt("qualitySetting", 0);
	}
	public bool shouldWaitOnCutscene;
	
	/// <summary>
	/// While shouldWaitOnCutscene is set, Update only turns the boss toward the player; this clears
	/// it.
	/// </summary>
	public void startWork(){
		shouldWaitOnCutscene=false;
	}

	/// <summary>
	/// Puts the fight back into idle state 1. lives is left alone and timesHit is cleared, so all
	/// three lives return. noZombieKill is cleared before destroyZombies runs, so the zombies from
	/// state 16 are destroyed too. firstSet makes the next Update snap the camera to its start
	/// pose.
	/// </summary>
	public void resetObjectState(){
		stopAttacking=false;
		currentState = 1;
		totalTime = 0;
		amount = 0;
		noZombieKill = false;
		destroyZombies();
		jumpBridges1.SetActive(false);
		multiplierNormalThrows = 0;
		multiplierSpecialThrows = 0;
		normalAmountThrows = 4;
		timeNormalThrow = 0.5f;
		timeRot = 0;
		loopTime = 0;
		CAM.GetComponent<RailCamera>().enabled = false;
		firstSet = true;
		animation.Play("idle");
		timesHit = 0;
	}

	/// <summary>
	/// Voice numbers are 1-based: index 1 plays voices[0].
	/// </summary>
	private void playVoice(int index){
		voices[index-1].Play();
	}

	public void stopAttackingPlayer(){
		stopAttacking = true;
	}

	public int getLives(){
		return lives-timesHit;
	}

	/// <summary>
	/// State 11 is the timed window after a summon that raises the bridges; hitBoss does not check
	/// it itself.
	/// </summary>
	public bool isVulnerable(){
		return currentState == 11;
	}

	// Update is called once per frame
	void Update () {
		// Turns the boss only around the vertical axis by aiming at the player's position at the
		// boss's own height. This runs before the early returns, so the boss keeps facing the
		// player during a cutscene or after stopAttacking.
		transform.LookAt(new Vector3(player.transform.position.x, transform.position.y, player.transform.position.z));
		if(shouldWaitOnCutscene) return;
		if(stopAttacking){ animation.Play("jump"); return; }

		// Returns the camera to the battle view. Position moves at 2 units per second until it is
		// within 0.4, and rotation slerps with a factor that grows by 1.2 per second and reaches 1
		// after about 0.83 seconds. Both must finish before goToFixed clears.
		if(goToFixed){
			bool done = true;

			if(Vector3.Distance(CAM.transform.position, initCamPos) > 0.4f){
				CAM.transform.position -= (CAM.transform.position-initCamPos).normalized*Time.deltaTime*2.0f;
				done = false;
			} else {
				CAM.transform.position = initCamPos;
			}
			timeRot += Time.deltaTime*1.2f;
			if(timeRot < 1.0f){
				CAM.transform.rotation = Quaternion.Slerp(CAM.transform.rotation, initCamRot, timeRot);
				done = false;
			} else {
				CAM.transform.rotation = initCamRot;
			}
			
			
			if(done){
				goToFixed = false;
				timeRot = 0.0f;
			}
		}

		if (firstSet) {
			firstSet = false;
			CAM.transform.position = initCamPos;
			CAM.transform.rotation = initCamRot;
		}

		// The blocks below run in order within one frame, so a state set by one block can be
		// handled by a later block in the same frame, as with 4 to 5 and 9 to 10 to 11.
		totalTime += Time.deltaTime;
		if(totalTime > 1.0f && currentState == 1){
			currentState = 2;
		}
		if(currentState == 17 && totalTime > 0.8f){
			//back to battle
			currentState = 2;
		}
		// State 16 is reached after the second hit. It shortens the throw delay to 0.13s, adds 10
		// normal throws and spawns three zombies. Setting noZombieKill keeps destroyZombies from
		// removing these and any later ones until the next reset.
		if(currentState == 16 && totalTime > 0.8f){
			//back to battle MORE ZOMBIES!
			multiplierNormalThrows = 0;
			normalAmountThrows += 10;
			timeNormalThrow = 0.13f;
			GameObject zomb = (GameObject)Instantiate(zombie, transform.position, Quaternion.identity);
			zomb.GetComponent<ZombieBehaviour>().doJob(2);
			zombieScr[currentZombie++] = zomb.GetComponent<ZombieBehaviour>();
			zomb = (GameObject)Instantiate(zombie, transform.position, Quaternion.identity);
			zomb.GetComponent<ZombieBehaviour>().doJob(1);
			zombieScr[currentZombie++] = zomb.GetComponent<ZombieBehaviour>();
			zomb = (GameObject)Instantiate(zombie, transform.position, Quaternion.identity);
			zomb.GetComponent<ZombieBehaviour>().doJob(3);
			zombieScr[currentZombie++] = zomb.GetComponent<ZombieBehaviour>();
			noZombieKill = true;
			currentState = 2;
			// The second roll is independent, so voice 5 plays with chance 0.2 and voice 12 with
			// 0.8 × 0.2 = 0.16. The other voice picks follow the same pattern.
			if(Random.value< 0.2f)
				playVoice(5);
			else if(Random.value< 0.2f)
				playVoice(12);
			// Returns so that no other state runs this frame.
			return;
		}

		// Waits timeNormalThrow, 0.5 or 0.13 seconds, then starts the slow wind-up. totalTime is
		// not reset in state 4, so this wait also counts the time the previous throw animation
		// took.
		if(currentState == 2 && totalTime > timeNormalThrow){
			amount++;
			animation["projectile"].normalizedSpeed=0.5f;
			animation.CrossFade("projectile");
			totalTime = 0;
			currentState = 3;
		}
		// After a second wait the animation speeds up to 1.5, and the projectile is aimed at where
		// the player is now, flattened to height 0.3.
		if(currentState == 3 && totalTime > timeNormalThrow){
			animation["projectile"].normalizedSpeed = 1.5f;
			currentState = 4;
			totalTime = 0;
			Vector3 pos = player.transform.position;
			pos.y = 0.3f;
			GameObject projectile = (GameObject)Instantiate(projectileThrow, transform.position + new Vector3(0, 0.3f, 0), Quaternion.identity);
			projectile.GetComponent<ProjectileBossBehaviour>().setDest(pos, constNormalThrows+multiplierNormalThrows);
			// The light is turned on only at quality 0 or below.
			if(qualitySetting <= 0 && timeNormalThrow > 0.11f)
				projectile.light.enabled = true;
		}
		if(currentState == 4 && !animation.IsPlaying("projectile")){
			animation.CrossFade("idle");
			if(amount < normalAmountThrows){
				currentState = 2;
			} else {
				if(Random.value < 0.2f)
					playVoice(6);
				else if(Random.value<0.2f)
					playVoice(2);
				currentState = 5;
				amount = 0;
			}
		}

		if(currentState == 5){
			animation["projectile"].normalizedSpeed=0.2f;
			animation.CrossFade("projectile");
			currentState = 6;
			totalTime = 0;
		}
		if(currentState == 6 && totalTime > 1){
			animation["projectile"].normalizedSpeed=2;
			// The special throw aims at the position saved when the one-second wind-up ends, not
			// at where the player stands at release.
			saveVect = player.transform.position;
			currentState = 7;
		}
		if(currentState == 7 && !animation.IsPlaying("projectile")){
			amount ++;
			Vector3 pos = saveVect;
			pos.y = 0.3f;
			GameObject projectile = (GameObject)Instantiate(projectileThrow, transform.position + new Vector3(0, 0.3f, 0), Quaternion.identity);
			projectile.GetComponent<ProjectileBossBehaviour>().setDest(pos, constSpecialThrows+multiplierSpecialThrows);
			currentState = 5;
			if(amount > specialAmountThrows){
				currentState = 8;
				amount = 0;
				totalTime = 0;
				animation.Play("idle");
			}
		}
		if(currentState == 8 && totalTime > 1){
			if(Random.value<0.2f)
				playVoice(3);
			else if(Random.value<0.2f)
				playVoice(4);
			animation["raise"].normalizedSpeed = 1.0f;
			animation.CrossFade("raise");
			currentState = 9;
			totalTime = 0;
		}
		// Each summon first clears earlier zombies, then picks its wave from loopTime. A timeout
		// in state 11 lowers loopTime, so the same wave repeats until the boss is hit. The waves
		// are: one zombie, then two with a window; after the first hit, three, then three with a
		// window; after the second hit, three with a window.
		if(currentState == 9 && !animation.IsPlaying("raise")){
			destroyZombies();
			loopTime++;
			switch(loopTime){
			case 0:
			case 1:
				GameObject zomb = (GameObject)Instantiate(zombie, transform.position, Quaternion.identity);
				zomb.GetComponent<ZombieBehaviour>().doJob(2);
				// zombieScr holds 10 entries. currentZombie is reset in destroyZombies, also once
				// noZombieKill is set, so each summon starts again from slot 0.
				zombieScr[currentZombie++] = zomb.GetComponent<ZombieBehaviour>();
				multiplierNormalThrows+=0.3f;
				multiplierSpecialThrows+=0.3f;
				currentState = 2;
				break;
			case 2:
				zomb = (GameObject)Instantiate(zombie, transform.position, Quaternion.identity);
				zomb.GetComponent<ZombieBehaviour>().doJob(1);
				zombieScr[currentZombie++] = zomb.GetComponent<ZombieBehaviour>();
				zomb = (GameObject)Instantiate(zombie, transform.position, Quaternion.identity);
				zomb.GetComponent<ZombieBehaviour>().doJob(3);
				zombieScr[currentZombie++] = zomb.GetComponent<ZombieBehaviour>();
				animation.CrossFade("defend");
				currentState = 10;
				// The rail camera takes over for the window; state 11 or 12 turns it off again.
				CAM.GetComponent<RailCamera>().enabled = true;
				break;
			case 3:
				zomb = (GameObject)Instantiate(zombie, transform.position, Quaternion.identity);
				zomb.GetComponent<ZombieBehaviour>().doJob(2);
				zombieScr[currentZombie++] = zomb.GetComponent<ZombieBehaviour>();
				zomb = (GameObject)Instantiate(zombie, transform.position, Quaternion.identity);
				zomb.GetComponent<ZombieBehaviour>().doJob(1);
				zombieScr[currentZombie++] = zomb.GetComponent<ZombieBehaviour>();
				zomb = (GameObject)Instantiate(zombie, transform.position, Quaternion.identity);
				zomb.GetComponent<ZombieBehaviour>().doJob(3);
				zombieScr[currentZombie++] = zomb.GetComponent<ZombieBehaviour>();
				currentState = 2;
				break;
			case 4:
				zomb = (GameObject)Instantiate(zombie, transform.position, Quaternion.identity);
				zomb.GetComponent<ZombieBehaviour>().doJob(2);
				zombieScr[currentZombie++] = zomb.GetComponent<ZombieBehaviour>();
				zomb = (GameObject)Instantiate(zombie, transform.position, Quaternion.identity);
				zomb.GetComponent<ZombieBehaviour>().doJob(1);
				zombieScr[currentZombie++] = zomb.GetComponent<ZombieBehaviour>();
				zomb = (GameObject)Instantiate(zombie, transform.position, Quaternion.identity);
				zomb.GetComponent<ZombieBehaviour>().doJob(3);
				zombieScr[currentZombie++] = zomb.GetComponent<ZombieBehaviour>();
				animation.CrossFade("defend");
				CAM.GetComponent<RailCamera>().enabled = true;
				currentState = 10;
				break;
			case 5:
				zomb = (GameObject)Instantiate(zombie, transform.position, Quaternion.identity);
				zomb.GetComponent<ZombieBehaviour>().doJob(2);
				zombieScr[currentZombie++] = zomb.GetComponent<ZombieBehaviour>();
				zomb = (GameObject)Instantiate(zombie, transform.position, Quaternion.identity);
				zomb.GetComponent<ZombieBehaviour>().doJob(1);
				zombieScr[currentZombie++] = zomb.GetComponent<ZombieBehaviour>();
				zomb = (GameObject)Instantiate(zombie, transform.position, Quaternion.identity);
				zomb.GetComponent<ZombieBehaviour>().doJob(3);
				zombieScr[currentZombie++] = zomb.GetComponent<ZombieBehaviour>();
				animation.CrossFade("defend");
				CAM.GetComponent<RailCamera>().enabled = true;
				currentState = 10;
				break;
			}
		}
		// The bridges are raised and the 11-second window is timed from here.
		if(currentState == 10){
			jumpBridges1.SetActive(true);
			currentState = 11;
			totalTime = 0;
		}
		// If the window passes without a hit, the bridges, camera and zombies are reset and
		// loopTime is lowered so the next summon repeats this wave. State 17 resumes throwing
		// after 0.8 seconds.
		if(currentState == 11 && totalTime > 11){
			jumpBridges1.SetActive(false);
			loopTime--;
			CAM.GetComponent<RailCamera>().enabled = false;
			goToFixed = true;
			destroyZombies();
			totalTime = 0;
			//back to battle
			currentState = 17;
		}
		// 0.2 seconds after hitBoss, the rail camera stops, the player's fall animation starts and
		// the zombies are cleared.
		if(currentState == 12 && totalTime>0.2f){
			CAM.GetComponent<RailCamera>().enabled = false;
			animation.CrossFade("curse");
			if(Random.value<0.2f)
				playVoice(7);
			else if(Random.value<0.2f)
				playVoice(10);
			else if(Random.value<0.2f)
				playVoice(11);
			player.animation.CrossFade("SK_FALLING2",0.3f, PlayMode.StopAll);
			jumpBridges1.SetActive(false);
			destroyZombies();
			currentState = 13;
			totalTime = 0;
		}
		// The player rises 0.8 units per second for 1.1 seconds before the explosion.
		if(currentState == 13){
			player.transform.position += new Vector3(0,0.8f,0)*Time.deltaTime;
			if(totalTime > 1.1f){
				hitTornadoParticle.particleSystem.Stop();
				explosionParticle.transform.position = player.transform.position;
				explosionParticle.particleSystem.Play();
				currentState = 14;
				animation.CrossFade("attack");
			}
		}
		if(currentState == 14){
			// Flings the player at 15 units per second toward throwPlayerPoint. Within 0.5 of it
			// the player regains control, and the fight resumes through state 17 after the first
			// hit or state 16 after the second.
			player.transform.position += (throwPlayerPoint.transform.position-player.transform.position).normalized*Time.deltaTime*15;
			if(Vector3.Distance(player.transform.position, throwPlayerPoint.transform.position) < 0.5f){
				player.GetComponent<CharacterMotor>().enabled = true;
				animation.CrossFade("idle");
				totalTime = 0;
				CAM.GetComponent<RailCamera>().enabled = false;
				smoothActionCamera = false;
				//go to battle
				if(timesHit==1){
					currentState = 17;
					multiplierNormalThrows+=0.5f;
					goToFixed = true;
				} else if(timesHit == 2){
					currentState = 16;
					goToFixed = true;
				}
			}
		}
		// 0.2 seconds after death the script stops updating and the boss becomes a trigger tagged
		// Crystal.
		if(currentState == 15 && totalTime>0.2f){ 
			this.enabled = false;
			this.gameObject.tag = "Crystal";
			this.collider.isTrigger = true;
		}

		if(smoothActionCamera){
			doSmoothCameraFade();
		}
	}

	/// <summary>
	/// Counts a hit. With lives at 3, the third hit enters death state 15. The first two hits
	/// disable the player's CharacterMotor and start the hit sequence at state 12, with the camera
	/// moving to CameraActionPoint.
	/// </summary>
	public void hitBoss(){
		timesHit++;
		if(timesHit >= lives){
			animation.Play("die");
			currentState = 15;
			collider.isTrigger = false;
			totalTime = 0;
		} else {
			currentState = 12;
			animation.CrossFade("hit");
			totalTime = 0;
			player.GetComponent<CharacterMotor>().enabled = false;
			smoothActionCamera = true;
			smoothActionPoint = GameObject.Find("CameraActionPoint");
			hitBossParticle.transform.position = player.transform.position;
			hitBossParticle.particleSystem.Play();
			hitTornadoParticle.transform.position = player.transform.position;
			hitTornadoParticle.particleSystem.Play();
		}
	}

	/// <summary>
	/// Moves toward the action point at 4.5 units per second until within 0.3, and keeps aiming at
	/// the player plus RailCamera's offset. It runs every frame while smoothActionCamera is set,
	/// which state 14 clears.
	/// </summary>
	private void doSmoothCameraFade(){
		if(Vector3.Distance(CAM.transform.position, smoothActionPoint.transform.position) > 0.3f){
			CAM.transform.position += (smoothActionPoint.transform.position-CAM.transform.position).normalized*Time.deltaTime*4.5f;
		}
		CAM.transform.LookAt(player.transform.position + CAM.GetComponent<RailCamera>().offsetPlayer);
	}

	/// <summary>
	/// Slots whose zombie has already been destroyed test false and are skipped. While noZombieKill
	/// is set the zombies are left alive and only the slots are freed.
	/// </summary>
	private void destroyZombies(){
		if(noZombieKill){ currentZombie = 0; return; }
		for(int i=0; i<currentZombie; i++){
			if(zombieScr[i]){
				zombieScr[i].destroyYourself();
			}
		}
		currentZombie = 0;
	}
}
