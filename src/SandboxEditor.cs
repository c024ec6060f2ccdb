/*
 * Runs a touch-driven level editor. On start it clears crates and most non-collider objects from
 * the loaded scene. It then lets the player place crates, a player start and flower enemies on a
 * 0.25-unit grid, delete or tweak them, fly the editor camera with two on-screen sticks, and save
 * or play the result. Update reads the first touch each frame and hit-tests the IMGUI buttons that
 * OnGUI draws, using the same Rects in top-left screen coordinates; if no button is hit, it
 * raycasts into the scene. A tap moves the planeSelect marker as a preview; a touch that begins on
 * the marker becomes a drag, and on release doActionOnSelection applies the current tool to the
 * marker or to every grid cell the drag spans. saveLevel writes one BinaryFormatter record per
 * placed object to savedLevel.dat, ending with a type -2 record.
 */
using UnityEngine;
using System.Collections.Generic;

using System.IO;
using System.Linq;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
	

public class SandboxEditor : MonoBehaviour {

	/// <summary>
	/// directionVector is the camera move direction built from the left stick and rotateVector the
	/// turn input from the right stick, each component in -1..1 before the camera code reshapes
	/// them.
	/// </summary>
	Vector3 directionVector,rotateVector;
	/// <summary>
	/// Pixel offsets of the drawn stick knobs from their rest centre, clamped to
	/// cameraMoveSensitivity so each knob stays within that radius.
	/// </summary>
	Vector2 stickMove,stickRotate;
	/// <summary>
	/// Read from PlayerPrefs "moveSensitivity" (default 90); it is the stick radius in pixels at
	/// which input reaches full strength.
	/// </summary>
	float cameraMoveSensitivity;

	public Texture2D noteCrate,deadCrate,magicCrate,metalCrate,CPCrate,trashTex,moveCameraTex,joypadMove,playerHeadTex,menuTex,boxMenuTex,selectCircleTex;
	public GUISkin realSkin;

	/// <summary>
	/// Root object picked with the select tool (12); the properties menu reads and writes its
	/// settings.
	/// </summary>
	GameObject selectedObject;
	/// <summary>
	/// All Rects are in GUI coordinates (origin top-left) and built once in Awake from screen
	/// fractions; Update hit-tests the same Rects that OnGUI draws.
	/// </summary>
	Rect backgroundRect,trashRect,noteCrateRect,deadCrateRect,magicCrateRect,metalCrateRect,CPCrateRect,moveCameraRect,joypadMoveRect,selectToolRect,joypadStickRect,joypadRotateRect,joypadRotateStickRect,playerHeadRect,menuBackgroundRect,saveLevelRect,playLevelRect,menuRect,boxMenuRect,boxMenuBackgroundRect,enemyMenuBackgroundRect,mageEnemyRect,flowerEnemyRect,enemyMenuRect,levelSettingsRect,propertiesBackgroundRect,moveObjectDownRect,moveObjectDownRectFix;
	public Texture2D propertiesBackgroundTex;

	Rect backPropertiesRect;
	public Texture2D backPropertiesTex;

	public Texture2D selectToolTex;
	
	Rect kinematicSettingsRect,propertiesCheckboxKinematicRect,propertiesCheckKinematicRect,moveObjectUpRect;
	Rect propertiesFlowerDistAttackRect,propertiesFlowerTimeAwakeRect;
	/// <summary>
	/// Holds the flower values being edited: index 0 is distAttack and index 1 speedSleep; only
	/// those two slots are used.
	/// </summary>
	float[] selectValuesInfo;

	Rect propertiesFlowerDistAttackTextRect,propertiesFlowerTimeAwakeTextRect;

	public Texture2D checkboxTex,checkTex;

	public Texture2D backgroundMenuTex,saveLevelTex,playLevelTex, enemyMenuTex,flowerEnemyTex,mageEnemyTex,levelSettingsTex,moveObjectUpTex;

	public GameObject noteCrateObj,deadCrateObj,magicCrateObj,metalCrateObj,CPCrateObj,flowerEnemyObj,mageEnemyObj,playerObj;

	public GameObject planeSelect,editorCamera;

	/// <summary>
	/// selectedObjType is 1 for a crate and 2 for a flower, -1 before anything is picked.
	/// currentSelected is the active tool: 1-5 the note, dead, magic, metal and CP crates, 6
	/// delete, 7 player, 8 menu, 9 enemy menu, 10 flower, 11 mage, 12 select.
	/// </summary>
	int selectedObjType = -1, currentSelected = 1;
	/// <summary>
	/// actionDone is set when a touch begins on the planeSelect marker, meaning the release applies
	/// the tool instead of just moving the preview.
	/// </summary>
	bool enemyFlowerMenu,actionDone;

	/// <summary>
	/// One candidate placement: a grid position and rotation, plus the object found there in delete
	/// mode and the selection type code.
	/// </summary>
	struct PlaceTransform{
		public Vector3 pos;
		public Quaternion rot;
		public GameObject selectedObj;
		public int objType;

		/// <summary>
		/// The argument is ignored; the constructor sets objType to -1 rather than the default 0
		/// and clears the other fields.
		/// </summary>
		public PlaceTransform(int a){
			pos = Vector3.zero;
			rot = Quaternion.identity;
			objType = -1;
			selectedObj = null;
		}
	}

	/// <summary>
	/// Pins the planeSelect marker on top of a freshly placed object, offset by extraPos, for as
	/// long as that object exists.
	/// </summary>
	struct planeFixed{
		public bool fixedPlane;
		public Vector3 extraPos;
		public Transform trans;
	}
	planeFixed selectPlaneFixed;

	/// <summary>
	/// Screen points (bottom-left origin) where a drag on the marker began and where it currently
	/// is; Vector2.zero means unset, which updateMultipleSelect treats as no drag.
	/// </summary>
	Vector2 startTouchFixed,endTouchFixed;

	/// <summary>
	/// listSelects holds the grid cells of the current drag and listPlaneSelects the marker copies
	/// shown on them, one per cell.
	/// </summary>
	List<PlaceTransform> listSelects;
	List<GameObject> listPlaneSelects;

	/// <summary>
	/// Rebuilt on each save, with one record per saved object.
	/// </summary>
	public List<generalObject> allSavedObjects;

	/// <summary>
	/// State of the "Can float ?" checkbox, copied into the crate's Rigidbody.isKinematic when the
	/// properties menu commits.
	/// </summary>
	bool isFirstChecked;

	/// <summary>
	/// Object under the delete marker after the last single-tap preview; used when delete is
	/// applied without a drag.
	/// </summary>
	GameObject removeableObject;

