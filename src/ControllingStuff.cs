/*
 * Sets up each scene from saved preferences and recycles short-lived objects. Start reads quality,
 * movement and culling settings from PlayerPrefs and tunes lighting, physics, terrain, frame rate,
 * camera clip distance and fog for the loaded level. It then builds the object pools, and outside
 * LevelSelect it freezes resting crates. Other scripts take pooled objects with the queue…FromPool
 * methods and return them with the add…BackToPool methods, which park them at standardVect. Update
 * returns far-away notes every four seconds, and LateUpdate spawns queued particle effects every
 * quarter second, so no pool method may be called before Start has run.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ControllingStuff : MonoBehaviour {

    /// <summary>
    /// Read only in Level4Android, where elements 0 and 1 are linked as terrain neighbours, so that
    /// scene needs at least two entries.
    /// </summary>
    public Terrain[] terrains;
	CheckpointController CPC;
	/// <summary>
	/// Number of passes optimizeCratePhysics makes over its list of crates.
	/// </summary>
	public int iterFC = 8;
	/// <summary>
	/// Layer mask for the downward raycast in optimizeCratePhysics.
	/// </summary>
	int layerNoTriggers = -1835525;
	/// <summary>
	/// Parking position for pooled objects that are not in use; also the target of the warm-up note
	/// calls in Start.
	/// </summary>
	Vector3 standardVect = new Vector3(0,-10,0);
	
	//Pools
	public GameObject throwRockObj;
	Stack <GameObject> TRPool;
	/// <summary>
	/// Filled by countTRCount, so it is either 5 or 0.
	/// </summary>
	int poolTRCount;

	public GameObject noteObj;
	Stack <GameObject> PNPool;
	/// <summary>
	/// Notes currently handed out. New ones are inserted at index 0, and Update and refreshNotePool
	/// move them back into PNPool.
	/// </summary>
	List <GameObject> PNOutPool;
	/// <summary>
	/// Sets the size of both note collections. Notes are created only in Start, so no more than
	/// this many exist at once.
	/// </summary>
	public int poolNoteCount = 80;

	public GameObject brokenCrateObj;
	Stack <GameObject> NCPool;
	public int poolNCCount = 25;

	/// <summary>
	/// Built from the same prefab as NCPool but scaled by 2.4 and registered with pool type 4.
	/// </summary>
	Stack <GameObject> NCLPool;
	public int poolNCLCount = 10;

	public GameObject archerArrowObj;
	Stack <GameObject> AAPool;
	public int poolAACount = 10;

	public GameObject pirateSwordObj;
	Stack <GameObject> PSPool;
	const int poolPSCount = 10;
	
	public GameObject brokenDeadCrateObj;
	Stack <GameObject> DCPool;
	public int poolDCCount = 35;
	
	public GameObject brokenPedalUpObj;
	Stack <GameObject> PUPool;
	const int poolPUCount = 3;
	
	
	public GameObject particleDeadCrateObj;
	/// <summary>
	/// Length of waitForPoolPDC, that is, how many particle positions can wait between two
	/// processing passes.
	/// </summary>
	public int waitPoolPDCCount = 75;
	/// <summary>
	/// Number of valid entries at the front of waitForPoolPDC; processParticleDeadCratePool sets it
	/// back to 0.
	/// </summary>
	int currWaitForPoolPDCCount;
	Vector3[] waitForPoolPDC;
	/// <summary>
	/// A fixed array rather than a stack: a slot counts as free when its object is inactive in the
	/// hierarchy.
	/// </summary>
	GameObject[] poolPDC;
	const int poolPDCCount = 75;
	
	//Das "Fixen" der Physik funfunktioniert habe ich ein fester Zufallswert eingesetzt
	float rndNumb;
	public GameObject brokenCPCrate;
	/// <summary>
	/// A single instance, reused each time a checkpoint crate breaks, rather than a pool.
	/// </summary>
	GameObject BCPCrate;
	public GameObject CPText;

	Quaternion constNoteRot;
	bool usingNewMovement = false;
	bool layerCulling = false;
	bool isLevelSelect = false;
	/// <summary>
	/// -1 through 2 per the switch in Start (lowest to high). The culling methods also branch on 3.
	/// </summary>
	int qualitySetting;
	GameObject player;
	/// <summary>
	/// Countdown in seconds until the next far-note sweep in Update.
	/// </summary>
	float timeRepoolNotes;
	public GameObject assetsObj;
	CharacterMotor CM;
	bool inBossFight = false;

	public GameObject[] waterPlanes; 
	/// <summary>
	/// When this is 2, breaking crates do not spawn notes.
	/// </summary>
	int gameMode = 1;
	AsyncOperation UUA;
	/// <summary>
	/// Countdown in seconds for LateUpdate's particle processing.
	/// </summary>
	float timeWaitToProcess;


	void Start() {
		// In LevelSelect the saved game is loaded. Start also returns before any pool is built,
		// and Update returns at once.
		isLevelSelect = Application.loadedLevelName == "LevelSelect";
		if (isLevelSelect) { 
			SavedGameData.loadSavedGame();
		}
		
		// Runs before the pools exist because the rock stack is sized from it.
		poolTRCount = countTRCount ();
		Time.timeScale = 1;
		CPC = GameObject.Find ("CheckpointManager").GetComponent<CheckpointController> ();
		CM = GameObject.FindWithTag("Player").GetComponent<CharacterMotor>();
		deleteOccDels ();
		gameMode = PlayerPrefs.GetInt ("gameMode", 1);
		if (PlayerPrefs.GetInt ("newMovement", 0) == 0) {
			usingNewMovement = false;
		}
		else {
			usingNewMovement = true;
		}
		if (PlayerPrefs.GetInt ("layerCulling", 1) == 0) {
			layerCulling = false;
		}
		else {
			layerCulling = true;
		}	
		inBossFight = Application.loadedLevelName.StartsWith ("Boss");

		GameObject.FindWithTag ("Player").GetComponent<PlatformInputController>().setNewMovementMode (usingNewMovement);
		qualitySetting = PlayerPrefs.GetInt ("qualitySetting", 0);
		// LevelSelect and Boss1Android cap High at Med. For example, a stored 2 becomes 1, so the
		// High-only steps below never run there.
		if (Application.loadedLevelName == "LevelSelect" || Application.loadedLevelName == "Boss1Android") {
			if (qualitySetting == 2) qualitySetting = 1;
		}
		if (Application.loadedLevelName.Equals ("Boss1Android")) {
			RenderSettings.ambientLight = Color.black;
		}
		else if (Application.loadedLevelName.Equals ("Level12Android")) {
			RenderSettings.ambientLight = new Color(0.09f, 0.09f, 0.09f, 1f);
		}
		else if (Application.loadedLevelName.Equals ("Level3Android")) {
			RenderSettings.ambientLight = new Color(0.15f, 0.15f, 0.15f, 1f);
		}
		else if (Application.loadedLevelName.Equals ("Level7Android")) {
			RenderSettings.ambientLight = new Color(0.76f, 0.59f, 0.47f, 1f);
		}
		else if (Application.loadedLevelName.Equals ("Level4Android")) {
			RenderSettings.ambientLight = new Color(0.6f, 0.6f, 0.6f, 1f);
		}
		
		// Lowest keeps the Ocean and Ocean2 objects with OceanMobile enabled and destroys the
		// waterPlanes. Every other setting does the reverse.
		if (qualitySetting == -1) { //Lowest
			for (int i = 0; i < waterPlanes.Length; i++) {
				Destroy(waterPlanes[i]);
			}
			GameObject temp = GameObject.Find("Ocean");
			if(temp) temp.GetComponent<OceanMobile>().enabled = true;
			temp = GameObject.Find("Ocean2");
			if(temp) temp.GetComponent<OceanMobile>().enabled = true;
		}
		else {
			GameObject temp = GameObject.Find("Ocean");
			if (temp) Destroy(temp);
			temp = GameObject.Find("Ocean2");
			if (temp) Destroy(temp);
		}

		GameObject lights = GameObject.Find ("Lights");
		// Every child of Lights except "Directional light" is disabled. The directional light is
		// disabled as well above Low, except in MainMenuAndroid. The scene must contain an object
		// named Lights.
		for (int i = 0; i < lights.transform.childCount; i++) {
			if (lights.transform.GetChild(i).name != "Directional light" || (qualitySetting > 0 && Application.loadedLevelName != "MainMenuAndroid")) {
				lights.transform.GetChild(i).gameObject.SetActive(false);
			}
		}

		if (GameObject.Find ("AllClouds")) {
			GameObject.Find ("AllClouds").SetActive (false);
		}
		// Sleep thresholds and timestep per quality. Lowest alone uses a 0.02 fixed step and a 0.4
		// maximum delta; any value outside -1 to 2 leaves these physics settings untouched.
		switch (qualitySetting) {
		case -1: //Lowest
			Physics.sleepAngularVelocity = 0.3f;
			Physics.sleepVelocity = 0.3f;
			Time.fixedDeltaTime = 0.02f;
			Time.maximumDeltaTime = 0.4f;
			break;
		case 0: //Low
			Physics.sleepAngularVelocity = 0.3f;
			Physics.sleepVelocity = 0.3f;
			Time.fixedDeltaTime = 0.03f;
			Time.maximumDeltaTime = 0.33f;
			break;
		case 1: //Med
			Physics.sleepAngularVelocity = 0.4f;
			Physics.sleepVelocity = 0.4f;
			Time.fixedDeltaTime = 0.03f;
			Time.maximumDeltaTime = 0.33f;
			break;
		case 2: //High
			Physics.sleepAngularVelocity = 0.5f;
			Physics.sleepVelocity = 0.45f;
			Physics.bounceThreshold = 2.5f;
			Time.fixedDeltaTime = 0.03f;
			Time.maximumDeltaTime = 0.33f;
			if (GameObject.Find ("AllParticles") == null) {
				Debug.LogError ("AllParticles not found!");
			}
			else {
				GameObject.Find ("AllParticles").SetActive (false);	
			}
		break;
		}




		// getLayerCulling picks between per-layer cull distances and a single far plane; both
		// methods also set the fog.
		if (getLayerCulling ()) {
			setLayerCulling ();
		}
		else {
			setNormalCulling ();
		}

		

		// DontRequireReceiver keeps SendMessage from logging an error on helpers that have no
		// OnTextureChange method.
		TPHelper[] THp = (TPHelper[])FindObjectsOfType(typeof(TPHelper));
		for (int j = 0; j < THp.Length; j++) {
			THp[j].SendMessage ("OnTextureChange", String.Empty, SendMessageOptions.DontRequireReceiver);
		}
		
		constNoteRot = Quaternion.Euler (90, 0, 0);

		// Solver iterations are 3 for Low and Med, 2 for High, and 4 for any other value, which
		// includes Lowest.
		if (qualitySetting < 2 && qualitySetting > -1) {
			Physics.solverIterationCount = 3;
		}
		else if (qualitySetting == 2) {
			Physics.solverIterationCount = 2;

			// Clearing jumpInAir on each DeadCrate child makes those crates candidates for
			// optimizeCratePhysics, which skips crates with jumpInAir set.
			GameObject AllDeadCrates = GameObject.Find("AllDeadCrates");
			for (int i = 0; i < AllDeadCrates.transform.childCount; i++) {
				if (AllDeadCrates.transform.GetChild(i).name == "DeadCrate") {
					AllDeadCrates.transform.GetChild(i).GetComponent<DeadCrateController> ().jumpInAir = false;
				}
			}
		}
		else {
			Physics.solverIterationCount = 4;
		}
		
		// Every active object with a Terrain gets detail and LOD values for its quality level.
		// Level2Android then lowers density by 0.1, so Low gives 0.4, and Level5Android raises
		// pixel error by 30, so High gives 180.
		GameObject[] go = (GameObject[])FindObjectsOfType(typeof(GameObject));
		for (int j=0; j<go.Length; j++) {
			if (go[j].GetComponent<Terrain>()) {
				if (qualitySetting == -1) { //lowest
					go[j].GetComponent<Terrain>().detailObjectDensity = 0.65f;
					go[j].GetComponent<Terrain>().detailObjectDistance = 9f;
					go[j].GetComponent<Terrain>().heightmapPixelError = 90f;
					go[j].GetComponent<Terrain>().basemapDistance = 6.5f;
					go[j].GetComponent<Terrain>().heightmapMaximumLOD = 0;
				}
				else if (qualitySetting == 0) { //low
					go[j].GetComponent<Terrain>().detailObjectDensity = 0.5f;
					go[j].GetComponent<Terrain>().detailObjectDistance = 8.5f;
					go[j].GetComponent<Terrain>().heightmapPixelError = 110f;
					go[j].GetComponent<Terrain>().basemapDistance = 6;
					go[j].GetComponent<Terrain>().heightmapMaximumLOD = 0;
				}
				else if (qualitySetting == 1) { //med
					go[j].GetComponent<Terrain>().detailObjectDensity = 0.3f;
					go[j].GetComponent<Terrain>().detailObjectDistance = 7.2f;
					go[j].GetComponent<Terrain>().heightmapPixelError = 130f;
					go[j].GetComponent<Terrain>().basemapDistance = 5f;
					go[j].GetComponent<Terrain>().heightmapMaximumLOD = 0;
				}
				else if (qualitySetting == 2) { // high
					go[j].GetComponent<Terrain>().detailObjectDensity = 0.15f;
					go[j].GetComponent<Terrain>().detailObjectDistance = 6.2f;
					go[j].GetComponent<Terrain>().heightmapPixelError = 150f;
					go[j].GetComponent<Terrain>().basemapDistance = 4.5f;
					go[j].GetComponent<Terrain>().heightmapMaximumLOD = 0;
				}
				if (Application.loadedLevelName == "Level2Android") {
					go[j].GetComponent<Terrain>().detailObjectDensity -= 0.1f;
				} else if (Application.loadedLevelName == "Level5Android") {
					go[j].GetComponent<Terrain>().heightmapPixelError += 30;
				}
			}
		}

		// Lowest targets 40 frames per second and every other setting targets 30.
		if (qualitySetting != -1) {
			Application.targetFrameRate = 30;
		}
		else {
			Application.targetFrameRate = 40;
		}

		player = GameObject.FindWithTag ("Player");

		// LevelSelect stops here with no pools built, so no queue or add method may run in that
		// scene.
		if (Application.loadedLevelName == "LevelSelect") {
			return;
		}

		// These capacities are only initial sizes; the stacks grow if more objects are pushed.
		PUPool = new Stack <GameObject> (poolPUCount);
		TRPool = new Stack <GameObject> (poolTRCount);
		NCPool = new Stack <GameObject> (poolNCCount + 1);
		DCPool = new Stack <GameObject> (poolDCCount + 1);
		AAPool = new Stack <GameObject> (poolAACount + 1);
		PSPool = new Stack <GameObject> (poolPSCount + 1);
		NCLPool = new Stack <GameObject> (poolNCLCount + 1);
		PNPool = new Stack <GameObject> (poolNoteCount);
		PNOutPool = new List <GameObject> (poolNoteCount);
		PNOutPool.Capacity = poolNoteCount;

		if (Application.loadedLevelName == "Level4Android") {
			// SetNeighbors takes left, top, right, bottom, so terrain 1 becomes the right
			// neighbour of terrain 0 and terrain 0 the left neighbour of terrain 1.
			terrains[0].SetNeighbors(null, null, terrains[1], null);
			terrains[1].SetNeighbors(terrains[0], null, null, null);
		}
		
		//PoolNotes
		for(int i = 0; i < poolNoteCount; i++) {
			// Each note starts with its behaviour and collider disabled.
			GameObject noteToPool = (GameObject)Instantiate(noteObj);
			PNPool.Push(noteToPool);
			noteToPool.GetComponent<MusicNoteBehaviour>().enabled = false;
			noteToPool.collider.enabled = false;
		}

		// Warm-up: every call takes one note out to standardVect, enables it and resets its
		// positions. refreshNotePool then returns them all, leaving PNPool full and PNOutPool
		// empty.
		for (int i = 0; i < poolNoteCount; i++) {
			queueNotesFromPool (1, standardVect, standardVect, standardVect);
			timeRepoolNotes = 0;
		}
		refreshNotePool ();

		//ArcherCrateArrows
		if (Application.loadedLevelName == "Level7Android" || Application.loadedLevelName == "Level11Android" || Application.loadedLevelName == "BonusLevel1" || Application.loadedLevelName == "Boss3Android") {
			// Only these levels get arrows; elsewhere AAPool stays empty and queueArrowFromPool
			// returns null.
			for (int i = 0; i < poolAACount; i++) {
				GameObject ArcherArrow = (GameObject) Instantiate(archerArrowObj, new Vector3(-50,-50,-50), Quaternion.identity);
				AAPool.Push (ArcherArrow);
			}
		}

		for (int i = 0; i < poolTRCount; i++) {
			// Creates five rocks or none, depending on countTRCount.
			GameObject ThrowRock = (GameObject) Instantiate(throwRockObj, new Vector3(-50,-50,-50), Quaternion.identity);
			ThrowRock.GetComponent<ThrowRockBehaviour>().resetObject();
			TRPool.Push (ThrowRock);
		}

		if (Application.loadedLevelName == "Level4Android" || Application.loadedLevelName == "Level5Android" || Application.loadedLevelName == "Level7Android") {
			// Swords exist only in these three levels; elsewhere queueSwordFromPool returns null.
			for (int i = 0; i < poolPSCount; i++) {
				GameObject PirateSword = (GameObject) Instantiate (pirateSwordObj, new Vector3(-50,-50,-50), Quaternion.identity);
				PSPool.Push (PirateSword);
			}
		}

		//NCPool
		for (int i = 0; i < poolNCCount; i++) {
			// Small broken crates use pool type 2; they stay active but parked, with their
			// controller disabled.
			GameObject ncObj = (GameObject)Instantiate(brokenCrateObj);
			NCPool.Push (ncObj);
			ncObj.GetComponent<BrokenCrateController>().setCratePool(true, 2);
			ncObj.GetComponent<BrokenCrateController>().enabled = false;
			ncObj.transform.position = standardVect;
		}

		//NCLPool
		for (int i = 0; i < poolNCLCount; i++) {
			GameObject ncObj = (GameObject)Instantiate(brokenCrateObj);
			// Scaling by 2.4 makes the large crate variant; it is registered as pool type 4.
			ncObj.transform.localScale *= 2.4f;
			NCLPool.Push (ncObj);
			ncObj.GetComponent<BrokenCrateController>().setCratePool(true, 4);
			ncObj.GetComponent<BrokenCrateController>().enabled = false;
			ncObj.transform.position = standardVect;
		}

		//DCPool
		for (int i = 0; i < poolDCCount; i++) {
			// Unlike the other crate pools, dead crates are deactivated as whole GameObjects, and
			// queueDeadCrateFromPool reactivates them.
			GameObject dcObj = (GameObject)Instantiate(brokenDeadCrateObj);
			DCPool.Push (dcObj);
			dcObj.GetComponent<BrokenCrateController>().setCratePool(true, 1);
			dcObj.SetActive(false);
		}

		//PUPool
		for (int i = 0; i < poolDCCount; i++) {
			// Pedal-up pieces use pool type 5 and are parked the same way as the small crates.
			GameObject puObj = (GameObject)Instantiate(brokenPedalUpObj);
			PUPool.Push (puObj);
			puObj.GetComponent<BrokenCrateController>().setCratePool(true, 5);
			puObj.GetComponent<BrokenCrateController>().enabled = false;
			puObj.transform.position = standardVect;
		}
	
		//particleDeadCratePool
		poolPDC = new GameObject[poolPDCCount];
		waitForPoolPDC = new Vector3[waitPoolPDCCount];
		for (int i = 0; i < poolPDCCount; i++) {
			poolPDC[i] = (GameObject)Instantiate(particleDeadCrateObj);
			poolPDC[i].GetComponent<ParticlePool> ().setParticleType (1);
			poolPDC[i].SetActive (false);
		}
		// The checkpoint crate uses pool type 3. Both it and its text, squeezed to 0.1 on x, stay
		// hidden until queueCPCrateFromPool.
		BCPCrate = (GameObject)Instantiate (brokenCPCrate);
		CPText.transform.localScale = new Vector3(0.1f, 1, 1);
		BCPCrate.GetComponent<BrokenCrateController>().setCratePool(true, 3);
		BCPCrate.SetActive(false);
		CPText.SetActive(false);




		player.GetComponent<PlatformInputController> ().setEnableSpecialAttack ( SavedGameData.getBoughtItem (0));
		// Runs last, after the High branch has cleared jumpInAir on dead crates.
		optimizeCratePhysics();
		useGUILayout = false;
	}
	
	//GetRandomVal
	public float getFixedRandomNumber() {
		// Draws once and then returns the cached value. Because 0 means unset, an exact 0 from
		// Random.value would cause a fresh draw on the next call.
		if (rndNumb != 0) {
			return rndNumb;
		}
		rndNumb = UnityEngine.Random.value;
		return rndNumb;
	}
	/// <summary>
	/// Scans every active GameObject and returns 5 as soon as one is on layer 16, otherwise 0; the
	/// result sizes the rock pool.
	/// </summary>
	int countTRCount () {
		GameObject[] go = (GameObject[])FindObjectsOfType(typeof(GameObject));
		for (int j=0; j<go.Length; j++) {
			if (go[j].layer == 16) {
				return 5;
			}
		}
		return 0;
	}

	
	/// <summary>
	/// Undoes optimizeCratePhysics for crates above pos. It casts 15 units up with mask 1024, which
	/// is bit 10 and hits only layer 10. Any hit tagged Crates, DeadCrate, MetalCrate or
	/// PedalUpCrate that is marked optimized is unmarked, made non-kinematic and woken. The tag
	/// decides which component holds the flag.
	/// </summary>
	public void crateRaycast(Vector3 pos) {
		RaycastHit[] hit = Physics.RaycastAll (pos, Vector3.up, 15, 1024);
		for (int i = 0; i < hit.Length; i++) {
			GameObject go = hit[i].collider.gameObject;
			if (go.CompareTag("Crates") && ((CrateDataHolder)go.GetComponent ("CrateDataHolder")).getOptimized()) {
				((CrateDataHolder)go.GetComponent ("CrateDataHolder")).setOptimized(false);
				go.rigidbody.isKinematic = false;
				go.rigidbody.WakeUp();
			}
			else if (go.CompareTag("DeadCrate") && ((DeadCrateController)go.GetComponent ("DeadCrateController")).getOptimized()) {
				((DeadCrateController)go.GetComponent ("DeadCrateController")).setOptimized(false);
				go.rigidbody.isKinematic = false;
				go.rigidbody.WakeUp();
			}
			else if (go.CompareTag("MetalCrate") && ((MetalDataHolder)go.GetComponent ("MetalDataHolder")).getOptimized()) {
				((MetalDataHolder)go.GetComponent ("MetalDataHolder")).setOptimized(false);
				go.rigidbody.isKinematic = false;
				go.rigidbody.WakeUp();
			}
			else if (go.CompareTag("PedalUpCrate") && ((CrateDataHolder)go.GetComponent ("CrateDataHolder")).getOptimized()) {
				((CrateDataHolder)go.GetComponent ("CrateDataHolder")).setOptimized(false);
				go.rigidbody.isKinematic = false;
				go.rigidbody.WakeUp();
			}
		}
	}
	/// <summary>
	/// Freezes resting crates. Non-kinematic crates that qualify by tag, layer and jumpInAir are
	/// collected first. Then iterFC passes raycast 8 units down from each; on a hit the crate
	/// becomes kinematic, is marked optimized and is set just above the hit point.
	/// </summary>
	public void optimizeCratePhysics() {
		Rigidbody[] go = (Rigidbody[])FindObjectsOfType(typeof(Rigidbody));
		
		List <Rigidbody> rb = new List <Rigidbody>();
		for (int j=0; j<go.Length; j++) {
			if ((go[j].CompareTag("DeadCrate") && !go[j].GetComponent<DeadCrateController>().jumpInAir && !go[j].rigidbody.isKinematic) || 
			    (go[j].CompareTag("Crates") && go[j].gameObject.layer == 10 && !go[j].rigidbody.isKinematic)) {
				rb.Add (go[j]);
			}
			else if (go[j].CompareTag("MetalCrate") && !go[j].rigidbody.isKinematic) {
				rb.Add(go[j]);
			}
			else if (go[j].CompareTag("PedalUpCrate") && go[j].gameObject.layer == 10 && !go[j].rigidbody.isKinematic) {
				rb.Add (go[j]);
			}
		}
		// Worked example: ground at y = 2 and a crate with y scale 1 give a new y of 2 + 0.5 +
		// 0.01 = 2.51. A crate that lands on something not on layer 10 leaves the list. Crates
		// resting on layer-10 objects stay in and are snapped again in later passes, following
		// whatever was below them as it moved.
		for (int i = 0; i < iterFC; i++) {
		for (int j=0; j<rb.Count; j++) {
			RaycastHit rch;
			Transform tra = rb[j].transform;
			if (Physics.Raycast(tra.position, Vector3.down, out rch, 8f, layerNoTriggers)) {
				rb[j].rigidbody.isKinematic = true;
				if (rb[j].GetComponent<CrateDataHolder>()) {
					rb[j].GetComponent<CrateDataHolder>().setOptimized(true);
				}
				else if (rb[j].GetComponent<DeadCrateController>()) {
					rb[j].GetComponent<DeadCrateController>().setOptimized(true);
				}
				else {
					rb[j].GetComponent<MetalDataHolder>().setOptimized(true);
				}
				tra.position = new Vector3(tra.position.x, rch.point.y + tra.localScale.y/2 + 0.01f, tra.position.z);
				if (rch.collider.gameObject.layer != 10) {
					rb.RemoveAt(j);
				}
			}
		}}

		
	}
	void FixedUpdate() {
	}
	
	public void deleteOccDels() {
		Destroy (GameObject.Find ("AllOccDels"));
	}

	public void setIsNewMovementMode(bool set) {
		usingNewMovement = set;
	}
	public bool isNewMovementMode() {
		return usingNewMovement;
	}
	
	/// <summary>
	/// Sets a single far clip plane and fog. Most levels start at 20: Lowest adds 1.5, giving 21.5,
	/// and Med subtracts 4, giving 16. Level3, Level4 and Level5 start at 19.5, minus 1.5 for
	/// Level5 or 1 for the others, before the quality offset.
	/// </summary>
	public void setNormalCulling () {
		Camera cam = GameObject.FindWithTag ("MainCamera").camera;
		if (Application.loadedLevelName != "Level5Android" && Application.loadedLevelName != "Level3Android" && Application.loadedLevelName != "Level4Android") {
			cam.farClipPlane = 20f;
			if (qualitySetting == -1) {
				cam.farClipPlane += 1.5f;
			}
			if (qualitySetting == 1) {
				cam.farClipPlane -= 4f;
			}
			else if (qualitySetting == 2) {
				cam.farClipPlane -= 4.9f;
			}
			else if (qualitySetting == 3) {
				cam.farClipPlane -= 5.4f;
			}
		}
		else {	
			cam.farClipPlane = 19.5f;
			if (Application.loadedLevelName == "Level5Android") {
				cam.farClipPlane -= 1.5f;
			} else {
				cam.farClipPlane -= 1;
			}

			if (qualitySetting == -1) {
				cam.farClipPlane += 1.5f;
			}
			else if (qualitySetting == 1) {
				cam.farClipPlane -= 3.5f;
			}
			else if (qualitySetting == 2) {
				cam.farClipPlane -= 4.5f;
			}
			else if (qualitySetting == 3) {
				cam.farClipPlane -= 5f;
			}
		}
		// Boss2Android overrides every value above with 50.
		if (Application.loadedLevelName == "Boss2Android") {
			cam.farClipPlane = 50;
		}
		RenderSettings.fogDensity = 0.1f;
		RenderSettings.fogMode = FogMode.Linear;
		// Fog is on only at Low or Lowest outside the listed levels. It spans the last 2 units
		// before the far plane to 1 unit past it, so a far plane of 20 gives fog from 18 to 21.
		if (qualitySetting > 0 || Application.loadedLevelName == "Level8Android" || Application.loadedLevelName == "Boss1Android" || Application.loadedLevelName == "Level9Android" || Application.loadedLevelName == "BonusLevel1") {
			RenderSettings.fog = false;
		} else {
			RenderSettings.fog = true;
			RenderSettings.fogStartDistance = cam.farClipPlane-2f;
			RenderSettings.fogEndDistance = cam.farClipPlane+1;
		}
	}
	/// <summary>
	/// Works from a short base far plane of 12, or 11.5 in Level3 and Level5, with the same quality
	/// offsets. Fog is placed at 2.5 times that base, minus 3.5 and plus 0.5: a base of 12 gives
	/// fog from 26.5 to 30.5. The camera's far plane is enlarged after the per-layer distances are
	/// taken from the base.
	/// </summary>
	public void setLayerCulling () {
		Camera cam = GameObject.FindWithTag ("MainCamera").camera;

		if (Application.loadedLevelName != "Level5Android" && Application.loadedLevelName != "Level3Android") {
		cam.farClipPlane = 12f;
		if (qualitySetting == -1) {
			cam.farClipPlane += 1.5f;
		}
		if (qualitySetting == 1) {
			cam.farClipPlane -= 4f;
		}
		else if (qualitySetting == 2) {
			cam.farClipPlane -= 4.9f;
		}
		else if (qualitySetting == 3) {
			cam.farClipPlane -= 5.4f;
		}
		if (Application.loadedLevelName == "Level8Android") {
			cam.farClipPlane += 4.2f;
		}
		else if (Application.loadedLevelName == "Level9Android") {
			if (qualitySetting == 0) {
				cam.farClipPlane += 11f;
			}
			else if (qualitySetting == 1) {
				cam.farClipPlane += 8f;
			}
			else if (qualitySetting == 2) {
				cam.farClipPlane += 5f;
			}
		}
		}
		else {
			cam.farClipPlane = 11.5f;
			if (Application.loadedLevelName == "Level5Android") {
				cam.farClipPlane -= 1.5f;
			} else {
				cam.farClipPlane -= 1;
			}
			if (qualitySetting == -1) {
				cam.farClipPlane += 1.5f;
			}
			else if (qualitySetting == 1) {
				cam.farClipPlane -= 3.5f;
			}
			else if (qualitySetting == 2) {
				cam.farClipPlane -= 4.5f;
			}
			else if (qualitySetting == 3) {
				cam.farClipPlane -= 5f;
			}
		}

		RenderSettings.fogDensity = 0.1f;
		RenderSettings.fogMode = FogMode.Linear;
		if (qualitySetting > 0 || Application.loadedLevelName == "Boss1Android" || Application.loadedLevelName == "Level9Android" || Application.loadedLevelName == "Boss3Android") {
			RenderSettings.fog = false;
		} else {
			if (Application.loadedLevelName == "Level8Android" || Application.loadedLevelName == "Level6Android" || Application.loadedLevelName == "Level3Android") {
				RenderSettings.fogColor = new Color(0,0,0,1);
			} else {
				RenderSettings.fogColor = new Color(0.5f,0.5f,0.5f,1);
			}
			RenderSettings.fog = true;
			RenderSettings.fogStartDistance = cam.farClipPlane + (1.5f*cam.farClipPlane) - 3.5f;
			RenderSettings.fogEndDistance = cam.farClipPlane + (1.5f*cam.farClipPlane) + 0.5f;
		}

		if (Application.loadedLevelName == "Boss3Android") {
			cam.farClipPlane += 1.5f;
		}
		
		// Each layer is culled at the base distance, and layer 1 one unit sooner.
		float[] distance = new float[32];
		for(int i = 0; i < distance.Length; i++) {
			distance[i] = cam.farClipPlane;
		}
		
		distance[1] = cam.farClipPlane-1;
		if (Application.loadedLevelName == "Level9Android") {
			cam.farClipPlane += 2*cam.farClipPlane;
		} else if (qualitySetting != 2 || Application.loadedLevelName != "Boss1Android" && Application.loadedLevelName != "Level8Android") {
			cam.farClipPlane += 1.5f*cam.farClipPlane;
		} else {
			cam.farClipPlane += 1.2f*cam.farClipPlane;
		}
		
		// In Unity a cull distance of 0 means the layer uses the camera's far clip plane.
		distance[4] = 0; //SkiDownCrates
		distance[8] = 0;
		distance[21] = 0; 
		distance[27] = 40;
		distance[28] = 40;

		cam.layerCullDistances = distance;
	}


	public int getQualitySetting () {
		return qualitySetting;
	}
	/// <summary>
	/// True only when the preference is on and the level is not Level5Android, LevelSelect or
	/// Boss2Android; in Boss1Android it also requires High.
	/// </summary>
	public bool getLayerCulling () {
		return layerCulling && Application.loadedLevelName != "Level5Android" && Application.loadedLevelName != "LevelSelect" && Application.loadedLevelName != "Boss2Android" && (qualitySetting == 2 || Application.loadedLevelName != "Boss1Android");
	}

	/// <summary>
	/// Searches direct children only and returns the first whose name matches ordinally, or null.
	/// </summary>
	public Transform getChildNum (Transform root, System.String nameX) {
		for (int k = 0; k < root.childCount; k++) {
			if (String.Compare (root.GetChild (k).name, nameX) == 0) {
				return root.GetChild (k);
			}
		}
		return null;
	}
	
	void Update() {
		if (isLevelSelect) {
			return;
		}
		// Dereferences player even though Start found it, so the Player tag must exist in every
		// scene that is not LevelSelect.
		Vector3 playerPos = player.transform.position;
		timeRepoolNotes-=Time.deltaTime;

		// Every 4 seconds, any handed-out note more than sqrt(50), about 7.07 units, from the
		// player goes back to the pool.
		if (timeRepoolNotes < 0) {
			timeRepoolNotes = 4;
			// j advances only when a note is kept, because returning one removes it at j and
			// shifts the rest down.
			for(int j = 0; j < PNOutPool.Count;) {
				if ((PNOutPool[j].transform.position - playerPos).sqrMagnitude > 50) {
					PNOutPool[j].collider.enabled = false;
					addNoteBackToPool(PNOutPool[j], j);
				} else {
					j++;
				}
			}
		}
	}
	
	/// <summary>
	/// Does nothing when the pool is empty. Notes are added only when addStuff is set, gameMode is
	/// not 2 and the level is not a boss fight.
	/// </summary>
	public void queueNoteCrateFromPool(Vector3 pos, Quaternion rot, bool addStuff, Vector3 expPos, float radius, float power) {
		if (NCPool.Count != 0) {
			GameObject NCtoPush = NCPool.Pop();
			NCtoPush.transform.position = pos;
			NCtoPush.transform.rotation = rot;
			BrokenCrateController temp = NCtoPush.GetComponent<BrokenCrateController>();
			temp.enabled = true;

			if (addStuff && gameMode != 2 && !inBossFight) {
				temp.addNotes();
			} 

			temp.addBreakForce(expPos, radius, power);		
		}
	}

	public void queuePedalUpFromPool(Vector3 pos, Quaternion rot, Vector3 expPos, float radius, float power) {
		if (PUPool.Count != 0) {
			GameObject PUtoPush = PUPool.Pop();
			PUtoPush.transform.position = pos;
			PUtoPush.transform.rotation = rot;
			BrokenCrateController temp = PUtoPush.GetComponent<BrokenCrateController>();
			temp.enabled = true;

			temp.addBreakForce(expPos, radius, power);		
		}
	}

	/// <summary>
	/// Returns null when the pool is empty, which is always the case in scenes where countTRCount
	/// returned 0.
	/// </summary>
	public GameObject queueThrowRockFromPool(Vector3 pos, Quaternion rot) {
		if (TRPool.Count != 0) {
			GameObject TRtoPush = TRPool.Pop();
			TRtoPush.transform.position = pos;
			TRtoPush.transform.rotation = rot;
			TRtoPush.GetComponent<ThrowRockBehaviour>().enabled = true;
			return TRtoPush;
		}
		return null;
	}

	public void queueNoteCrateLargerFromPool(Vector3 pos, Quaternion rot, bool addStuff, Vector3 expPos, float radius, float power) {
		if (NCLPool.Count != 0) {
			GameObject NCtoPush = NCLPool.Pop();
			NCtoPush.transform.position = pos;
			NCtoPush.transform.rotation = rot;
			BrokenCrateController temp = NCtoPush.GetComponent<BrokenCrateController>();
			temp.enabled = true;
			if (addStuff && gameMode != 2 && !inBossFight) {
				temp.addNotes();
			} 
			
			temp.addBreakForce(expPos, radius, power);		
		}
	}

	/// <summary>
	/// Has no empty check: it reuses the single checkpoint crate, so a second call before
	/// addCPBackToPool just moves the same object.
	/// </summary>
	public void queueCPCrateFromPool(Vector3 pos, Quaternion rot, Vector3 expPos, float radius, float power) {
		BCPCrate.transform.position = pos;
		BCPCrate.transform.rotation = rot;
		BCPCrate.SetActive(true);
		CPText.SetActive (true);
		CPText.transform.position = pos;
		CPText.GetComponent<CheckpointTextAnimation> ().startAnimation ();
		BCPCrate.GetComponent<BrokenCrateController>().addBreakForce(expPos, radius, power);		
	}
	
	/// <summary>
	/// The object is activated before it is placed, because dead crates are stored inactive.
	/// </summary>
	public void queueDeadCrateFromPool(Vector3 pos, Quaternion rot, Vector3 expPos, float radius, float power) {
		if (DCPool.Count != 0) {
			GameObject DCtoPush = DCPool.Pop();
			DCtoPush.SetActive(true);
			DCtoPush.transform.position = pos;
			DCtoPush.transform.rotation = rot;
			BrokenCrateController temp = DCtoPush.GetComponent<BrokenCrateController>();
			
			temp.addBreakForce(expPos, radius, power);
		}
	}
	
	/// <summary>
	/// Only records the position. The particle appears at the next processParticleDeadCratePool
	/// pass, within a quarter second.
	/// </summary>
	public void queueParticleDeadCrateFromPool(Vector3 pos) {
		waitForPoolPDC[currWaitForPoolPDCCount] = pos;
		currWaitForPoolPDCCount++;
	}
	
	public void addTRBackToPool(GameObject TRToPool) {
		TRToPool.GetComponent<ThrowRockBehaviour>().resetObject();
		TRPool.Push(TRToPool);
	}

	/// <summary>
	/// Resets and hides BCPCrate so queueCPCrateFromPool can show it again.
	/// </summary>
	public void addCPBackToPool(GameObject CPToPool) {
		BCPCrate.GetComponent<BrokenCrateController>().resetObject();
		BCPCrate.SetActive(false);
	}

	/// <summary>
	/// Both paths clear the note's state, park and unparent it, and push it back. Without an index
	/// the note is found with List.Remove; a note not in PNOutPool goes to CPC.DestroyObject
	/// instead of being pooled. With an index the caller must pass the note's own position in
	/// PNOutPool, as Update does.
	/// </summary>
	public void addNoteBackToPool(GameObject noteToPool, int indexOut = -1) {
		Transform t = noteToPool.transform;
		MusicNoteBehaviour mB = noteToPool.GetComponent<MusicNoteBehaviour>();
		if (indexOut == -1) {
			mB.enableShadow(true);
				
			mB.enabled = false;
				
			t.position = standardVect;
			t.parent = null;
			t.rotation = constNoteRot;				
				
			if (!PNOutPool.Remove(noteToPool)) {
				CPC.DestroyObject(noteToPool, 1);
			}
			else {
				PNPool.Push(noteToPool);
			}
		} else {
			mB.enableShadow(true);
			
			mB.enabled = false;
			
			t.position = standardVect;
			t.parent = null;
			t.rotation = constNoteRot;				
			
			PNPool.Push(noteToPool);
			PNOutPool.RemoveAt(indexOut);
		}
	}
	/// <summary>
	/// Small crates stay active but parked with their controller off, matching how Start created
	/// them.
	/// </summary>
	public void addNCBackToPool(GameObject NCToPool) {
		BrokenCrateController temp = NCToPool.GetComponent<BrokenCrateController> ();
		temp.resetObject ();
		temp.transform.position = standardVect;
		temp.enabled = false;
		NCPool.Push(NCToPool);
	}
	
	public void addPUBackToPool(GameObject PUToPool) {
		BrokenCrateController temp = PUToPool.GetComponent<BrokenCrateController> ();
		temp.resetObject ();
		temp.transform.position = standardVect;
		temp.enabled = false;
		PUPool.Push(PUToPool);
	}

	public void addAABackToPool(GameObject AAToPool) {
		ShootingArrow temp = AAToPool.GetComponent<ShootingArrow> ();
		temp.resetObject ();
		temp.enabled = false;
		temp.transform.position = standardVect;
		AAPool.Push(AAToPool);
	}

	public void addPSBackToPool(GameObject PSToPool) {
		PirateSwordBehaviour temp = PSToPool.GetComponent<PirateSwordBehaviour> ();
		temp.resetObject ();
		temp.enabled = false;
		temp.transform.position = standardVect;
		PSPool.Push(PSToPool);
	}
	public void addNCLBackToPool(GameObject NCLToPool) {
		BrokenCrateController temp = NCLToPool.GetComponent<BrokenCrateController> ();
		temp.resetObject ();
		temp.transform.position = standardVect;
		temp.enabled = false;
		NCLPool.Push(NCLToPool);
	}
	/// <summary>
	/// Dead crates are deactivated, matching how Start stores them.
	/// </summary>
	public void addDCBackToPool(GameObject DCToPool) {
		DCToPool.GetComponent <BrokenCrateController>().resetObject();
		DCToPool.SetActive(false);
		DCPool.Push(DCToPool);
	}
	public void addCNBackToPool(GameObject CNToPool) {
	}
	
	
	/// <summary>
	/// Finds the pool slot by instance ID, stops its particles and frees the slot; an object not in
	/// poolPDC is ignored.
	/// </summary>
	public void addPDCBackToPool(GameObject PDCToPool) {
		int id = PDCToPool.GetInstanceID ();
		for (int i = 0; i < poolPDCCount; i++) {
			if (id == poolPDC[i].GetInstanceID()) {
				poolPDC[i].particleSystem.Stop();
				poolPDC[i].SetActive (false);
				break;
			}
		}
	}



	/// <summary>
	/// Fills free slots from the end of the queue backwards. Requests left over when the slots run
	/// out are dropped, because the count is then reset to 0. For example, with three queued
	/// positions and one free slot, only waitForPoolPDC[2] is spawned.
	/// </summary>
	void processParticleDeadCratePool() {

		if (currWaitForPoolPDCCount == 0) {
			return;
		}
		for (int i = 0; i < poolPDCCount; i++) {
			if (!poolPDC [i].activeInHierarchy) {
				if (currWaitForPoolPDCCount != 0) {
					currWaitForPoolPDCCount--;
				}
				else {
					break;
				}
				GameObject PDCtoPush = poolPDC [i];
				PDCtoPush.SetActive (true);
				PDCtoPush.particleSystem.Play ();
				PDCtoPush.transform.position = waitForPoolPDC [currWaitForPoolPDCCount];
			}
		}
		if (currWaitForPoolPDCCount != 0) {
			currWaitForPoolPDCCount = 0;
		}
	}

	void LateUpdate() {
		timeWaitToProcess-=Time.deltaTime;
		if(timeWaitToProcess < 0) {
			timeWaitToProcess = 0.25f;
			processParticleDeadCratePool();
		}
	}

	/// <summary>
	/// All or nothing: if fewer than count notes are pooled, none are taken. The first note goes to
	/// a, the second to b and any further ones to c. Each is inserted at the front of PNOutPool,
	/// enabled and reset.
	/// </summary>
	public void queueNotesFromPool(int count, Vector3 a, Vector3 b, Vector3 c) {
		if (PNPool.Count < count) {
			return;
		}
		for (int i = 0; i < count; i++) {
			GameObject noteToPush = PNPool.Pop();
			// A destroyed note is already popped, so it leaves the pool for good and the remaining
			// notes of this call are skipped.
			if (!noteToPush) {
				break;
			}
			PNOutPool.Insert(0, noteToPush);
			if (i == 0) noteToPush.transform.position = a;
			else if (i == 1) noteToPush.transform.position = b;
			else noteToPush.transform.position = c;

			MusicNoteBehaviour mB = noteToPush.GetComponent<MusicNoteBehaviour> ();
			mB.setSoloNote(false);
			mB.enabled = true;
			noteToPush.collider.enabled = true;
			
			mB.resetPositions (true);
		}
	} 

	/// <summary>
	/// Enables the collider and behaviour of a pooled arrow, or returns null when none are left.
	/// </summary>
	public GameObject queueArrowFromPool(Vector3 pos) {
		if (AAPool.Count != 0) {
			GameObject AAtoPush = AAPool.Pop ();
			AAtoPush.transform.position = pos;
			ShootingArrow temp = AAtoPush.GetComponent<ShootingArrow>();
			AAtoPush.collider.enabled = true;
			temp.enabled = true;
			return AAtoPush;
		}
		return null;
	}


	public GameObject queueSwordFromPool(Vector3 pos) {
		if (PSPool.Count != 0) {
			GameObject PStoPush = PSPool.Pop ();
			PStoPush.transform.position = pos;
			PirateSwordBehaviour temp = PStoPush.GetComponent<PirateSwordBehaviour>();
			temp.collider.enabled = true;
			temp.enabled = true;
			temp.calculateShadow ();
			return PStoPush;
		}
		return null;
	}


	/// <summary>
	/// Returns every handed-out note, and also clears its collected flag. i holds the starting
	/// count while index 0 is removed each time.
	/// </summary>
	public void refreshNotePool() {
		for (int i = PNOutPool.Count, j = 0; j < i; j++) {
			MusicNoteBehaviour mB = PNOutPool[0].GetComponent<MusicNoteBehaviour> ();
			mB.enableShadow (true);
			mB.setCollected (false);
			mB.enabled = false;
			PNOutPool[0].transform.position = standardVect;
			PNOutPool[0].transform.parent = null;
			PNOutPool[0].transform.rotation = constNoteRot;
			PNPool.Push (PNOutPool[0]);
			PNOutPool.RemoveAt (0);
		}
	}

	/// <summary>
	/// Unlike queueNotesFromPool, it leaves the behaviour disabled and calls resetPositions(false);
	/// the caller places the note.
	/// </summary>
	public GameObject getDirectNoteFromPool() {
		if (PNPool.Count == 0) {
			return null;
		}
		GameObject noteToPush = PNPool.Pop ();
		PNOutPool.Insert (0, noteToPush);
		MusicNoteBehaviour mB = noteToPush.GetComponent<MusicNoteBehaviour> ();
		mB.enabled = false;
		mB.setSoloNote(false);
		noteToPush.collider.enabled = true;
		mB.resetPositions (false);
		return noteToPush;
	}

	/// <summary>
	/// Sets children and grandchildren, then obj itself; deeper descendants are not changed
	/// directly.
	/// </summary>
	private void setActiveAll(GameObject obj, bool isActive) {
		foreach (Transform C1 in obj.transform) {	
		foreach (Transform C2 in C1) {
		C2.gameObject.SetActive(isActive);
		}
		C1.gameObject.SetActive(isActive);
		}	
		
		obj.SetActive(isActive);
	}
}
