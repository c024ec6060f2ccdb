/*
 * Keeps a checkpoint snapshot of the player's position, note and pedal-up counts and camera
 * position, plus enemy, brick and falling-rock state in two named levels, and restores it after
 * the player fully dies. DestroyObject deactivates removed objects and records each with a type
 * index. respawnPlayer revives the recorded objects by that index, while setCheckpoint destroys
 * them for good and empties the list. Update drives the cycle: one stopAttackingPlayer broadcast
 * per death, then, on complete death, cleanUpObjects, respawnPlayer and CM.playerIsRespawned in
 * that order.
 */
using UnityEngine;

/// <summary>
/// One record in the removal list: the deactivated object and the type index that respawnPlayer's
/// switch uses to choose how to revive it.
/// </summary>
public struct DestroyedData 
{
	public GameObject dataObj;
	public int indexType;
	
	public void fill(GameObject dObj, int indexT)
	{
		indexType = indexT;
		dataObj = dObj;
	}
}

/// <summary>
/// Snapshot of a chasing enemy's movement and enable state, taken in setCheckpoint and written back
/// in respawnPlayer; in Level8Android it holds the orc's state instead.
/// </summary>
public struct SkeletonEnemyData
{
	public bool isChasingX;
	public RouteNode currentNodeX;
	public Vector3 positionX;
	public float currSpeedMoveX;
	public bool isDoingAnimX;
	public bool scriptEnabledX;
	public bool colliderEnabled;
	public bool justStarted;
	
	public SkeletonEnemyData(bool isChasing, RouteNode currentNode, Vector3 position, float currSpeedMove, bool isDoingAnim, bool scriptEnabled, bool colliderEn, bool justStart)
	{
		isChasingX = isChasing;
		currentNodeX = currentNode;
		positionX = position;
		currSpeedMoveX = currSpeedMove;
		isDoingAnimX = isDoingAnim;
		scriptEnabledX = scriptEnabled;
		colliderEnabled = colliderEn;
		justStarted = justStart;
	}
}

public class CheckpointController : MonoBehaviour {
	private Vector3 startPosition;
	private GameObject MC, player;
	private CharacterMotor CM;
	private CollectingStuff CF;
	/// <summary>
	/// Fixed-size list of removed objects; only the first currDestroyed entries are live, and each
	/// DestroyObject call writes at index currDestroyed.
	/// </summary>
	private DestroyedData[] allDestroyedObjects;
	private int currDestroyed;
	/// <summary>
	/// Start overwrites this with countMDS, so the Inspector value only stays in the scene where
	/// Start returns early.
	/// </summary>
	public int maxDestroyedSize = 200;
	public GameObject noteCrate, noteObj, deadCrate, flowerEnemy, mageEnemy, upCrate, crateLarger, magicCrate, PUCrate, fakeShadowObj;
	
	private int amountNotes;
	public int amountPedalUps;
	private GameObject cam;
	private Vector3 cameraPosition;
	private string levelName;
	/// <summary>
	/// Notes added through addFixedNotes since the last checkpoint; respawnPlayer adds them on top
	/// of the saved count, and setCheckpoint resets them to zero.
	/// </summary>
	private int fixedNotes;
	private SkeletonEnemyData SED, SED2;
    private FallingRockData FRD;
	private GameObject extraNodeAttach;
	public CameraNodeInfo nodeExtra;
	/// <summary>
	/// Brick poses saved at the checkpoint; the matching hasBreakBricks flag says whether the
	/// arrays hold a snapshot that respawn should write back.
	/// </summary>
	private Vector3[] breakBricks1Pos;
	private Quaternion[] breakBricks1Rot;
	private bool hasBreakBricks1 = true;
	private Vector3[] breakBricks2Pos;
	private Quaternion[] breakBricks2Rot;	
	private bool hasBreakBricks2 = true;
	/// <summary>
	/// A non-zero value overrides cameraPosition on the next respawn and is then cleared.
	/// </summary>
	private Vector3 savedCameraPos = Vector3.zero;
	