	void Awake(){
		// Unless alwaysUseSandbox is set, the editor only runs when PlayerPrefs "useSandbox" is
		// nonzero; otherwise the whole SandboxCreator object is removed and setup stops.
		if(!alwaysUseSandbox) if(PlayerPrefs.GetInt("useSandbox",0) == 0){
			Destroy(GameObject.Find("SandboxCreator"));
			return;
		}

		// Crates go first, then everything else except level geometry, so a reload below starts
		// from an empty board.
		deleteAllCrates();
		deleteRestOfObjects();

		// reloadLevel is a one-shot flag: it asks the SandboxLoader to bring the saved objects
		// back, and it is cleared right after.
		if(PlayerPrefs.GetInt("reloadLevel",0) == 1){
			Debug.Log("Reloading own level ...");
			GameObject.Find("SandboxLoader").GetComponent<OwnLevelLoader>().loadOwnObjects();
		}

		PlayerPrefs.SetInt("reloadLevel",0);

		// Tagging the editor camera MainCamera makes Camera.main, used by every raycast here,
		// refer to it.
		GameObject.Find("EditorCamera").tag = "MainCamera";
		listSelects = new List<PlaceTransform>();
		listPlaneSelects = new List<GameObject>();
		allSavedObjects = new List<generalObject>();

		selectValuesInfo = new float[5];

		// Screen.height / 8 and similar are integer divisions. On an 800x480 screen the crate
		// buttons sit at y 60, 120, 180, 240 and 300, each 100x60.
		backgroundRect = new Rect(-Screen.width / 10,0,Screen.width * 1.3f,Screen.height / 7.5f);

		noteCrateRect = new Rect(0,Screen.height / 8,Screen.width / 8,Screen.height / 8);
		deadCrateRect = new Rect(0,2 * (Screen.height / 8),Screen.width / 8,Screen.height / 8);
		magicCrateRect = new Rect(0,3 * (Screen.height / 8),Screen.width / 8,Screen.height / 8);
		metalCrateRect = new Rect(0,4 * (Screen.height / 8),Screen.width / 8,Screen.height / 8);
		CPCrateRect = new Rect(0,5 * (Screen.height / 8),Screen.width / 8,Screen.height / 8);

		trashRect = new Rect(4.5f * Screen.width / 8,0,Screen.width / 12,Screen.height / 12);
		moveCameraRect = new Rect(trashRect.x + Screen.width / 12,0,Screen.width / 12,Screen.height / 12);
		playerHeadRect = new Rect(Screen.width / 8,(Screen.height / 8) + 2 * (Screen.height / 6.5f),Screen.width / 8,Screen.height / 6.5f);

		joypadMoveRect = new Rect(Screen.width / 15,Screen.height - Screen.height / 1.88f,Screen.width / 5,Screen.height / 2.5f);
		joypadStickRect = new Rect(Screen.width/ 9.5f,Screen.height - Screen.height/2.3f,Screen.width/8.58f,Screen.height/4.43f);

		joypadRotateRect = new Rect((Screen.width / 1.5f) + Screen.width / 15,Screen.height - Screen.height / 1.88f,Screen.width / 5,Screen.height / 2.5f);
		joypadRotateStickRect = new Rect((Screen.width / 1.5f) + Screen.width / 9.5f,Screen.height - Screen.height/2.3f,Screen.width/8.58f,Screen.height/4.43f);

		menuRect = new Rect(7.1f* Screen.width / 8,0,Screen.width / 10,Screen.height / 8);
		boxMenuRect = new Rect(0,0,Screen.width / 8,Screen.height / 8);

		enemyMenuRect = new Rect(Screen.width / 8,0,Screen.width / 8,Screen.height / 8);
		enemyMenuBackgroundRect = new Rect(Screen.width / 8,-Screen.height / 10,Screen.width / 8,Screen.height / 1.5f);
		flowerEnemyRect = new Rect(Screen.width / 8,Screen.height / 8,Screen.width / 8,Screen.height / 6.5f);
		mageEnemyRect = new Rect(Screen.width / 8,(Screen.height / 8) + (Screen.height / 6.5f),Screen.width / 8,Screen.height / 6.5f);

		boxMenuBackgroundRect = new Rect(0,-Screen.height / 10,Screen.width / 8,Screen.height / 1.5f);
		menuBackgroundRect = new Rect(7.1f* Screen.width / 8,-Screen.height / 10,Screen.width / 10,Screen.height / 1.5f);

		saveLevelRect = new Rect(7.1f* Screen.width / 8,Screen.height / 8,Screen.width / 12,Screen.height / 9);
		playLevelRect = new Rect(7.1f* Screen.width / 8,2 * Screen.height / 8,Screen.width / 12,Screen.height / 9);

		
		moveObjectUpRect = new Rect(6f * Screen.width / 8,0,Screen.width/8,Screen.height/16);
		// Covers the same band as moveObjectDownRectFix but with negative height, so OnGUI draws
		// the up-arrow texture upside down; touch tests use the Fix rect, whose height is
		// positive.
		moveObjectDownRect = new Rect(6f * Screen.width / 8,(Screen.height / 16) + (Screen.height / 16),Screen.width/8,-Screen.height/16);
		moveObjectDownRectFix = new Rect(6f * Screen.width / 8,(Screen.height / 16),Screen.width/8,Screen.height/16);


		propertiesFlowerDistAttackTextRect = new Rect(Screen.width / 2 - Screen.width / 3,Screen.height / 2 - Screen.height /4,Screen.width /4,Screen.height / 5);
		propertiesFlowerDistAttackRect = new Rect(Screen.width / 2,Screen.height / 2 - Screen.height /4,Screen.width /4,Screen.height / 16);

		propertiesFlowerTimeAwakeTextRect = new Rect(Screen.width / 2 - Screen.width / 3,Screen.height / 2,Screen.width /4,Screen.height / 5);
		propertiesFlowerTimeAwakeRect = new Rect(Screen.width / 2,Screen.height / 2,Screen.width /4,Screen.height / 16);

		propertiesBackgroundRect = new Rect(-Screen.width / 10,Screen.height / 7.5f,Screen.width * 1.3f,Screen.height * 1.3f);
		backPropertiesRect = new Rect(Screen.width - Screen.width / 8,Screen.height - Screen.height / 8,Screen.width / 8,Screen.height / 8);

		kinematicSettingsRect = new Rect(Screen.width / 2 - Screen.width / 4,Screen.height /2,Screen.width / 4,Screen.height / 8);
		propertiesCheckboxKinematicRect = new Rect(Screen.width / 2,Screen.height /2,Screen.width / 6,Screen.height / 6);
		propertiesCheckKinematicRect = new Rect(Screen.width / 2,Screen.height /2,Screen.width / 10,Screen.height / 10);

		levelSettingsRect = new Rect(2 * Screen.width / 8,0,Screen.width / 8,Screen.height / 8);
		
		selectToolRect = new Rect(3 * Screen.width / 8,0,Screen.width / 8,Screen.height / 8);

		cameraMoveSensitivity = PlayerPrefs.GetInt("moveSensitivity",90);
	}
	
	/// <summary>
	/// Destroys Player, Notes and Treasure objects and anything with a legacy Animation component.
	/// Of the rest, it keeps children of SandboxCreator, SwingPack, Particles and Props, the named
	/// helper objects and anything with a collider, and destroys everything else.
	/// </summary>
	void deleteRestOfObjects(){
		GameObject[] allObj = FindObjectsOfType(typeof(GameObject)) as GameObject[];
		for(int i=0;i < allObj.Length;i++){
			if(allObj[i].CompareTag("Player") || allObj[i].animation || allObj[i].CompareTag("Notes") || allObj[i].CompareTag("Treasure")){
				Destroy(allObj[i]);
			}else if(allObj[i].transform.root.gameObject.name == "SandboxCreator" || allObj[i].name == "SwingPack" || allObj[i].transform.root.gameObject.name == "SwingPack" || allObj[i].name == "SandboxLoader" || allObj[i].transform.root.gameObject.name == "Particles" || allObj[i].name == "Particles" || allObj[i].name == "_LOADING" || allObj[i].name == "AllDeadCrates" || allObj[i].collider || allObj[i].transform.root.gameObject.name == "Props" || allObj[i].name == "EndCrystal"){

			}else{
				Destroy(allObj[i]);
			}
		}
	}

