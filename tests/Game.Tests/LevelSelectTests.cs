/*
 * Drives the LevelSelect hub, the shop and three camera scenes through the test host. Each test
 * writes a save with Save, starts a scene, then walks, taps and steps frames, and checks GUI
 * objects, saved values and the loaded scene. Save has to run before the scene starts, because
 * what the hub shows at once (panels, the opened wall, the world-opening camera) comes from that
 * save. A change made after Save needs its own saveLevelData before the start. StartHub loads the
 * hub build without the shop's script, while StartShop loads the whole scene and sets up the shop
 * GUI by hand.
 */
using System;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// xUnit makes a new instance for every Fact and calls Dispose when it ends, whether the test
/// passed or failed, so tests don't depend on their order.
/// </summary>
public class LevelSelectTests : FreshPrefs, IDisposable {
	// The save file, the positions kept for LevelSelect and the analytics queue are left to no other test.
	public void Dispose(){
		SavedGameData.deleteSaveGame();
		SavedGameData.analyticsPackets.Clear();
	}

	// A save as the game writes it: notes, the first treasures of each level found in turn, levels completed on NORMAL.
	static void Save(int notes, int treasures, params int[] completed){
		SavedGameData.deleteSaveGame();
		SavedGameData.initSaveGame();
		// level counts from 1 and slot from 0, and each pass marks one slot. Example: if level 1
		// had one treasure, treasures = 2 marks slot 0 of level 1. The while below then sees slot
		// 1 reach that count, moves to level 2 slot 0 and marks it.
		for(int level = 1, slot = 0; treasures > 0; treasures--){
			// A while and not an if, so a level with no treasure slots is stepped over instead of
			// getting slot 0 marked.
			while(slot >= LevelInfoBehaviour.levelTreasures[level]){ level++; slot = 0; }
			SavedGameData.setFoundTreasure(LevelInfoBehaviour.levelScenes[level], slot++);
		}
		// Levels are given by number, the same numbers the portals and hasCompletedLevel use.
		foreach(int level in completed) SavedGameData.setLevelCompleted(level, 0);
		SavedGameData.addCollectedNotes(notes);
		// The file is written once, here. setBoughtItem and other changes made after Save reach it
		// only through another saveLevelData, as the first two tests do.
		SavedGameData.saveLevelData();
	}

	// LevelSelect without the shop's script, for the jobs that are not the shop: in the whole scene the shop's
	// anti-tamper check removes the player at once (see the shop's tests).
	static void StartHub(){
		Start("LevelSelect", build: Scenes.LevelSelectHub);
		// One frame so the scene's start-up has run before the test reads or moves anything in it.
		Engine.Frame();
	}

	/// <summary>
	/// Two legs, each within 0.1 units: first along x to the portal's x at z = 0, then along z into
	/// it. The second leg stops as soon as the panel shows, and the assert fails the test if the
	/// walk ran out first.
	/// </summary>
	static void WalkIntoPortal(int level){
		WalkTo(new Vector3(Scenes.levelSelectPortalX(level), 0, 0), 0.1f);
		WalkTo(new Vector3(Scenes.levelSelectPortalX(level), 0, Scenes.levelSelectPortalZ), 0.1f, done: LevelInfoBehaviour.isScreenShown);
		Assert.True(LevelInfoBehaviour.isScreenShown());
	}

	/// <summary>
	/// GameObject.Find returns null for an absent or inactive object, and this then throws a
	/// NullReferenceException. Checks that an object is gone use Assert.Null on Find instead.
	/// </summary>
	static string Text(string name){ return GameObject.Find(name).guiText.text; }

	// --- Level select ---