	private SkeletonEnemyBehaviour skeletonEnemy1, skeletonEnemy2;
	private OrcEnemyBehaviour orcEnemy1;
	private ControllingStuff CS;
	/// <summary>
	/// Set on the first frame the player is dead, so stopAttackingPlayer is broadcast once per
	/// death; cleared after the respawn.
	/// </summary>
	public bool alreadyStopped = false;

	void Start() {
		levelName = Application.loadedLevelName;
		CM = GameObject.FindWithTag("Player").GetComponent<CharacterMotor>();
		CF = GameObject.FindWithTag("Player").GetComponent<CollectingStuff>();
		CS = GameObject.Find("Controller").GetComponent<ControllingStuff>();
		cam = GameObject.FindWithTag("MainCamera");
		player = GameObject.Find("Player");
		// In the level select scene, setup stops here, so the removal list is never allocated and
		// no checkpoint is taken.
		if(Application.loadedLevelName == "LevelSelect") 
			return;
		maxDestroyedSize = countMDS();
		allDestroyedObjects = new DestroyedData[maxDestroyedSize];
		if(levelName == "Level2Android") {
			skeletonEnemy1 = GameObject.Find("SkeletonEnemy").GetComponent<SkeletonEnemyBehaviour>();
			skeletonEnemy2 = GameObject.Find("SkeletonEnemy2").GetComponent<SkeletonEnemyBehaviour>();
			// All four arrays are sized from the first skeleton, because setCheckpoint and
			// respawnPlayer only read bricks from skeletonEnemy1.
			breakBricks1Pos = new Vector3[skeletonEnemy1.breakBricks1.Length];
			breakBricks1Rot = new Quaternion[skeletonEnemy1.breakBricks1.Length];
			breakBricks2Pos = new Vector3[skeletonEnemy1.breakBricks2.Length];
			breakBricks2Rot = new Quaternion[skeletonEnemy1.breakBricks2.Length];
		}
		if(levelName == "Level8Android") {
			orcEnemy1 = GameObject.Find("Orc").GetComponent<OrcEnemyBehaviour>();
		}
		int mode = PlayerPrefs.GetInt("gameMode", 1);
		string LN = Application.loadedLevelName;
		if(SavedGameData.getBoughtItem(2) && mode != 2 && !LN.Equals("Level2Android") && !LN.Equals("Level8Android")) {
			CM.amountPedalups ++;
		}
		// The player's own position becomes the first checkpoint, which takes the first snapshot
		// that respawnPlayer restores.
		setCheckpoint(player, false);
	}
	
	// calculates the maximum destroyed size
	public int countMDS() {
		// Starts at 10, adds one for each layer-10 object or object with one of the listed tags,
		// and returns half. Example: 30 such objects give (10 + 30) / 2 = 20 slots. Boss3Android
		// gets a fixed 150 and other Boss scenes a fixed 30, without scanning.
		int objectCount = 10;
		if(Application.loadedLevelName == "Boss3Android")
			return 150;
		if(Application.loadedLevelName.StartsWith("Boss"))
			return 30;
		GameObject[] all = (GameObject[])Object.FindObjectsOfType(typeof(GameObject));
		for(int a = 0; a < all.Length; a++) {
			
			if(all[a].layer == 10 || all[a].CompareTag("EnemyFlower") || all[a].CompareTag("EnemyMage") || all[a].CompareTag("EnemyPirate") || all[a].CompareTag("EnemyOgre") || all[a].CompareTag("EnemyOgre2") || all[a].CompareTag("EnemyShaman") || all[a].CompareTag("Notes")) {
				// A layer-10 object tagged MetalCrate is not counted.
				if(!all[a].CompareTag("MetalCrate")) {
					objectCount ++;
				}
			}
		}
		return objectCount/2;
	}
	