	/// <summary>
	/// Removes every object carrying one of the five crate tags.
	/// </summary>
	void deleteAllCrates(){
		GameObject[] allObj = FindObjectsOfType(typeof(GameObject)) as GameObject[];
		for(int i=0;i < allObj.Length;i++){
			if(allObj[i].CompareTag("Crates") || allObj[i].CompareTag("DeadCrate") || allObj[i].CompareTag("CPCrate") || allObj[i].CompareTag("MetalCrate") || allObj[i].CompareTag("MagicCrate")){
				Destroy(allObj[i]);
			}
		}
	}

	bool hasPlayer,openMenu,openEnemyMenu,openPropertiesMenu;
	public bool alwaysUseSandbox;
	
	
	/// <summary>
	/// Each frame: the Pause button leaves the editor, then the pinned marker and camera sticks
	/// update, then the first touch is handled by phase, and finally the drag preview is rebuilt.
	/// </summary>
	void Update () {
		if(Input.GetButtonDown("Pause")){
			// Leaving goes through the Loading scene with levelNum 3 and no level name; _LOADING
			// is kept alive across the scene load so it can carry these values.
			GameObject.Find("_LOADING").GetComponent<LoadingData>().levelName = string.Empty;
			GameObject.Find("_LOADING").GetComponent<LoadingData>().levelNum = 3;
			GameObject.Find("_LOADING").GetComponent<LoadingData>().showAd = false;
			DontDestroyOnLoad(GameObject.Find("_LOADING"));
			Application.LoadLevel("Loading");
		}

		updateFixedPlane();

		if(enableMove){
			updateMoveCamera();
		}

		// Without a touch, the drag preview from the last frame stays as it is, since the rebuild
		// at the end is skipped.
		if(Input.touchCount == 0) return;

		Touch touch = Input.GetTouch(0);
		Vector2 touchPos = new Vector2(touch.position.x,touch.position.y);
		// Touch positions have their origin at bottom-left while GUI Rects use top-left, so button
		// tests flip y; scene raycasts use the unflipped point.
		Vector2 touchPosInv = new Vector2(touch.position.x,Screen.height - touch.position.y);
		Ray touchRay = Camera.main.ScreenPointToRay(touchPos);
		RaycastHit touchHit;
		
		// ~(1<<20) casts against every layer except 20. The Punt object follows the touched
		// surface, lifted 0.03 to sit just above it.
		if(Physics.Raycast (touchRay,out touchHit,20f,~(1<<20))){
			GameObject.Find("Punt").transform.position = touchHit.point + new Vector3(0,0.03f,0);
		}
		
		switch(touch.phase){
		// On release the first matching branch wins, so menu items only count while their menu is
		// open, and the scene is only acted on when no button was hit.
		case TouchPhase.Ended:{
			// A drag's end point is also taken at release, so the action uses the final finger
			// position.
			if(!enableMove && actionDone){
				endTouchFixed = touchPos;
			}
			if(openBoxMenu && noteCrateRect.Contains(touchPosInv)){
				enableMove = false;
				openEnemyMenu = false;
				currentSelected = 1;
				planeSelect.renderer.material.color = Color.green;
			}else if(openBoxMenu && deadCrateRect.Contains(touchPosInv)){
				enableMove = false;
				openEnemyMenu = false;
				currentSelected = 2;
				planeSelect.renderer.material.color = Color.green;
			}else if(openBoxMenu && magicCrateRect.Contains(touchPosInv)){
				enableMove = false;
				openEnemyMenu = false;
				currentSelected = 3;
				planeSelect.renderer.material.color = Color.green;
			}else if(openBoxMenu && metalCrateRect.Contains(touchPosInv)){
				enableMove = false;
				openEnemyMenu = false;
				currentSelected = 4;
				planeSelect.renderer.material.color = Color.green;
			}else if(openBoxMenu && CPCrateRect.Contains(touchPosInv)){
				enableMove = false;
				openEnemyMenu = false;
				currentSelected = 5;
				planeSelect.renderer.material.color = Color.green;
			}else if(selectedObject != null && currentSelected == 12 && levelSettingsRect.Contains(touchPosInv)){
				changeSettingsForObject();
				openSettingsForObject();
			}else if(openPropertiesMenu && backPropertiesRect.Contains(touchPosInv)){
				changeSettingsForObject();
				openPropertiesMenu = false;
				cratesMenu = false;
				enemyFlowerMenu = false;
			}else if(openPropertiesMenu && cratesMenu && propertiesCheckboxKinematicRect.Contains(touchPosInv)){
				isFirstChecked = !isFirstChecked;
			}else if(moveObjectUpRect.Contains(touchPosInv)){
				if(selectedObject != null && selectedObjType == 1)
					if(selectedObject.rigidbody.isKinematic)
						selectedObject.transform.position += new Vector3(0,0.1f,0);
			}else if(moveObjectDownRectFix.Contains(touchPosInv)){
				if(selectedObject != null && selectedObjType == 1)
					if(selectedObject.rigidbody.isKinematic)
						selectedObject.transform.position -= new Vector3(0,0.1f,0);
			}else if(boxMenuRect.Contains(touchPosInv)){//opened box menu
				openBoxMenu = !openBoxMenu;
				enableMove = false;
				openEnemyMenu = false;
			}else if(trashRect.Contains(touchPosInv)){
				enableMove = false;
				currentSelected = 6;
				openEnemyMenu = false;
				planeSelect.renderer.material.color = Color.red;
			}else if(openEnemyMenu && playerHeadRect.Contains(touchPosInv)){
				enableMove = false;
				openMenu = false;
				openBoxMenu = false;
				currentSelected = 7;
				planeSelect.renderer.material.color = Color.green;
			}else if(moveCameraRect.Contains(touchPosInv)){
				enableMove = !enableMove;
				openBoxMenu = false;
				openEnemyMenu = false;
				openMenu = false;
			}else if(menuRect.Contains(touchPosInv)){
				currentSelected = 8;
				enableMove = false;
				openEnemyMenu = false;
				openMenu = !openMenu;
			}else if(enemyMenuRect.Contains(touchPosInv)){
				currentSelected = 9;
				openEnemyMenu = !openEnemyMenu;
				openBoxMenu = false;
				enableMove = false;
			}else if(openEnemyMenu && flowerEnemyRect.Contains(touchPosInv)){
				currentSelected = 10;
				planeSelect.renderer.material.color = Color.green;
			}else if(openEnemyMenu && mageEnemyRect.Contains(touchPosInv)){
				currentSelected = 11;
				planeSelect.renderer.material.color = Color.green;
			}else if(selectToolRect.Contains(touchPosInv)){
				enableMove = false;
				openEnemyMenu = false;
				openMenu = false;
				openPropertiesMenu = false;
				currentSelected = 12;
				planeSelect.renderer.material.color = Color.blue;
			}else  if(openMenu && saveLevelRect.Contains(touchPosInv)){
				saveLevel();
			}else if(openMenu && playLevelRect.Contains(touchPosInv)){
				saveLevel();
				playLevel();
			}else if(!actionDone && !openPropertiesMenu && !enableMove){//not used any object
				showPlaceOnSelection(currentSelected,touchPos);
			}else if((actionDone) && !enableMove){	//used object
				updateMultipleSelect(currentSelected == 6);
				doActionOnSelection(currentSelected,touchPos);
			}
			// Clearing both points makes the rebuild at the end of Update drop the preview cells.
			startTouchFixed = Vector3.zero;
			endTouchFixed = Vector3.zero;
		}break;
		case TouchPhase.Began:{
			if(enableMove || openPropertiesMenu){
				
			}else{
				// Unpinning the marker lets it follow the finger again. A touch that starts on the
				// marker begins a drag; any other touch moves the preview instead.
				selectPlaneFixed.fixedPlane = false;
				actionDone = hasSelectedPlane(touchPos);
				if(!actionDone){
					showPlaceOnSelection(currentSelected,touchPos);
				}else{
					startTouchFixed = touchPos;
				}
			}
		}break;
		case TouchPhase.Moved:
		case TouchPhase.Stationary:{
			if(enableMove || openPropertiesMenu){
				
			}else{
				if(!actionDone){
					showPlaceOnSelection(currentSelected,touchPos);
				}else{
					endTouchFixed = touchPos;
				}
			}
		}break;
		}

        // Runs every frame with a touch, destroying and recreating the cell markers between the
        // current drag points.
        updateMultipleSelect(currentSelected == 6);
	}