	[Fact]
	public void Portal_opens_its_level_panel_and_Play_on_the_vinyl_loads_the_level_through_Loading_in_mode_2(){
		// Levels 1 and 2 completed, two treasures and item 1 bought. The next test keeps item 1
		// and drops level 2's completion, so its vinyl tile differs only in that.
		Save(0, 2, 1, 2);
		SavedGameData.setBoughtItem(1, true);
		SavedGameData.saveLevelData();
		StartHub();
		WalkIntoPortal(2);
		Transform text = GameObject.Find("LevelText2").transform;
		// The level label faces the camera: y is zeroed so only the horizontal turn is compared,
		// within one degree.
		Vector3 toCamera = Camera.main.transform.position - text.position;
		toCamera.y = 0;
		Assert.Equal(Vector3.one, text.localScale);
		Assert.True(Vector3.Angle(text.forward, toCamera) < 1);
		Assert.Null(GameObject.Find("LevelText5"));
		Assert.Equal("Level   2 :   Verdant   Pathway", Text("LevelInfo1/LevelName"));
		Assert.Equal("1  of   1", Text("LevelInfo1/TreasureAmount"));
		Assert.Equal("ClefCompleted", GameObject.Find("LevelInfo1/ClefTex").guiTexture.texture.name);
		Assert.Equal("Completed on NORMAL", Text("LevelInfo1/VinylTime"));
		Assert.True(GameObject.Find("LevelInfo1/VinylTex").guiTexture.enabled);
		// While the panel is up the HUD camera is removed and the motor is off; Back in the third
		// test brings both back.
		Assert.Null(GameObject.Find("GUICamera"));
		Assert.False(Player().GetComponent<CharacterMotor>().enabled);
		Host.Tap("VinylTex");
		// The positions are read only after 90 frames of gliding. Play must store where both stand
		// at the tap, which the two asserts after the load compare, the camera to within 0.001.
		Host.Frames(90);
		Vector3 at = Player().position, cam = Camera.main.transform.position;
		Host.Tap("Play");
		// The tap loads Loading at once, before any further frame; the level itself comes through
		// it.
		Assert.Equal("Loading", Application.loadedLevelName);
		UntilScene("Level1Android");
		// gameMode 2 follows from the vinyl tile chosen before Play; the next test gets 1 when the
		// tile is refused.
		Assert.Equal(2, PlayerPrefs.GetInt("gameMode"));
		Assert.Equal(at, SavedGameData.getPlayerPositionInLevelSelect());
		Assert.True(Vector3.Distance(cam, SavedGameData.getCameraPositionInLevelSelect()) < 0.001f);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Vinyl_tile_of_a_level_not_yet_completed_is_refused_and_Play_keeps_mode_1(){
		// Only level 1 completed, so level 2 is open but not done and its vinyl tile stays locked.
		Save(0, 0, 1);
		SavedGameData.setBoughtItem(1, true);
		SavedGameData.saveLevelData();
		StartHub();
		WalkIntoPortal(2);
		Assert.Equal("ClefEmpty", GameObject.Find("LevelInfo1/ClefTex").guiTexture.texture.name);
		Host.Tap("VinylTex");
		Assert.True(GameObject.Find("WrongClick").audio.isPlaying);
		// The refused tap leaves the selection border at x 0.26, to three decimals.
		Assert.Equal(0.26f, GameObject.Find("LevelInfo1/BorderSelect").transform.position.x, 3);
		Host.Tap("Play");
		UntilScene("Level1Android");
		Assert.Equal(1, PlayerPrefs.GetInt("gameMode"));
	}

	[Fact]
	public void Locked_boss_says_why_and_refuses_Play_and_Back_gives_the_player_back(){
		// Levels 1 and 2 completed and 3 not, so the boss behind portal 4 is locked.
		Save(0, 0, 1, 2);
		StartHub();
		WalkIntoPortal(4);
		Assert.Equal("Boss  :   ???", Text("LevelInfo1/LevelName"));
		Assert.StartsWith("You first have to complete the other 3 levels", Text("LevelInfo1/InfoText"));
		Assert.False(GameObject.Find("LevelInfo1/ClefTex").guiTexture.enabled);
		// Five frames after Play the scene is still LevelSelect with the panel up: the tap did
		// nothing.
		Host.Tap("Play");
		Host.Frames(5);
		Assert.Equal("LevelSelect", Application.loadedLevelName);
		Assert.True(LevelInfoBehaviour.isScreenShown());

		// Back closes the panel, removes LevelInfo1, and puts back the HUD camera and both player
		// controls in the same step.
		Host.Tap("Back");
		Assert.False(LevelInfoBehaviour.isScreenShown());
		Assert.Null(GameObject.Find("LevelInfo1"));
		Assert.NotNull(GameObject.Find("GUICamera"));
		Assert.True(Player().GetComponent<CharacterMotor>().enabled);
		Assert.True(Player().GetComponent<PlatformInputController>().enabled);
		Assert.Empty(Engine.errors);
	}

	// --- World unlock ---

	[Fact]
	public void Completed_first_world_opens_the_second_worlds_wall_once_and_saves_the_flag(){
		// All four levels of the first world completed and the world flag not yet set, so the hub
		// plays the opening of the second world's wall as it starts.
		Save(0, 0, 1, 2, 3, 4);
		StartHub();
		Transform cam = Camera.main.transform;
		Assert.Equal(GameObject.Find("WorldOpenPositions/World2").transform.position, cam.position);
		Assert.False(cam.GetComponent<RailCamera>().enabled);
		Assert.False(Player().GetComponent<CharacterMotor>().canControl);
		// The flag is read back from the file while the wall still stands: it is saved when the
		// opening begins, not when it ends.
		SavedGameData.loadSavedGame();
		Assert.True(SavedGameData.getWorldOpen(0));
		Host.Frames(30);
		Assert.False(GameObject.Find("CompletedWall2/WallA").particleSystem.isPlaying);
		// 76 frames in all: at 30 the wall's particles have stopped, and by 76 the wall is gone
		// and camera and control are handed back.
		Host.Frames(46);
		Assert.Null(GameObject.Find("CompletedWall2"));
		Assert.True(cam.GetComponent<RailCamera>().enabled);
		Assert.True(Player().GetComponent<CharacterMotor>().canControl);

		// Reloading with the flag saved: wall 2 stays gone, wall 3 stays, and the camera is not
		// sent to the World2 position again.
		Application.LoadLevel("LevelSelect");
		Host.Frames(2);
		Assert.Null(GameObject.Find("CompletedWall2"));
		Assert.NotNull(GameObject.Find("CompletedWall3"));
		Assert.True(Camera.main.GetComponent<RailCamera>().enabled);
		Assert.NotEqual(GameObject.Find("WorldOpenPositions/World2").transform.position, Camera.main.transform.position);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Level_end_returns_to_LevelSelect_with_the_player_and_camera_where_Play_left_them(){
		// An empty save: portal 2's panel still opens and Play still loads the level.
		Save(0, 0);
		StartHub();
		WalkIntoPortal(2);
		// The camera glides on till it is over the player, who stands in the portal.
		Host.Frames(30);
		// Read after the camera has settled, so the return can be compared with them.
		Vector3 at = Player().position, cam = Camera.main.transform.position;
		Host.Tap("Play");
		UntilScene("Level1Android");
		Engine.Frame();
		// Three legs: into the level, then up to two units short of the crystal in at most 900
		// frames, then onto it until the scene changes.
		WalkTo(new Vector3(2, 0, 1.5f), 0.1f);
		WalkTo(new Vector3(Scenes.level1Crystal - 2, 0, 1.5f), 0.1f, 900);
		WalkTo(new Vector3(Scenes.level1Crystal, 0, 0), 0.1f, done: () => Application.loadedLevelName != "Level1Android");
		UntilScene("LevelSelect");
		Engine.Frame();
		// The player comes back at exactly the position stored at Play, the camera within 0.05,
		// and level 2 is saved as completed.
		Assert.Equal(at, Player().position);
		Assert.True(Vector3.Distance(cam, Camera.main.transform.position) < 0.05f);
		SavedGameData.loadSavedGame();
		Assert.True(SavedGameData.hasCompletedLevel(2));
		Assert.Empty(Engine.errors);
		// Put back inside the portal, the player opens its panel again: Back closes it.
		Host.Tap("Back");
	}

	// --- Shop ---

	// The whole LevelSelect: ShopBehaviour's Start runs the anti-tamper check, Application.genuine is false, and the
	// player is removed. openShop and showShopGUI both reach for that player, so nothing can open the shop; what the
	// code still lets run is Update's handling of the GUI, which this opens as showShopGUI leaves it.
	static ShopBehaviour StartShop(){
		Host.Start("LevelSelect");
		// Found before the first frame: GameObject.Find sees only active objects, and the
		// reference is kept so SetActive can turn it on again below.
		GameObject gui = GameObject.Find("ShopGUI");
		Engine.Frame();
		Assert.Null(GameObject.FindWithTag("Player"));
		// 30 frames later the shop is still shut and its sign is gone.
		Host.Frames(30);
		ShopBehaviour shop = GameObject.Find("Shop").GetComponent<ShopBehaviour>();
		Assert.False(shop.isOpened());
		Assert.Null(GameObject.Find("ShopSign"));
		gui.SetActive(true);
		// Both flags set by hand, as showShopGUI leaves them, so Update handles the GUI's taps.
		shop.shopOpened = shop.guiOpened = true;
		return shop;
	}

	[Fact]
	public void Shop_check_removes_the_player_and_behind_it_an_affordable_item_is_confirmed_paid_marked_and_saved(){
		// 400 notes, two treasures, level 1 completed. BuyButton2's item costs 300, so 400 - 300 =
		// 100 notes remain.
		Save(400, 2, 1);
		StartShop();
		Assert.Null(GameObject.Find("TeleporterBonusLevel1"));
		Host.Tap("BuyButton2Back");
		Assert.Equal("Are   you   sure   that   you   want   to  \nbuy   this   item   for   300   notes ?", Text("ConfirmationDialog/Question"));
		Assert.False(SavedGameData.getBoughtItem(1));
		Host.Tap("YesButton");
		Assert.Null(GameObject.Find("ConfirmationDialog"));
		Assert.Equal("Notes collected: 100", Text("OwnNotes"));
		Assert.Equal("Treasures found: 2", Text("OwnTreasures"));
		Assert.Equal("BOUGHT!", Text("BuyButton2"));
		Assert.False(GameObject.Find("BuyButton2Back").guiTexture.enabled);
		// The purchase and the 100 notes are read back from the file, not only from memory.
		SavedGameData.initSaveGame();
		SavedGameData.loadSavedGame();
		Assert.True(SavedGameData.getBoughtItem(1));
		Assert.Equal(100, SavedGameData.getTotalCollectedNotes());
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Shop_refuses_an_unaffordable_item_and_item_3_before_item_1_and_No_buys_nothing(){
		// BuyButton4 is refused with 1500 notes, and BuyButton3 until BuyButton1's item is bought;
		// each refusal opens no dialog.
		Save(1500, 18, 1);
		StartShop();
		Host.Tap("BuyButton4Back");
		Assert.Null(GameObject.Find("ConfirmationDialog"));
		Assert.True(GameObject.Find("WrongClick").audio.isPlaying);
		Host.Tap("BuyButton3Back");
		Assert.Null(GameObject.Find("ConfirmationDialog"));
		Host.Tap("BuyButton1Back");
		Host.Tap("NoButton");
		// No closes the dialog with item 0 unbought and all 1500 notes kept.
		Assert.Null(GameObject.Find("ConfirmationDialog"));
		Assert.False(SavedGameData.getBoughtItem(0));
		Assert.Equal(1500, SavedGameData.getTotalCollectedNotes());

		// Once BuyButton1's item is bought, BuyButton3 opens its dialog, at 1000 notes.
		Host.Tap("BuyButton1Back");
		Host.Tap("YesButton");
		Host.Tap("BuyButton3Back");
		Assert.EndsWith("1000   notes ?", Text("ConfirmationDialog/Question"));
		Assert.Empty(Engine.errors);
	}

	// --- Cameras ---

	// BonusLevel1: a level on a camera rail, with a teleport beside the start to a target on layer 20.
	static void StartCameraLevel(){
		Start("BonusLevel1");
		Engine.Frame();
	}

	// The shake is checked where the countdown and explosion boxes start and stop it (HazardTests).
	[Fact]
	public void Rail_camera_follows_the_player_along_its_nodes_and_a_teleport_snaps_it(){
		StartCameraLevel();
		Transform cam = Camera.main.transform;
		WalkTo(new Vector3(-1, 0, 0), 0.1f);
		// After 60 frames the rail camera has caught up: same x as the player to two decimals,
		// with fixed y 2.5 and z -6.
		Host.Frames(60);
		Assert.Equal(Player().position.x, cam.position.x, 2);
		Assert.Equal(new Vector2(2.5f, -6), new Vector2(cam.position.y, cam.position.z));

		// The walk ends when x passes 10, the jump the teleport makes. The camera is then already
		// at the target's x on the same y and z, with no glide.
		WalkTo(new Vector3(Scenes.bonusTeleport.x, 0, Scenes.bonusTeleport.z), 0.1f, done: () => Player().position.x > 10);
		Assert.Equal(Scenes.bonusTeleportTarget.x, Player().position.x, 3);
		Assert.True(Vector3.Distance(new Vector3(Scenes.bonusTeleportTarget.x, 2.5f, -6), cam.position) < 0.001f);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Teleport_to_a_target_off_layer_20_moves_the_player_but_leaves_the_camera_gliding(){
		StartCameraLevel();
		// The target is moved off layer 20 before the walk. The player still lands on it, but the
		// camera is left behind, short of x 5.
		GameObject.Find("TeleportTarget").layer = 0;
		Transform cam = Camera.main.transform;
		WalkTo(new Vector3(Scenes.bonusTeleport.x, 0, Scenes.bonusTeleport.z), 0.1f, done: () => Player().position.x > 10);
		Assert.Equal(Scenes.bonusTeleportTarget.x, Player().position.x, 3);
		Assert.True(cam.position.x < 5);
	}

	[Fact]
	public void Shop_flight_carries_the_camera_from_CamShopSphere_to_the_shop_and_reports_it_once_round(){
		StartHub();
		Camera cam = Camera.main;
		// The rail camera is turned off so only the spline flight moves the camera in these
		// frames.
		cam.GetComponent<RailCamera>().enabled = false;
		// The start sphere is put where the camera is, so the flight begins from its current
		// place.
		GameObject.Find("CamShopSphere").transform.position = cam.transform.position;
		Vector3 from = cam.transform.position;
		cam.GetComponent<SplineController>().enabled = true;
		SplineInterpolator flight = cam.GetComponent<SplineInterpolator>();
		flight.enabled = true;
		// After 45 frames the camera is under way, more than a unit from the start, and the round
		// is not yet reported.
		Host.Frames(45);
		Assert.False(flight.getBackLoop());
		Assert.True(Vector3.Distance(from, cam.transform.position) > 1);
		// 91 frames in all: the camera sits exactly on ShopNode2's position and rotation, and
		// getBackLoop reports true.
		Host.Frames(46);
		Transform last = GameObject.Find("ShopFlight/ShopNode2").transform;
		Assert.Equal(last.position, cam.transform.position);
		Assert.Equal(last.rotation, cam.transform.rotation);
		Assert.True(flight.getBackLoop());
		// Reset by hand, the flag stays false the next frame: the round is reported only once.
		flight.setBackLoop(false);
		Engine.Frame();
		Assert.False(flight.getBackLoop());
	}

	// DynamicLoadCamera (its own camera draws all but layer 26) with three sections 3 units apart along z.
	static Transform StartDynamicLoad(){
		Start("DynamicLoadTest");
		Engine.Frame();
		return GameObject.Find("DBGCOLLIDER").transform;
	}

	[Fact]
	public void DynamicLoadCamera_keys_close_the_view_shift_to_the_section_and_open_it_again(){
		Transform moved = StartDynamicLoad();
		Camera cam = GameObject.Find("DynamicCamera").camera;
		// The main camera draws only layer 26, and the dynamic camera all the rest, as checked
		// below.
		Assert.Equal(1 << 26, Camera.main.cullingMask);
		// A one-frame press of D. At 10 frames the far plane is closing below 30 and the sections
		// have not moved. By 40 they are shifted to z -6, and by 80 the view is open again at far
		// 30 and near 0.3.
		Host.Hold(KeyCode.D, 1);
		Host.Frames(10);
		Assert.True(cam.farClipPlane < 30);
		Assert.Equal(Vector3.zero, moved.position);
		Host.Frames(30);
		Assert.Equal(new Vector3(0, 0, -6), moved.position);
		Host.Frames(40);
		Assert.Equal(30, cam.farClipPlane);
		Assert.Equal(0.3f, cam.nearClipPlane, 4);

		// S from there brings them to z -3 within 80 frames.
		Host.Hold(KeyCode.S, 1);
		Host.Frames(80);
		Assert.Equal(new Vector3(0, 0, -3), moved.position);
		Assert.Equal(~(1 << 26), cam.cullingMask);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void DynamicLoadCamera_ignores_a_key_while_a_switch_is_under_way(){
		Transform moved = StartDynamicLoad();
		// S starts a switch. D, pressed 5 frames in and held for 20, falls inside it and is
		// dropped, so the sections end at S's z -3.
		Host.Hold(KeyCode.S, 1);
		Host.Frames(5);
		Host.Hold(KeyCode.D, 20);
		Host.Frames(60);
		Assert.Equal(new Vector3(0, 0, -3), moved.position);
		Assert.Empty(Engine.errors);
	}
}