	/// <summary>
	/// Broadcasts stopAttackingPlayer to every object in the scene; Update calls it once per death.
	/// </summary>
	private void playerIsDead() {
		GameObject[] all = (GameObject[])Object.FindObjectsOfType(typeof(GameObject));
		for(int a = 0; a < all.Length; a++) {
			all[a].SendMessage("stopAttackingPlayer", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private void Update() {
		if(CM.isPlayerDead() && !alreadyStopped) {
			alreadyStopped = true;
			playerIsDead();
		}
		// Order matters: objects clean up before respawnPlayer revives recorded ones and restores
		// the snapshot, and the motor is told last.
		if(CM.getCompletelyDied()) {
			cleanUpObjects();

			respawnPlayer();
			CM.playerIsRespawned();
			alreadyStopped = false;
		}
		
		// reset destroyed objects when reached almost maximum
		if(currDestroyed > maxDestroyedSize - 8 && currDestroyed != 0) {
			// Example: with 20 slots the count drops back to zero once it passes 12, so later
			// removals overwrite the list from its start.
			currDestroyed = 0;
		}
	}
	
	public void cleanUpObjects() {
		GameObject[] all = (GameObject[])Object.FindObjectsOfType(typeof(GameObject));
		for(int a = 0; a < all.Length; a++) {
			all[a].SendMessage("cleanUpObject", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Both loops use the same object list, so saveObject is sent only after every object has
	/// received cleanUpObject.
	/// </summary>
	public void cleanAndSaveObjects() {
		GameObject[] all = (GameObject[])Object.FindObjectsOfType(typeof(GameObject));
		for(int a = 0; a < all.Length; a++) {
			all[a].SendMessage("cleanUpObject", SendMessageOptions.DontRequireReceiver);
		}
		for(int a = 0; a < all.Length; a++) {
			// DontRequireReceiver keeps objects without saveObject silent.
			all[a].SendMessage("saveObject", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Sends only saveObject, without the clean-up pass.
	/// </summary>
	public void saveObjects() {
		GameObject[] all = (GameObject[])Object.FindObjectsOfType(typeof(GameObject));
		for(int a = 0; a < all.Length; a++) {
			all[a].SendMessage("saveObject", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Permanently destroys the live entries of the removal list; the null check skips entries
	/// whose object is already gone.
	/// </summary>
	public void destroyObjects() {
		for(int a = 0; a < currDestroyed; a++) {
			if(allDestroyedObjects[a].dataObj != null)
				Destroy(allDestroyedObjects[a].dataObj);
		}
	}

	/// <summary>
	/// Queues a camera position for the next respawn; see savedCameraPos.
	/// </summary>
	public void setCameraPosition(Vector3 pos) {
		savedCameraPos = pos;
	}
	
	public void setCheckpoint(GameObject cpCrate, bool collect = true) {
		// Cleaning and saving run first. Then the objects removed since the last checkpoint are
		// destroyed so a later respawn cannot bring them back, and only then are the counters
		// reset.
		cleanAndSaveObjects();
		destroyObjects();
		fixedNotes = 0;
		currDestroyed = 0;
		startPosition = cpCrate.transform.position;
		amountNotes = CF.getNotes();
		amountPedalUps = CM.getPedalUps();
		cameraPosition = cam.transform.position;
		// The respawn point is half a unit above the checkpoint object.
		startPosition.y += 0.5f;
		if(levelName == "Level2Android") {
			// bricks
			if(skeletonEnemy1.breakBricks1[0].rigidbody.isKinematic == true) {
				hasBreakBricks1 = true;
				for(int a = 0; a < skeletonEnemy1.breakBricks1.Length; a++) {
					breakBricks1Pos[a] = skeletonEnemy1.breakBricks1[a].transform.position;
					breakBricks1Rot[a] = skeletonEnemy1.breakBricks1[a].transform.rotation;
				}
			} else {
				hasBreakBricks1 = false;
			}
			if(skeletonEnemy1.breakBricks2[0].rigidbody.isKinematic == true) {
				hasBreakBricks2 = true;
				for(int a = 0; a < skeletonEnemy1.breakBricks2.Length; a++) {
					breakBricks2Pos[a] = skeletonEnemy1.breakBricks2[a].transform.position;
					breakBricks2Rot[a] = skeletonEnemy1.breakBricks2[a].transform.rotation;
				}
			} else {
				hasBreakBricks2 = false;
			}
			// skeletons
			SED = new SkeletonEnemyData(skeletonEnemy1.isChasing, skeletonEnemy1.getCurrentNode(), skeletonEnemy1.transform.position, skeletonEnemy1.getCurrSpeed(), skeletonEnemy1.getIsDoingAnim(), skeletonEnemy1.enabled, skeletonEnemy1.collider.enabled, skeletonEnemy1.getJustStarted());
			SED2 = new SkeletonEnemyData(skeletonEnemy2.isChasing, skeletonEnemy2.getCurrentNode(), skeletonEnemy2.transform.position, skeletonEnemy2.getCurrSpeed(), skeletonEnemy2.getIsDoingAnim(), skeletonEnemy2.enabled, skeletonEnemy2.collider.enabled, skeletonEnemy2.getJustStarted());
			// Saves the extra camera node's first attachment so respawnPlayer can put it back.
			extraNodeAttach = nodeExtra.attachedToNodes[0];
			FallingRockBehaviour FRB = GameObject.Find("FallingRock").GetComponent<FallingRockBehaviour>();
            FRD = new FallingRockData(FRB.getIsFalling(), FRB.getIsKinematic(), FRB.getUseGravity(), FRB.getPosition(), FRB.enabled, FRB.getColliderEnabled());
			
			cam.GetComponent<RailCamera>().clearAllTheNodes();
			cam.GetComponent<RailCamera>().fillNodes();
		}
		if(levelName == "Level8Android") {
			// Level8Android reuses SED for the orc and clears hasBreakBricks1, so no brick
			// snapshot is taken here.
			SED = new SkeletonEnemyData(orcEnemy1.isChasing, orcEnemy1.getCurrentNode(), orcEnemy1.transform.position, orcEnemy1.getCurrSpeed(), orcEnemy1.getIsDoingAnim(), orcEnemy1.enabled, orcEnemy1.collider.enabled, orcEnemy1.getJustStarted());
			hasBreakBricks1 = false;
		}
		CM.setPlayerLifesMax();
	}
	
	/// <summary>
	/// Stops every AudioSource except those on objects named AudioTheme or tagged Sounds.
	/// </summary>
	private void stopAllAudio() {
		AudioSource[] sources = (AudioSource[])Object.FindObjectsOfType(typeof(AudioSource));
		for(int a = 0; a < sources.Length; a++) {
			if(sources[a].gameObject.name == "AudioTheme")
				continue;
			if(sources[a].gameObject.CompareTag("Sounds"))
				continue;
			sources[a].Stop();
		}
	}
	
	public void addFixedNotes(int amount) {
		fixedNotes += amount;
	}
	
	public void respawnPlayer() {
		GameObject[] all = (GameObject[])GameObject.FindObjectsOfType(typeof(GameObject));
		for(int a = 0; a < all.Length; a++) {
			// Every object resets its own state first; the removal list is replayed after that.
			all[a].SendMessage("resetObjectState", SendMessageOptions.DontRequireReceiver);
		}
		SavedGameData.increaseTimesDied();
		stopAllAudio();
		CS.refreshNotePool();
		// Revives each removed object by its type index. Most indexes reactivate the object and
		// call its reload or reinit method, index 14 reloads without reactivating, and indexes 2
		// and 10 do nothing.
		for(int a = 0; a < currDestroyed; a++) {
			GameObject destrObj = allDestroyedObjects[a].dataObj;
			switch(allDestroyedObjects[a].indexType) {
			case 0:
				destrObj.SetActive(true);
				destrObj.GetComponent<CrateDataHolder>().reloadProperties();
				break;
			case 1:
				destrObj.SetActive(true);
				destrObj.GetComponent<MusicNoteBehaviour>().reloadProperties();
				destrObj.GetComponent<MusicNoteBehaviour>().enabled = true;
				break;
			case 2:
				break;
			case 3:
				destrObj.SetActive(true);
				break;
			case 4:
				destrObj.SetActive(true);
				destrObj.collider.enabled = true;
				break;
			case 5:
				destrObj.SetActive(true);
				destrObj.GetComponent<DeadCrateController>().reloadProperties();
				break;
			case 6:
				destrObj.SetActive(true);
				destrObj.GetComponent<CrateDataHolder>().reloadProperties();
				break;
			case 7:
				destrObj.SetActive(true);
				destrObj.GetComponent<PirateBehaviour>().reInitObject();
				break;
			case 8:
				destrObj.SetActive(true);
				destrObj.GetComponent<OgreEnemyBehaviour>().reInitObject();
				break;
			case 9:
				destrObj.SetActive(true);
				destrObj.GetComponent<ShamanEnemy>().reInitObject();
				break;
			case 10:
				break;
			case 11:
				destrObj.SetActive(true);
				destrObj.GetComponent<Ogre2EnemyBehaviour>().reInitObject();
				break;
			case 12:
				destrObj.SetActive(true);
				destrObj.GetComponent<FlowerEnemyBehaviour>().reInitObject();
				break;
			case 13:
				destrObj.SetActive(true);
				destrObj.GetComponent<MageEnemyBehaviour>().reInitObject();
				break;
			case 14:
				destrObj.GetComponent<CFX_AutoDestructShuriken>().reloadProperties();
				break;
			case 15:
				destrObj.SetActive(true);
				destrObj.GetComponent<MCBehaviour>().reInitObject();
				break;
			default:
				break;
			}
		}
		
		if(levelName == "Level2Android") {
			skeletonEnemy1.reInitObject();
			skeletonEnemy1.isChasing = SED.isChasingX;
			skeletonEnemy1.setIsDoingAnim(SED.isDoingAnimX);
			skeletonEnemy1.transform.position = SED.positionX;
			skeletonEnemy1.setCurrentNode(SED.currentNodeX);
			skeletonEnemy1.setCurrSpeed(SED.currSpeedMoveX);
			skeletonEnemy1.enabled = SED.scriptEnabledX;
			skeletonEnemy1.collider.enabled = SED.colliderEnabled;
			skeletonEnemy1.setJustStarted(SED.justStarted);
			// Example: a skeleton saved at speed 4 comes back 2 units back along its own x axis,
			// moving at speed 3.5.
			if(SED.isChasingX) { // chasing enemies get set back a little and slowed down
				skeletonEnemy1.transform.Translate(-2, 0, 0);
				skeletonEnemy1.setCurrSpeed(SED.currSpeedMoveX - 0.5f);
			}
			if(hasBreakBricks1) {
				for(int a = 0; a < skeletonEnemy1.breakBricks1.Length; a++) {
					skeletonEnemy1.breakBricks1[a].rigidbody.isKinematic = true;
					skeletonEnemy1.breakBricks1[a].transform.position = breakBricks1Pos[a];
					skeletonEnemy1.breakBricks1[a].transform.rotation = breakBricks1Rot[a];
				}
			}
			if(hasBreakBricks2) {
				for(int a = 0; a < skeletonEnemy1.breakBricks2.Length; a++) {
					skeletonEnemy1.breakBricks2[a].rigidbody.isKinematic = true;
					skeletonEnemy1.breakBricks2[a].transform.position = breakBricks2Pos[a];
					skeletonEnemy1.breakBricks2[a].transform.rotation = breakBricks2Rot[a];
				}
			}
			// camera
			nodeExtra.attachedToNodes[0] = extraNodeAttach;
			// Unity's null check skips the second skeleton if its object has been destroyed.
			if(skeletonEnemy2) {
				skeletonEnemy2.reInitObject();
				skeletonEnemy2.isChasing = SED2.isChasingX;
				skeletonEnemy2.setIsDoingAnim(SED2.isDoingAnimX);
				skeletonEnemy2.transform.position = SED2.positionX;
				skeletonEnemy2.setCurrentNode(SED2.currentNodeX);
				skeletonEnemy2.setCurrSpeed(SED2.currSpeedMoveX);
				skeletonEnemy2.enabled = SED2.scriptEnabledX;
				skeletonEnemy2.collider.enabled = SED2.colliderEnabled;
				skeletonEnemy2.setJustStarted(SED2.justStarted);
				if(SED2.isChasingX) { // chasing enemies get set back a little and slowed down
					skeletonEnemy2.transform.Translate(-2, 0, 0);
					skeletonEnemy2.setCurrSpeed(SED2.currSpeedMoveX - 0.5f);
				}
			}
            // falling rock
            FallingRockBehaviour FRB = GameObject.Find("FallingRock").GetComponent<FallingRockBehaviour>();
            FRB.enabled = FRD.enabled;
            FRB.setGravity(FRD.useGravity);
            FRB.setFalling(FRD.isFalling);
            FRB.setKinematic(FRD.isKinematic);
            FRB.setPosition(FRD.position);
            FRB.setColliderEnabled(FRD.colliderEnabled);
			
			cam.GetComponent<RailCamera>().clearAllTheNodes();
			cam.GetComponent<RailCamera>().fillNodes();
		}
		if(levelName == "Level8Android") {
			orcEnemy1.reInitObject();
			orcEnemy1.isChasing = SED.isChasingX;
			orcEnemy1.setIsDoingAnim(SED.isDoingAnimX);
			orcEnemy1.transform.position = SED.positionX;
			orcEnemy1.setCurrentNode(SED.currentNodeX);
			orcEnemy1.setCurrSpeed(SED.currSpeedMoveX);
			orcEnemy1.enabled = SED.scriptEnabledX;
			orcEnemy1.collider.enabled = SED.colliderEnabled;
			orcEnemy1.setJustStarted(SED.justStarted);
			if(SED.isChasingX) { // chasing enemies get set back a little and slowed down
				orcEnemy1.transform.Translate(-2, 0, 0);
				orcEnemy1.setCurrSpeed(SED.currSpeedMoveX - 0.5f);
			}
			if(hasBreakBricks1) {
				for(int a = 0; a < orcEnemy1.breakBricks1.Length; a++) {
					orcEnemy1.breakBricks1[a].rigidbody.isKinematic = true;
					orcEnemy1.breakBricks1[a].transform.position = breakBricks1Pos[a];
					orcEnemy1.breakBricks1[a].transform.rotation = breakBricks1Rot[a];
				}
			}
		}
		
		// collectables
		player.transform.position = startPosition;
		// Notes go back to the checkpoint count plus any fixed notes gained since then.
		CF.setNotes(amountNotes + fixedNotes);
		CM.setPedalUps(amountPedalUps);
		// A queued camera position is used once and becomes the new checkpoint camera position;
		// otherwise the camera returns to where it was at the checkpoint.
		if(savedCameraPos != Vector3.zero) {
			GameObject.FindWithTag("MainCamera").transform.position = savedCameraPos;
			cameraPosition = savedCameraPos;
			savedCameraPos = Vector3.zero;
		} else {
			cam.transform.position = cameraPosition;
		}
		CS.optimizeCratePhysics();
		if(cam.GetComponent<RailCamera>())
			cam.GetComponent<RailCamera>().lookAtPlayer();
		CM.setDisallowMovement(false);
		// Restarts the removal list, so only removals made after this respawn are replayed or
		// destroyed later.
		currDestroyed = 0;
	}
	
	/// <summary>
	/// Records the object and its type index in the next free slot, then deactivates rather than
	/// destroys it so respawnPlayer can revive it.
	/// </summary>
	public void DestroyObject(GameObject dObj, int index) {
		allDestroyedObjects[currDestroyed].dataObj = dObj;
		allDestroyedObjects[currDestroyed].indexType = index;
		currDestroyed++;
		dObj.SetActive(false);
	}
}