	/// <summary>
	/// Writes the edited values back into the selected object. It does nothing unless a crate or
	/// flower properties submenu is open, so it can be called before toggling.
	/// </summary>
	void changeSettingsForObject(){
		if(!cratesMenu && !enemyFlowerMenu)
			return;
		
		switch(selectedObjType){
		case 1: {//crates
			if(selectedObject != null)
			selectedObject.rigidbody.isKinematic = isFirstChecked;
		}break;
		case 2:{//flower
			if(selectedObject != null){
				// selectValuesInfo is kept in world units; OnGUI shows and parses it scaled by
				// 100.
				selectedObject.GetComponent<FlowerEnemyBehaviour>().distAttack = selectValuesInfo[0];
				selectedObject.GetComponent<FlowerEnemyBehaviour>().speedSleep = selectValuesInfo[1];
			}
		}break;
		}
	}

	/// <summary>
	/// Callers save first; these flags tell the next scene to load the player's own level instead
	/// of opening the editor.
	/// </summary>
	void playLevel(){
		GameObject.Find("_LOADING").GetComponent<LoadingData>().levelName = "Level1Android";
		GameObject.Find("_LOADING").GetComponent<LoadingData>().levelNum = 6;
		GameObject.Find("_LOADING").GetComponent<LoadingData>().showAd = false;
		PlayerPrefs.SetInt("useSandbox",0);
		PlayerPrefs.SetInt("useOwnLevel",1);
		DontDestroyOnLoad(GameObject.Find("_LOADING"));
		Application.LoadLevel("Loading");
	}

	/// <summary>
	/// Returns the Rect's centre minus the point, so a point right of and above the centre (GUI y
	/// grows downward) gives negative x and positive y.
	/// </summary>
	Vector2 subtractRect(Vector2 vect,Rect rect){
		Vector2 rectCenter = new Vector2(rect.x + rect.width/2,rect.y + rect.height/2);
		return rectCenter- vect;
	}

	/// <summary>
	/// Toggles the properties menu for the selected object and loads its current values into the
	/// editing state; the caller ensures selectedObject is set.
	/// </summary>
	void openSettingsForObject(){
		switch(selectedObjType){
		case 1:{//crates
			enableMove = false;
			openEnemyMenu = false;
			openMenu = false;
			openPropertiesMenu = !openPropertiesMenu;
			cratesMenu = openPropertiesMenu;
			if(selectedObject.rigidbody.isKinematic){
				isFirstChecked = true;
			}else{
				isFirstChecked = false;
			}
		}break;
		case 2: {//flower
			enableMove = false;
			openEnemyMenu = false;
			openMenu = false;
			openPropertiesMenu = !openPropertiesMenu;
			enemyFlowerMenu = openPropertiesMenu;
			selectValuesInfo[0] = selectedObject.GetComponent<FlowerEnemyBehaviour>().distAttack;
			selectValuesInfo[1] = selectedObject.GetComponent<FlowerEnemyBehaviour>().speedSleep;
			Debug.Log(selectValuesInfo[0] + "," + selectValuesInfo[1]);
		}break;
		}
	}

	/// <summary>
	/// Only one touch is read: a finger on the left half drives the move stick, one on the right
	/// half the rotate stick, and the other stick is zeroed that frame.
	/// </summary>
	void updateMoveCamera(){
		if(Input.touchCount == 0) return;
		
		bool resetSticksLeft = false;
		bool resetSticksRight = false;
		//get one finger
		Touch touch = Input.GetTouch(0);
		Vector2 touchPosInv = new Vector2(touch.position.x,Screen.height - touch.position.y);

		switch(touch.phase){
		case TouchPhase.Began:{
			if(touch.position.x < Screen.width / 2){
				directionVector = Vector3.zero;
				resetSticksLeft = true;
			}else{
				rotateVector = Vector3.zero;
				
				resetSticksRight = true;
			}
			
		}break;
		case TouchPhase.Moved:
		case TouchPhase.Stationary:{
			if(touch.position.x < Screen.width / 2){
				resetSticksLeft = true;
				
				// Example with sensitivity 90: a finger 45 pixels right of the stick centre gives
				// tempCenter (-45, 0), scaled to (-0.5, 0), so directionVector becomes (0.5, 0,
				// 0).
				Vector2 tempCenter = subtractRect(touchPosInv,joypadStickRect);
				stickMove = tempCenter;
				if(stickMove.magnitude > cameraMoveSensitivity)
					stickMove = stickMove.normalized * cameraMoveSensitivity;
				
				if(tempCenter.magnitude<cameraMoveSensitivity){
					tempCenter /= cameraMoveSensitivity;
				}else{
					tempCenter = tempCenter.normalized;
				}
				
				
				// x is negated so that moving the finger right gives positive x; y is already
				// positive for a finger above the centre.
				directionVector = new Vector3(-tempCenter.x,tempCenter.y,0);
			}else{
				resetSticksRight = true;
				
				Vector2 tempCenter = subtractRect(touchPosInv,joypadRotateStickRect);
				stickRotate = tempCenter;
				if(stickRotate.magnitude > cameraMoveSensitivity)
					stickRotate = stickRotate.normalized * cameraMoveSensitivity;
				
				if(tempCenter.magnitude<cameraMoveSensitivity){
					tempCenter /= cameraMoveSensitivity;
				}else{
					tempCenter = tempCenter.normalized;
				}
				rotateVector = new Vector3(-tempCenter.x,tempCenter.y,0);
			}
		}break;
		}

		// Ended or cancelled touches set neither flag, so both sticks snap back to rest.
		if(!resetSticksLeft){
			directionVector = Vector3.zero;
			stickMove = Vector2.zero;
		}

		if(!resetSticksRight){
			rotateVector = Vector3.zero;
			stickRotate = Vector2.zero;
		}

		// Keeps the direction but squares its length, capped at 1, for finer control near the
		// centre: length 0.5 becomes 0.25.
		if (directionVector != Vector3.zero) {
			var directionLength = directionVector.magnitude;
			directionVector = directionVector / directionLength;
			directionLength = Mathf.Min(1.0f, directionLength);
			directionLength = directionLength * directionLength;
			directionVector = directionVector * directionLength;
		}
		
		// The stick vector is turned into camera space, then rotated by the turn that takes the
		// camera's backward axis onto this object's up axis. The camera then moves by the result
		// divided by 3.5 each frame.
		directionVector = editorCamera.transform.rotation * directionVector;
		var rotation            = Quaternion.FromToRotation(-editorCamera.transform.forward, transform.up);
		directionVector       = rotation * directionVector;
		
		editorCamera.transform.position += directionVector / 3.5f;

		// The turn ignores mostly vertical stick input, because x must exceed half the stick
		// magnitude. So (0.4, 0.9) gives no turn, while (0.9, 0.4) turns 5.4 degrees per frame
		// about y.
		if(Mathf.Abs(rotateVector.x * 2f) < rotateVector.magnitude){
			rotateVector.x = 0;
		}

		editorCamera.transform.Rotate(0,rotateVector.x * 6f,0);
	}

