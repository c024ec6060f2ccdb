using UnityEngine;

/// <summary>
/// The player's motor (on "Player", with its CharacterController). PlatformInputController fills the
/// input fields; this moves the player relative to the camera, keeps lives, death and respawn,
/// pedal-ups, magic mode, the dynamite special and the level end.
/// </summary>
public class CharacterMotor : MonoBehaviour {

	public bool canControl = true;
	// Move input (-1..1 per axis); while aiming the dynamite it is the target point on the screen.
	public Vector2 touchRaw = Vector2.zero;
	public bool inputJump, inputPunch, inputSpecial, inputThrow, inputDialog;
	public int amountPedalups = 0;

	public float maxSpeed = 4f;
	public float gravity = 20f;
	public float jumpSpeed = 7f;
	public float crateJumpSpeed = 6f;
	public float punchTime = 0.4f;
	public float magicModeTime = 10f;
	public float rotateSpeed = 10f;

	// LevelSelect's place in the build's scene list, for the way back at the level end.
	private const int levelSelectIndex = 7;
	// Enemies and what they throw: touching them kills, except in magic mode or on EASY (play
	// mode 2), where PunchingHit kills the last hit instead.
	private static string[] enemyTags = new string[]{"EnemyOgre", "EnemyPirate", "EnemyMage", "EnemyFlower",
		"EnemyShaman", "EnemyBat", "EnemyZombie", "EnemySword", "HardRock"};

	private CharacterController controller;
	private JumpController JC;
	private Vector3 velocity = Vector3.zero;
	private bool grounded, crateJump, lastJump, lastPunch;
	private float punchTimer, alertTime;
	private int playModeDiff, playerLifes;
	private bool isDead, completelyDied, levelFinished, gameOver, disallowMovement, enableFallingOff = true;
	private float timeDie = 2.2f, deathTime;
	private GameObject lastHit;
	private bool deadCrateTouch;
	private Collider deadCrate;
	private bool magicMode;
	private float magicTime;
	private bool performingSpecial, canSpecialExplode, specialExploded = true, showBasicControls = true;
	private GameObject lastPlatform;
	private Vector3 lastPlatformPos;

	void Awake () {
		controller = GetComponent<CharacterController>();
		// 0 normal, 1 hard (two lives), 2 easy, as LevelInfoBehaviour names the completions.
		playModeDiff = PlayerPrefs.GetInt("playMode", 0);
		setPlayerLifesMax();
	}

	void Start () {
		GameObject jc = GameObject.Find("JumpCollider");
		if(jc) JC = jc.GetComponent<JumpController>();
		// A level started from New game finds no save file: a fresh one is made, so its results are recorded.
		if(!SavedGameData.hasSaveFile()) SavedGameData.loadSavedGame();
	}