	/// <summary>
	/// Destroys the marker copies listed in listPlaneSelects.
	/// </summary>
	void clearPlaneSelection(){
        for (int i = 0; i < listPlaneSelects.Count; i++){
            Destroy(listPlaneSelects[i]);
        }
	}

	/// <summary>
	/// Fills listSelects with every 0.25-unit grid cell in the XZ rectangle spanned by the two drag
	/// points and places a marker copy on each. The CP crate and player tools never get a
	/// rectangle.
	/// </summary>
	void updateMultipleSelect(bool savePointedObjects){
        clearPlaneSelection();
        listSelects.Clear();

        if (startTouchFixed == Vector2.zero || endTouchFixed == Vector2.zero || currentSelected == 5 || currentSelected == 7)
        {
            return;
        }
		Ray touchStartRay = Camera.main.ScreenPointToRay(startTouchFixed);
		RaycastHit hitStart;

		Ray touchEndRay = Camera.main.ScreenPointToRay(endTouchFixed);
		RaycastHit hitEnd;

		PlaceTransform start,end;

        if (Physics.Raycast(touchStartRay, out hitStart, 20f, ~(1 << 20)))
        {
            // Both ends are snapped through the crate placement rules; a rejected end (pos zero)
            // cancels the rectangle.
            start = checkPossibleCrate(hitStart);
            if (start.pos == Vector3.zero)
                return;
        }else{
            return;
        }

        if (Physics.Raycast(touchEndRay, out hitEnd, 20f, ~(1 << 20)))
        {
            end = checkPossibleCrate(hitEnd);
            if (end.pos == Vector3.zero)
                return;
        }else{
            return;
        }

        Vector3 diff = new Vector3(start.pos.x - end.pos.x, 0, start.pos.z - end.pos.z);
        
        // A drag that stays in one cell yields no cells, so the action falls back to the single
        // marker position.
        if (diff == Vector3.zero) return;

        float multX, multZ;
        if (diff.x > 0)
            multX = 1;
        else
            multX = -1;

        if (diff.z > 0)
            multZ = 1;
        else
            multZ = -1;
        // multX and multZ are the signs of start minus end, so the loops walk from the start cell
        // toward the end one. Example: start x 1.125 and end x 0.625 give diff.x 0.5 and cells at
        // 1.125, 0.875 and 0.625; every cell keeps the start height.
        for (float x = 0; x <= multX * diff.x; x += 0.25f)
        {
            for (float z = 0; z <= multZ * diff.z; z += 0.25f)
            {
                PlaceTransform tempPT = new PlaceTransform(0);

                Vector3 actPos = start.pos - new Vector3(multX * x, 0, multZ * z);

                tempPT.pos = actPos;
                tempPT.rot = Quaternion.identity;

                if (savePointedObjects)
                {
                    RaycastHit tempHit;
                    // In delete mode a ray goes down from each cell, skipping layers 20 and 17,
                    // and keeps the hit object only if allowDeletion accepts it.
                    if (Physics.Raycast(actPos, Vector3.down, out tempHit, 20f, ~(1 << 20 | 1 << 17)))
                    {
                        if (allowDeletion(tempHit.collider.gameObject))
                        {
                            tempPT.selectedObj = tempHit.collider.gameObject;
                        }
                        else
                        {
                            tempPT.selectedObj = null;
                        }
                    }
                    else
                    {
                        tempPT.selectedObj = null;
                    }
                }
                else
                {
                    tempPT.selectedObj = null;
                }

                listSelects.Add(tempPT);
                listPlaneSelects.Add((GameObject)Instantiate(planeSelect, actPos, Quaternion.identity));
            }
        }
	}
    /// <summary>
    /// True for objects tagged as one of the crates, Player or EnemyFlower; these are what a delete
    /// rectangle may remove.
    /// </summary>
    bool allowDeletion(GameObject rayObj)
    {
        GameObject thisObj = rayObj;
        if (thisObj.CompareTag("Crates") || thisObj.CompareTag("DeadCrate") || thisObj.CompareTag("CPCrate") || thisObj.CompareTag("MetalCrate") || thisObj.CompareTag("MagicCrate") || thisObj.CompareTag("Player") || thisObj.CompareTag("EnemyFlower"))
        {
            return true;
        }

        return false;
    }
	
	/// <summary>
	/// Casts against all layers within 20 units and reports whether the first hit is the object
	/// named exactly planeSelect.
	/// </summary>
	bool hasSelectedPlane(Vector2 touchPos){
		Ray touchRay = Camera.main.ScreenPointToRay(touchPos);
		RaycastHit touchHit;
		if(!Physics.Raycast(touchRay,out touchHit,20f)) return false;

		if(touchHit.collider.gameObject.name != "planeSelect"){
			return false;
		}

		return true;
	}

	/// <summary>
	/// Keeps the marker on the pinned object; a destroyed object compares as null and unpins it.
	/// </summary>
	void updateFixedPlane(){
		if(!selectPlaneFixed.trans)
			selectPlaneFixed.fixedPlane = false;

		if(selectPlaneFixed.fixedPlane){
			planeSelect.transform.position = selectPlaneFixed.trans.position + selectPlaneFixed.extraPos;
		}
	}

	void setFixedPlaneSelect(Transform trans, Vector3 extraP){
		selectPlaneFixed.fixedPlane = true;
		selectPlaneFixed.trans = trans;
		selectPlaneFixed.extraPos = extraP;
	}

	/// <summary>
	/// Applies the tool at the marker, or at each cell when a drag produced some. Crate tools 1-4
	/// support rectangles and pin the marker on the last crate created; the CP crate, player and
	/// flower place one object at the marker.
	/// </summary>
	void doActionOnSelection(int currentSelected,Vector2 touchFixed){
		switch(currentSelected){
		case 1:{
			if(listSelects.Count == 0){
				GameObject objNew = (GameObject)Instantiate(noteCrateObj,planeSelect.transform.position,planeSelect.transform.rotation);
				setFixedPlaneSelect(objNew.transform,new Vector3(0,0.14f,0));
			}else{
				GameObject retObj = null;
				for(int i=0;i<listSelects.Count;i++){
					retObj = (GameObject)Instantiate(noteCrateObj,listSelects[i].pos,Quaternion.identity);
				}
				setFixedPlaneSelect(retObj.transform,new Vector3(0,0.14f,0));
			}
		}break;
		case 2:{
			if(listSelects.Count == 0){
				GameObject fallObj = (GameObject)Instantiate(deadCrateObj,planeSelect.transform.position,planeSelect.transform.rotation);
				setFixedPlaneSelect(fallObj.transform,new Vector3(0,0.14f,0));
				// Dead crates are placed with jumpInAir turned off.
				fallObj.GetComponent<DeadCrateController>().jumpInAir = false;
			}else{
				GameObject retObj = null;
				for(int i=0;i<listSelects.Count;i++){
					retObj = (GameObject)Instantiate(deadCrateObj,listSelects[i].pos,Quaternion.identity);
					retObj.GetComponent<DeadCrateController>().jumpInAir = false;
				}
				setFixedPlaneSelect(retObj.transform,new Vector3(0,0.14f,0));
			}
		}break;
		case 3:{
			if(listSelects.Count == 0){
				
				GameObject objNew = (GameObject)Instantiate(magicCrateObj,planeSelect.transform.position,planeSelect.transform.rotation);
				setFixedPlaneSelect(objNew.transform,new Vector3(0,0.14f,0));
			}else{
				GameObject retObj = null;
				for(int i=0;i<listSelects.Count;i++){
					retObj = (GameObject)Instantiate(magicCrateObj,listSelects[i].pos,Quaternion.identity);
				}
				setFixedPlaneSelect(retObj.transform,new Vector3(0,0.14f,0));
			}
		}break;
		case 4:{
			if(listSelects.Count == 0){
				GameObject objNew = (GameObject)Instantiate(metalCrateObj,planeSelect.transform.position,planeSelect.transform.rotation);
				setFixedPlaneSelect(objNew.transform,new Vector3(0,0.14f,0));
			}else{
				GameObject retObj = null;
				for(int i=0;i<listSelects.Count;i++){
					retObj = (GameObject)Instantiate(metalCrateObj,listSelects[i].pos,Quaternion.identity);
				}
				setFixedPlaneSelect(retObj.transform,new Vector3(0,0.14f,0));
			}
		}break;
		case 5:{
			GameObject objNew = (GameObject)Instantiate(CPCrateObj,planeSelect.transform.position,planeSelect.transform.rotation);
			// The CP crate pin sits higher (0.19) than the 0.14 used for the other crates.
			setFixedPlaneSelect(objNew.transform,new Vector3(0,0.19f,0));
		}break;
		case 6:{//remove object
			if(listSelects.Count == 0){
				// Without a drag, delete removes the object found by the last preview.
				if(removeableObject != null){
					Destroy(removeableObject);
					if(removeableObject.CompareTag("Player")){
						hasPlayer = false;
					}
				}
			}else{
				for(int i=0;i<listSelects.Count;i++){
					if(listSelects[i].selectedObj != null){
						Destroy(listSelects[i].selectedObj);
						// Destroy takes effect after the frame's update, so the object can still
						// be checked here for the Player tag.
						if(listSelects[i].selectedObj){
							if(listSelects[i].selectedObj.CompareTag("Player")){
								hasPlayer = false;
							}
						}
					}
				}
			}
		}break;
		case 7:{//player
			// Only one player start is placed; hasPlayer is cleared when a Player object is
			// deleted in this editor.
			if(!hasPlayer)
				Instantiate(playerObj,planeSelect.transform.position,planeSelect.transform.rotation);
			hasPlayer = true;
		}break;
		
		case 10:{//flower
			Instantiate(flowerEnemyObj,planeSelect.transform.position + new Vector3(0,0.5f,0),planeSelect.transform.rotation);
		}break;
		}
	}

	/// <summary>
	/// Moves the marker to where the current tool would act, using the per-tool check functions. A
	/// result at Vector3.zero means "not allowed here" and leaves the marker where it was.
	/// </summary>
	void showPlaceOnSelection(int currentSelected,Vector2 touchFixed){
		Ray touchRay = Camera.main.ScreenPointToRay(touchFixed);
		RaycastHit touchHit;
		
		switch(currentSelected){
		case 1:
		case 2:
		case 3:
		case 4:
		case 5:{
			if(Physics.Raycast (touchRay,out touchHit,20f,~(1<<20))){
				PlaceTransform place = checkPossibleCrate(touchHit);
				if(place.pos == Vector3.zero) return;
				planeSelect.transform.position = place.pos;
				planeSelect.transform.rotation = place.rot;
			}
		}break;
		case 6: {//remove object
			if(Physics.Raycast (touchRay,out touchHit,20f,~(1<<20))){
				PlaceTransform place = checkPossibleRemoval(touchHit);
				// The delete preview only moves over removable objects, and it remembers the
				// object for a tap-delete.
				if(place.selectedObj == null) return;
				planeSelect.transform.position = place.pos;
				planeSelect.transform.rotation = place.rot;
				removeableObject = place.selectedObj;
			}
		}break;
		case 7:{ //player place
			if(Physics.Raycast (touchRay,out touchHit,20f,~(1<<20))){
				PlaceTransform place = checkPossiblePlayer(touchHit);
				if(place.pos == Vector3.zero) return;
				planeSelect.transform.position = place.pos;
				planeSelect.transform.rotation = place.rot;
			}
		}break;
		
		case 10:{//flower place
			if(Physics.Raycast (touchRay,out touchHit,20f,~(1<<20))){
				PlaceTransform place = checkPossibleFlower(touchHit);
				if(place.pos == Vector3.zero) return;
				planeSelect.transform.position = place.pos;
				planeSelect.transform.rotation = place.rot;
			}
		}break;
		case 11:{
			
		}break;
		case 12: {//select object
			if(Physics.Raycast (touchRay,out touchHit,20f,~(1<<20))){
				PlaceTransform place = checkPossibleSelection(touchHit);
				if(place.pos == Vector3.zero) return;
				// The root of the hit object is selected, so a hit on a child part still picks the
				// whole object.
				selectedObject = touchHit.transform.root.gameObject;
				selectedObjType = place.objType;
				planeSelect.transform.position = place.pos;
				planeSelect.transform.rotation = place.rot;
			}
		}break;
		}
	}
	
	/// <summary>
	/// A crate counts only when hit on a face whose normal has zero x and z (top or bottom); a
	/// Player counts from any face. Returns a snapped spot and the hit object, or pos zero and no
	/// object.
	/// </summary>
	PlaceTransform checkPossibleRemoval(RaycastHit rayHit){
		PlaceTransform ret = new PlaceTransform(0);
		GameObject thisObject = rayHit.collider.gameObject;
		Vector3 point = rayHit.point;
		if(((thisObject.CompareTag("Crates") || thisObject.CompareTag("DeadCrate") || thisObject.CompareTag("CPCrate") || thisObject.CompareTag("MetalCrate")|| thisObject.CompareTag("MagicCrate")) && (rayHit.normal.x == 0 && rayHit.normal.z == 0)) || thisObject.CompareTag("Player")){
			ret.pos = convertToGrid(point + new Vector3(0,0.03f,0));
			ret.rot = Quaternion.identity;
			ret.selectedObj = rayHit.collider.gameObject;
			return ret;
		}

		ret.pos = Vector3.zero;
		ret.rot = Quaternion.identity;
		ret.selectedObj = null;
		return ret;
	}
	
	/// <summary>
	/// Crates give type 1 and a snapped hit point. Anything whose root is tagged EnemyFlower gives
	/// type 2, snapped from the root position; everything else returns pos zero.
	/// </summary>
	PlaceTransform checkPossibleSelection(RaycastHit rayHit){
		PlaceTransform ret = new PlaceTransform(0);
		GameObject thisObject = rayHit.collider.gameObject;
		Vector3 point = rayHit.point;
		if(thisObject.CompareTag("Crates") || thisObject.CompareTag("DeadCrate") || thisObject.CompareTag("CPCrate") || thisObject.CompareTag("MetalCrate")|| thisObject.CompareTag("MagicCrate")){
			ret.pos = convertToGrid(point + new Vector3(0,0.03f,0));
			ret.rot = Quaternion.identity;
			ret.selectedObj = rayHit.collider.gameObject;
			ret.objType = 1;
			return ret;
		}else if(thisObject.transform.root.gameObject.CompareTag("EnemyFlower")){
			ret.pos = convertToGrid(thisObject.transform.root.position + new Vector3(0,0.03f,0));
			ret.rot = Quaternion.identity;
			ret.selectedObj = rayHit.collider.gameObject;
			ret.objType = 2;
			return ret;
		}			
		

		ret.pos = Vector3.zero;
		ret.rot = Quaternion.identity;
		ret.selectedObj = null;
		return ret;
	}