	void Update () {
		float dt = Time.deltaTime;
		if(isDead) updateDeath(dt);
		if(magicMode){
			magicTime -= dt;
			if(magicTime <= 0) setMagicMode(false, false, 1f);
		}
		if(alertTime > 0) alertTime -= dt;
		if(punchTimer > 0) punchTimer -= dt;
		// A thrown dynamite explodes on a new hold of jump and attack, not on the one still held.
		if(!specialExploded && !(inputJump && inputPunch)) canSpecialExplode = true;

		Vector3 move = Vector3.zero;
		if(canControl && !disallowMovement && !performingSpecial){
			move = inputDirection();
			if(inputPunch && !lastPunch){
				punchTimer = punchTime;
				alertTime = 2f;
			}
			if(inputJump && !lastJump && grounded) velocity.y = jumpSpeed;
		}
		lastJump = inputJump;
		lastPunch = inputPunch;
		velocity.x = move.x * maxSpeed;
		velocity.z = move.z * maxSpeed;

		// A moving platform under the feet (JumpController) carries the player along.
		GameObject plat = JC ? JC.getIsOnFixedPlatform() : null;
		Vector3 platMove = (plat && plat == lastPlatform) ? plat.transform.position - lastPlatformPos : Vector3.zero;
		lastPlatform = plat;
		if(plat) lastPlatformPos = plat.transform.position;

		// Paused, or carried by a bridge.
		if(!controller.enabled) return;
		velocity.y -= gravity * dt;
		Vector3 start = transform.position;
		CollisionFlags flags = controller.Move(velocity * dt + platMove);
		bool nowGrounded = (flags & CollisionFlags.Below) != 0;
		if(!enableFallingOff && grounded && !nowGrounded && velocity.y <= 0){
			// The step went over an edge: it is taken back.
			transform.position = start;
			nowGrounded = true;
		}
		grounded = nowGrounded;
		if(grounded && velocity.y < 0){
			velocity.y = 0;
			crateJump = false;
		}
		if((flags & CollisionFlags.Above) != 0 && velocity.y > 0) velocity.y = 0;

		if(move != Vector3.zero) transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(move), dt * rotateSpeed);
		if(!isDead) animation.CrossFade(move != Vector3.zero && grounded ? "SK_Run" : "SK_Idle");
		checkTouching();
	}

	// Stick x goes to the camera's right, stick y away from the camera, on the ground plane.
	Vector3 inputDirection(){
		Vector2 v = touchRaw;
		if(v.magnitude > 1) v = v.normalized;
		if(v == Vector2.zero) return Vector3.zero;
		Vector3 fwd = Camera.main ? Camera.main.transform.forward : Vector3.forward;
		fwd.y = 0;
		fwd.Normalize();
		return Vector3.Cross(Vector3.up, fwd) * v.x + fwd * v.y;
	}

	// Solid colliders send no trigger messages, so what the controller touches is looked up along
	// its height.
	void checkTouching(){
		Vector3 centre = transform.position + controller.center;
		float r = controller.radius + 0.05f;
		float half = controller.height / 2f - controller.radius;
		for(int i = -1; i <= 1; i++){
			Collider[] touched = Physics.OverlapSphere(centre + Vector3.up * half * i, r);
			for(int a = 0; a < touched.Length; a++){
				if(touched[a].transform.root != transform) checkContact(touched[a]);
			}
		}
	}

	void OnTriggerEnter(Collider coll){
		checkContact(coll);
	}

	// Also catches colliders retagged while touching (a boss turning into the end crystal).
	void OnTriggerStay(Collider coll){
		checkContact(coll);
	}

	void checkContact(Collider coll){
		if(isDead || levelFinished || !coll.enabled) return;
		GameObject obj = coll.gameObject;
		if(obj.CompareTag("Crystal")){
			finishLevel();
			return;
		}
		if(obj.CompareTag("DeadCrate")){
			// PunchingHit kills and breaks it.
			if(!magicMode && !crateJump){
				deadCrateTouch = true;
				deadCrate = coll;
			}
			return;
		}
		if(obj.CompareTag("Water") || obj.CompareTag("DeadlyParticle")){
			setLastHit(coll);
			killPlayer();
			return;
		}
		for(int i = 0; i < enemyTags.Length; i++){
			if(obj.CompareTag(enemyTags[i])){
				setLastHit(coll);
				if(!magicMode && playModeDiff != 2) killPlayer();
				return;
			}
		}
	}

	// The end crystal: completion, notes and (vinyl mode) the time are saved, then back to
	// LevelSelect, or the vinyl prompt asks whether to retry.
	void finishLevel(){
		levelFinished = true;
		disallowMovement = true;
		velocity = Vector3.zero;
		int lvl = SavedGameData.findIndexOfLevelName(Application.loadedLevelName);
		GameObject vinyl = GameObject.Find("VinylMode");
		VinylMode VM = vinyl ? vinyl.GetComponent<VinylMode>() : null;
		if(lvl >= 0){
			SavedGameData.setLevelCompleted(lvl, playModeDiff);
			SavedGameData.addCollectedNotes(GetComponent<CollectingStuff>().getNotes());
			if(VM) SavedGameData.setVinylTime(lvl, VM.getTotalTime());
			SavedGameData.saveLevelData();
		}
		if(VM){
			VM.showQuestion("Your   time :   " + LevelInfoBehaviour.convertToTime(VM.getTotalTime()));
		}else{
			GameObject.FindWithTag("MainCamera").GetComponent<GUICamera>().setLoadingScene("LevelSelect", levelSelectIndex);
		}
	}

	void updateDeath(float dt){
		if(completelyDied || gameOver) return;
		deathTime += dt;
		if(deathTime < timeDie) return;
		if(playerLifes > 0){
			// CheckpointController respawns the player and calls playerIsRespawned.
			completelyDied = true;
		}else{
			// No lives left: the level is loaded again, in the same game mode.
			gameOver = true;
			GameObject.FindWithTag("MainCamera").GetComponent<GUICamera>().setLoadingScene(Application.loadedLevelName, Application.loadedLevel, "", false, PlayerPrefs.GetInt("useOwnLevel",0) == 1);
			GameObject.Find("_LOADING").GetComponent<LoadingData>().gameMode = PlayerPrefs.GetInt("gameMode", 1);
		}
	}

	public void killPlayer(){
		if(isDead || levelFinished) return;
		isDead = true;
		deathTime = 0;
		timeDie = 2.2f;
		disallowMovement = true;
		punchTimer = 0;
		velocity.x = 0;
		velocity.z = 0;
		playerLifes--;
	}

	public void hitPlayer(GameObject by){
		lastHit = by;
		killPlayer();
	}

	public void playerIsRespawned(){
		isDead = false;
		completelyDied = false;
		velocity = Vector3.zero;
		// Put back above the checkpoint: free to fall to the ground before the edge guard holds.
		grounded = false;
		crateJump = false;
		deadCrateTouch = false;
		alertTime = 0;
		if(magicMode) setMagicMode(false, false, 1f);
		animation.CrossFade("SK_Idle");
	}

	public bool isPlayerDead(){ return isDead; }
	// The death animation runs for the whole death; PlayerDying picks it by the last hit.
	public bool isDeathAction(){ return isDead; }
	public bool doFadeOut(){ return isDead; }
	public bool getCompletelyDied(){ return completelyDied; }
	public void setTimeDie(float t){ timeDie = t; }
	public bool isLevelFinished(){ return levelFinished; }

	public void setPlayerLifesMax(){ playerLifes = playModeDiff == 1 ? 2 : 3; }
	public int getPlayerLifes(){ return playerLifes; }
	public int getPlayModeDiff(){ return playModeDiff; }

	public void setLastHit(Collider c){ lastHit = c ? c.gameObject : null; }
	public GameObject getLastHit(){ return lastHit; }

	public bool getDeadCrateTouch(){ return deadCrateTouch; }
	public Collider getDeadCrate(){ return deadCrate; }
	public void resetDeadCrateTouch(){
		deadCrateTouch = false;
		deadCrate = null;
	}

	public int getPedalUps(){ return amountPedalups; }
	public void setPedalUps(int n){ amountPedalups = n; }
	public void increasePedalups(){ amountPedalups++; }

	public Vector3 getVelo(){ return velocity; }
	public float getVelMag(){ return new Vector3(velocity.x, 0, velocity.z).magnitude; }
	public bool IsGrounded(){ return grounded; }
	public void resetVelocityOfPlayer(){ velocity = Vector3.zero; }
	public bool getIsPunching(){ return punchTimer > 0; }
	public bool getDisallowMovement(){ return disallowMovement; }
	public void setDisallowMovement(bool b){ disallowMovement = b; }
	public void setEnableFallingOff(bool b){ enableFallingOff = b; }

	// A landing on a crate bounces the player; extra makes it higher (up crates).
	public void doCrateJump(float extra){
		velocity.y = crateJumpSpeed * (1f + extra);
		crateJump = true;
		grounded = false;
	}
	public bool getIsCrateJump(){ return crateJump; }

	// A punch makes noise: enemies nearby stay alerted while they notice the player.
	public bool getAlerted(){ return alertTime > 0; }
	public void enemyNoticedPlayer(){ alertTime = 2f; }

	// Magic mode breaks dead crates and keeps enemies off; the magic song (object "MagicMode")
	// plays instead of the theme unless useOriginal, at the given pitch.
	public void setMagicMode(bool on, bool useOriginal, float pitch){
		magicMode = on;
		magicTime = magicModeTime;
		GameObject theme = GameObject.Find("AudioTheme");
		GameObject magic = GameObject.Find("MagicMode");
		bool magicSong = on && !useOriginal && magic;
		if(theme){
			theme.audio.pitch = on ? pitch : 1f;
			if(magicSong) theme.audio.Stop();
			else if(!theme.audio.isPlaying && theme.audio.enabled) theme.audio.Play();
		}
		if(magic){
			magic.audio.pitch = pitch;
			if(!magicSong) magic.audio.Stop();
			else if(magic.audio.enabled) magic.audio.Play();
		}
	}
	public void setMagicModeTime(float t){ magicTime = t; }
	public bool playerIsInMagicMode(){ return magicMode; }

	public bool getShowBasicControls(){ return showBasicControls; }
	public void setShowBasicControls(bool b){ showBasicControls = b; }
	public void setPerformingSpecial(bool b){ performingSpecial = b; }

	// Thrown (false) uses up a pedal-up; exploded (true) once the blast is over.
	public void setSpecialExploded(bool b){
		if(!b && specialExploded) amountPedalups--;
		if(!b) canSpecialExplode = false;
		specialExploded = b;
	}
	public void setCanSpecialExplode(bool b){ canSpecialExplode = b; }
	public bool explodeDynamite(){ return canSpecialExplode && inputJump && inputPunch; }
}