	/// <summary>
	/// Rejects flowers. On a crate it moves half a cell (0.125) out through the hit face, and for a
	/// side face it casts a ray down so the new crate stands on whatever lies below. The result is
	/// snapped to the grid 0.03 above the point.
	/// </summary>
	PlaceTransform checkPossibleCrate(RaycastHit rayHit){
		PlaceTransform ret = new PlaceTransform(0);
		GameObject thisObject = rayHit.collider.gameObject;
		Vector3 point = rayHit.point;
		if(thisObject.CompareTag("EnemyFlower")){
			ret.pos = Vector3.zero;
			ret.rot = Quaternion.identity;
			ret.selectedObj = null;
			return ret;
		}

		if(thisObject.CompareTag("Crates") || thisObject.CompareTag("DeadCrate") || thisObject.CompareTag("MetalCrate")|| thisObject.CompareTag("CPCrate")|| thisObject.CompareTag("MagicCrate")){
			point.x += 0.125f * rayHit.normal.x;
			point.z += 0.125f * rayHit.normal.z;
			RaycastHit newRayHit;
			if((rayHit.normal.y == 0) && Physics.Raycast(point,Vector3.down,out newRayHit,20f,~(1<<20))){
				point = newRayHit.point + new Vector3(0,0.03f,0);
			}
		}

		// Snapped x and z are always odd multiples of 0.125, never zero, so Vector3.zero stays
		// free to mean rejection.
		ret.pos = convertToGrid(point + new Vector3(0,0.03f,0));
		ret.rot = Quaternion.identity;
		ret.selectedObj = null;

		return ret;
	}

	/// <summary>
	/// Flowers go only on plain surfaces: hits on a flower, crate or player return pos zero.
	/// Otherwise the point is lowered 0.03, snapped, and then raised 0.05.
	/// </summary>
	PlaceTransform checkPossibleFlower(RaycastHit rayHit){
		PlaceTransform ret = new PlaceTransform(0);
		GameObject thisObject = rayHit.collider.gameObject;
		Vector3 point = rayHit.point;
		if(thisObject.CompareTag("EnemyFlower")){
			ret.pos = Vector3.zero;
			ret.rot = Quaternion.identity;
			ret.selectedObj = null;
			return ret;
		}

		ret.pos = convertToGrid(point - new Vector3(0,0.03f,0));

		if(thisObject.CompareTag("Crates") || thisObject.CompareTag("DeadCrate") || thisObject.CompareTag("MetalCrate")|| thisObject.CompareTag("CPCrate") || thisObject.CompareTag("MagicCrate") || thisObject.CompareTag("Player")){
			ret.pos = Vector3.zero;
			ret.rot = Quaternion.identity;
			ret.selectedObj = null;
		}else{
			ret.pos += new Vector3(0,0.05f,0);
			ret.rot = Quaternion.identity;
			ret.selectedObj = null;
		}
		return ret;
	}

	/// <summary>
	/// Moves x and z to the centre of their 0.25-unit cell and leaves y alone. Example: x 0.3 gives
	/// holder 1.2 and fraction 0.2, so 0.3 - 0.05 + 0.125 = 0.375; x -0.1 gives -0.4 and fraction
	/// 0.6, so -0.125.
	/// </summary>
	Vector3 convertToGrid(Vector3 vect){
		float holder = vect.x/0.25f;
		float holder1 = holder - Mathf.Floor(holder);
		float NewX= vect.x - holder1 * 0.25f + 0.125f;
		float NewY = vect.y;
		holder = vect.z/0.25f;
		holder1 = holder - Mathf.Floor(holder);
		float NewZ = vect.z - holder1 * 0.25f + 0.125f;

		return new Vector3(NewX,NewY,NewZ);
	}

	/// <summary>
	/// Player starts may go on any surface, snapped 0.1 above the hit point.
	/// </summary>
	PlaceTransform checkPossiblePlayer(RaycastHit rayHit){
		PlaceTransform ret = new PlaceTransform(0);
		Vector3 point = rayHit.point;
			
		ret.pos = convertToGrid(point + new Vector3(0,0.1f,0));
		ret.rot = Quaternion.identity;
		ret.selectedObj = null;

		return ret;
	}
	
	/// <summary>
	/// Returns a shifted copy; the Rect passed in is a value, so the stored field is unchanged.
	/// </summary>
	Rect addVector2(Rect orig,Vector2 move){
		orig.x += move.x;
		orig.y += move.y;
		return orig;
	}

	/// <summary>
	/// Type codes written to the save file. They differ from the tool numbers: here CPCrate is 3
	/// and MagicCrate 5. Unknown tags are logged and give -1.
	/// </summary>
	int getGeneralObjectType(GameObject thisObj){
		if(thisObj.CompareTag("Crates")){
			return 1;
		}else if(thisObj.CompareTag("DeadCrate")){
			return 2;
		}else if(thisObj.CompareTag("CPCrate")){
			return 3;
		}else if(thisObj.CompareTag("MetalCrate")){
			return 4;
		}else if(thisObj.CompareTag("MagicCrate")){
			return 5;
		}else if(thisObj.CompareTag("Player")){
			return 6;
		}else if(thisObj.CompareTag("EnemyFlower")){
			return 7;
		}else if(thisObj.CompareTag("EnemyMage")){
			return 8;
		}

		Debug.Log("Unknown object:" + thisObj.name);

		return -1;
	}

	/// <summary>
	/// Field-by-field copy of a Vector3 in a struct marked Serializable, so BinaryFormatter can
	/// write it.
	/// </summary>
	[System.Serializable]
	public struct Vector3Own{
		public float x;
		public float y;
		public float z;

		public Vector3Own(Vector3 vect){
			x=vect.x;
			y=vect.y;
			z=vect.z;
		}
	}
	/// <summary>
	/// The same for a Quaternion, keeping all four components.
	/// </summary>
	[System.Serializable]
	public struct QuaternionOwn{
		public float x;
		public float y;
		public float z;
		public float w;
		public QuaternionOwn(Quaternion quat){
			x=quat.x;
			y=quat.y;
			z=quat.z;
			w=quat.w;
		}
	}

	/// <summary>
	/// One saved object: its world position, rotation and type code from getGeneralObjectType.
	/// </summary>
	[System.Serializable]
	public struct generalObject{
		public Vector3Own position;
		public QuaternionOwn rotation;
		public int type;
	}

	/// <summary>
	/// Collects every crate, Player and animated EnemyFlower in the scene and rewrites
	/// savedLevel.dat as a sequence of serialized records followed by a type -2 end marker.
	/// </summary>
	void saveLevel(){
		Debug.Log("Saving level ...");
		int numObjs = 0;
		allSavedObjects.Clear();

		GameObject[] allObj = FindObjectsOfType(typeof(GameObject)) as GameObject[];
		for(int i=0;i < allObj.Length;i++){
			// Flowers are saved only from objects that have a legacy Animation component.
			if(allObj[i].CompareTag("Crates") || allObj[i].CompareTag("DeadCrate") || allObj[i].CompareTag("CPCrate") || allObj[i].CompareTag("MetalCrate") || allObj[i].CompareTag("MagicCrate") || allObj[i].CompareTag("Player") || (allObj[i].CompareTag("EnemyFlower") && allObj[i].animation)){
				numObjs++;

				generalObject go = new generalObject();
				go.position = new Vector3Own(allObj[i].transform.position);
				go.rotation = new QuaternionOwn(allObj[i].transform.rotation);

				go.type = getGeneralObjectType(allObj[i].gameObject);
				Debug.Log("Saving:" + allObj[i].name);
				allSavedObjects.Add(go);
			}
		}

		// The old file is removed and FileMode.Create starts a fresh one; the finally block closes
		// it even if a write throws.
		File.Delete(Application.persistentDataPath + "/savedLevel.dat");
		
		FileStream file = new FileStream(Application.persistentDataPath + "/savedLevel.dat", FileMode.Create);
		
		BinaryFormatter bF = new BinaryFormatter();
		
		try{
			for(int i=0;i<allSavedObjects.Count;i++){
				bF.Serialize(file,allSavedObjects[i]);
			}
		
			generalObject endLevel = new generalObject();
		
			// Type -2 marks the end of the record stream.
			endLevel.type = -2;
			endLevel.position = new Vector3Own(Vector3.zero);
			endLevel.rotation = new QuaternionOwn(Quaternion.identity);
		
			bF.Serialize(file,endLevel);
		}finally{
			file.Close();
		}
		Debug.Log("Level saved!");
	}

	bool enableMove,cratesMenu,openBoxMenu;
	
	/// <summary>
	/// Draws back to front. Each button's selection circle is drawn over its icon when its tool is
	/// active, and open menus are drawn under their header buttons.
	/// </summary>
	void OnGUI(){
		GUI.DrawTexture(backgroundRect,backgroundMenuTex);

		GUI.DrawTexture(trashRect,trashTex);
		if(currentSelected == 6) GUI.DrawTexture(trashRect,selectCircleTex);

		GUI.DrawTexture(moveCameraRect,moveCameraTex);
		if(enableMove){
			GUI.color = Color.gray;
			GUI.DrawTexture(joypadMoveRect,joypadMove,ScaleMode.StretchToFill);
			GUI.color = Color.white;
			// The knob is drawn at its rest rect shifted by the negated stick offset, so it
			// follows the finger up to the sensitivity radius.
			GUI.DrawTexture(addVector2(joypadStickRect,-stickMove),joypadMove,ScaleMode.StretchToFill);

			GUI.color = Color.gray;
			GUI.DrawTexture(joypadRotateRect,joypadMove,ScaleMode.StretchToFill);
			GUI.color = Color.white;
			GUI.DrawTexture(addVector2(joypadRotateStickRect,-stickRotate),joypadMove,ScaleMode.StretchToFill);
		}

		GUI.DrawTexture(moveObjectUpRect,moveObjectUpTex);
		GUI.DrawTexture(moveObjectDownRect,moveObjectUpTex);
		
		if(openMenu){
			GUI.DrawTexture(menuBackgroundRect,backgroundMenuTex);
			GUI.DrawTexture(saveLevelRect,saveLevelTex);
			GUI.DrawTexture(playLevelRect,playLevelTex);
		}
		GUI.DrawTexture(menuRect,menuTex);
		if(currentSelected == 8) GUI.DrawTexture(menuRect,selectCircleTex);

		if(openBoxMenu){
			GUI.DrawTexture(boxMenuBackgroundRect,backgroundMenuTex);
			GUI.DrawTexture(noteCrateRect,noteCrate);
			if(currentSelected == 1) GUI.DrawTexture(noteCrateRect,selectCircleTex);
			GUI.DrawTexture(deadCrateRect,deadCrate);
			if(currentSelected == 2) GUI.DrawTexture(deadCrateRect,selectCircleTex);
			GUI.DrawTexture(magicCrateRect,magicCrate);
			if(currentSelected == 3) GUI.DrawTexture(magicCrateRect,selectCircleTex);
			GUI.DrawTexture(metalCrateRect,metalCrate);
			if(currentSelected == 4) GUI.DrawTexture(metalCrateRect,selectCircleTex);
			GUI.DrawTexture(CPCrateRect,CPCrate);
			if(currentSelected == 5) GUI.DrawTexture(CPCrateRect,selectCircleTex);

		}
		GUI.DrawTexture(boxMenuRect,boxMenuTex);

		if(openEnemyMenu){
			GUI.DrawTexture(enemyMenuBackgroundRect,backgroundMenuTex);
			GUI.DrawTexture(flowerEnemyRect,flowerEnemyTex);
			if(currentSelected == 10) GUI.DrawTexture(flowerEnemyRect,selectCircleTex);
			GUI.DrawTexture(mageEnemyRect,mageEnemyTex);
			if(currentSelected == 11) GUI.DrawTexture(mageEnemyRect,selectCircleTex);
			GUI.DrawTexture(playerHeadRect,playerHeadTex);
			if(currentSelected == 7) GUI.DrawTexture(playerHeadRect,selectCircleTex);

		}
		GUI.DrawTexture(enemyMenuRect,enemyMenuTex);
		if(currentSelected == 9) GUI.DrawTexture(enemyMenuRect,selectCircleTex);

		GUI.DrawTexture(selectToolRect,selectToolTex);
		if(currentSelected == 12) GUI.DrawTexture(selectToolRect,selectCircleTex);

		GUI.DrawTexture(levelSettingsRect,levelSettingsTex);

		if(openPropertiesMenu){
			GUI.DrawTexture(propertiesBackgroundRect,propertiesBackgroundTex);
			GUI.DrawTexture(backPropertiesRect,backPropertiesTex);

			if(cratesMenu){
				GUI.DrawTexture(propertiesCheckboxKinematicRect,checkboxTex);
				if(isFirstChecked){
					GUI.color = Color.green;
					GUI.DrawTexture(propertiesCheckKinematicRect,checkTex);
					GUI.color = Color.white;
				}


				// The label font size is set on the shared skin, and GUI.skin is reset to null
				// afterwards so later controls use the default skin.
				GUI.skin = realSkin;
				GUI.skin.label.fontSize = 48;
				GUI.color = Color.blue;
				GUI.Label(kinematicSettingsRect,"Can float ?");
				GUI.color = Color.white;
				GUI.skin = null;
			}else if(enemyFlowerMenu){
				//get float here
				float selectFloatHolderValue;

				GUI.skin = realSkin;
				GUI.skin.textField.fontSize = 38;
				GUI.color = Color.cyan;
				// The fields show values times 100, and each frame the parsed text is divided by
				// 100; text that fails to parse gives 0. Example: a distAttack of 1.5 shows as
				// "150".
				float.TryParse(GUI.TextField(propertiesFlowerDistAttackRect,(selectValuesInfo[0] * 100).ToString()),out selectFloatHolderValue);
				selectValuesInfo[0] = selectFloatHolderValue / 100f;
				float.TryParse(GUI.TextField(propertiesFlowerTimeAwakeRect,(selectValuesInfo[1] * 100).ToString()),out selectFloatHolderValue);
				selectValuesInfo[1] = selectFloatHolderValue / 100f;
				GUI.color = Color.blue;
				GUI.skin.label.fontSize = 38;
				GUI.Label(propertiesFlowerDistAttackTextRect,"Minimum distance to attack:");
				GUI.Label(propertiesFlowerTimeAwakeTextRect,"Speed to fall asleep:");
				GUI.color = Color.white;
				GUI.skin = null;

			}

		}

	}
}
