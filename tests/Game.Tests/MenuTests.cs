/*
 * Covers the screens around the levels: logo, Loading, error screen, credits, the main menu with
 * its options, and the save file with its analytics queue. Most flows end by entering Loading, and
 * RunLoading then steps frames until the next scene is active, checking on each frame that Loading
 * still holds activation back. StartMenu and Shown give the menu tests a ready menu and a
 * visibility check; PlayerPrefs, the save file on disk and the GAv3 tracker's hits are the state
 * the tests read.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MenuTests : FreshPrefs {
	// Runs frames while the Loading scene is up; its AsyncOperation's activation stays held back till then.
	static void RunLoading(){
		// Only the first LoadingScene found is watched; its AsyncOperation sits in the non-public
		// field AO, so it is read by reflection on every frame, since it can still be null early
		// on.
		LoadingScene loading = (LoadingScene)Object.FindObjectsOfType(typeof(LoadingScene))[0];
		FieldInfo ao = typeof(LoadingScene).GetField("AO", BindingFlags.Instance | BindingFlags.NonPublic);
		// The loop ends on the first frame another scene is active; the cap of 100 frames turns a
		// load that never finishes into a failure instead of a hang.
		for(int i = 0; Application.loadedLevelName == "Loading"; i++){
			AsyncOperation op = (AsyncOperation)ao.GetValue(loading);
			if(op != null) Assert.False(op.allowSceneActivation);
			Assert.True(i < 100, "Loading never ends");
			Engine.Frame();
		}
	}

	// The example started with a scene's name begins there, as opening that scene and pressing Play does.
	[Fact]
	public void Start_with_a_scene_name_begins_at_that_scene(){
		// Standard input holds a single quit line so Main, run here on the test thread, returns
		// and the loaded scene can be checked.
		System.Console.SetIn(new System.IO.StringReader("quit\n"));
		Program.Main(new[]{"CreditsAndroid"});
		Assert.Equal("CreditsAndroid", Application.loadedLevelName);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Logo_character_runs_left_then_idles_facing_the_camera(){
		Host.Start("Logo");
		// gameMode is set to 2 after the start so the check below shows the logo scene writing 1
		// over it.
		PlayerPrefs.SetInt("gameMode", 2);
		Transform buku = GameObject.Find("Buku").transform;
		Host.Frames(15);
		// Running at 2 units a second from x 6 at 30 frames a second: after 15 frames, 6 - 2 * 15
		// / 30 = 5, to three decimals.
		Assert.Equal(6f - 2f * 15 / 30, buku.position.x, 3);
		Assert.True(buku.animation.IsPlaying("SK_Run"));
		Assert.Equal(1, PlayerPrefs.GetInt("gameMode"));
		Host.Frames(25);
		float x = buku.position.x;
		Assert.True(x < 3.5f);
		Assert.True(buku.animation.IsPlaying("SK_Idle"));
		Host.Frames(150);
		Assert.Equal(x, buku.position.x);
		Vector3 toCamera = Camera.main.transform.position - buku.position;
		Assert.True(Vector3.Angle(buku.forward, toCamera) < 1f);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Loading_shows_a_hint_stores_gameMode_and_activates_the_named_level_when_loaded(){
		Host.Start("ErrorScreen");
		// Arguments: the scene name, -1 for no level number, and gameMode 2; the returned object
		// must be gone once the level has loaded.
		GameObject kept = Play.ToLoading("CreditsAndroid", -1, 2);
		Engine.Frame();
		Assert.Equal("Loading", Application.loadedLevelName);
		GUIText continueText = GameObject.Find("continueText").guiText;
		Engine.Frame();
		Assert.Contains(GameObject.Find("hintText").guiText.text, Enumerable.Range(0, 10).Select(HintsList.getHint));
		Assert.Equal(2, PlayerPrefs.GetInt("gameMode"));
		// The continue text stays hidden while loading and appears, starting with Waking, only
		// once the new scene is active.
		Assert.False(continueText.enabled);
		RunLoading();
		Assert.Equal("CreditsAndroid", Application.loadedLevelName);
		Assert.True(continueText.enabled);
		Assert.StartsWith("Waking", continueText.text);
		Assert.True(kept == null);
		Assert.Empty(Engine.errors);
	}

	// The screen grabbed by the scene before slides out first; only then the level loads, here by number.
	[Fact]
	public void Loading_slides_the_kept_screen_texture_away_before_loading_the_numbered_level(){
		Host.Start("ErrorScreen");
		// The texture is disabled and kept across scene loads, as a grabbed screen would be;
		// Loading enables it and slides it out.
		GameObject tex = Scenes.Texture("TestTex", 0.5f, 0.5f, 1, 1).gameObject;
		tex.guiTexture.enabled = false;
		Object.DontDestroyOnLoad(tex);
		// An empty name with level number 8 loads by number, which here ends at CreditsAndroid.
		Play.ToLoading("", 8, 1);
		Engine.Frame();
		Camera texCamera = GameObject.Find("TexCamera").camera;
		Host.Frames(15);
		Assert.True(tex.guiTexture.enabled);
		// Midway the two cameras split the screen: the main camera starts where TexCamera's rect
		// ends and covers half the width.
		Assert.Equal(texCamera.rect.width, Camera.main.rect.x, 3);
		Assert.Equal(0.5f, Camera.main.rect.width, 3);
		// Time.frameCount counts from the start of the run, so the cap of 100 covers the whole
		// slide, not only this loop.
		while(texCamera.enabled){
			Assert.True(Time.frameCount < 100, "the slide never ends");
			Engine.Frame();
		}
		Assert.Equal("Loading", Application.loadedLevelName);
		// After the slide the texture is destroyed and the main camera covers the full screen
		// again, all before the level load ends.
		Assert.True(tex == null);
		Assert.Equal(1f, Camera.main.rect.width);
		Assert.Equal(0f, Camera.main.rect.x);
		RunLoading();
		Assert.Equal("CreditsAndroid", Application.loadedLevelName);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void ErrorScreen_shows_the_savefile_message_and_Button1_goes_through_Loading_to_the_main_menu(){
		Host.Start("ErrorScreen");
		// errorMsg is read on the next frame, so it can be set after the start: 1 selects the
		// savefile message.
		PlayerPrefs.SetInt("errorMsg", 1);
		Engine.Frame();
		Assert.Contains("savefile might be corrupted", GameObject.Find("Message").guiText.text);
		Host.Tap("Button1");
		Assert.Equal("Loading", Application.loadedLevelName);
		RunLoading();
		Assert.Equal("MainMenuAndroid", Application.loadedLevelName);
		Assert.Empty(Engine.errors);
	}

	// errorMsg 3 (the licence message) leads back to the logo; a tap beside the button does nothing.
	[Fact]
	public void ErrorScreen_licence_message_returns_to_Logo_and_ignores_taps_beside_the_button(){
		Host.Start("ErrorScreen");
		PlayerPrefs.SetInt("errorMsg", 3);
		Engine.Frame();
		Assert.StartsWith("Please restart the game", GameObject.Find("Message").guiText.text);
		Host.Tap(new Vector2(10, 10));
		Assert.Equal("ErrorScreen", Application.loadedLevelName);
		Host.Tap("Button1");
		RunLoading();
		Assert.Equal("Logo", Application.loadedLevelName);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Credits_scroll_show_the_prompt_and_a_touch_goes_through_Loading_to_the_main_menu(){
		Host.Start("CreditsAndroid");
		Engine.Frame();
		Transform credits = GameObject.Find("Credits").transform;
		GUIText prompt = GameObject.Find("ContinueGUI").guiText;
		Assert.StartsWith("The Harmony Of Buku", credits.guiText.text);
		// With the frame above this makes 840 frames, 28 seconds at 30 frames a second; y reaching
		// 4 means the text rises one unit every 210 frames, and the prompt is still off.
		Host.Frames(30 * 7 * 4 - 1);
		Assert.Equal(4f, credits.position.y, 2);
		Assert.False(prompt.enabled);
		Host.Frames(30 * 7 / 2);
		Assert.True(prompt.enabled);
		Host.Tap(new Vector2(400, 240));
		Assert.Equal("Loading", Application.loadedLevelName);
		RunLoading();
		Assert.Equal("MainMenuAndroid", Application.loadedLevelName);
		Assert.Empty(Engine.errors);
	}

	// Past y 11 with the music over, the prompt changes; from the review, a touch goes back there.
	[Fact]
	public void Credits_end_with_the_holiday_text_and_return_to_the_review_when_asked(){
		Host.Start("CreditsAndroid");
		PlayerPrefs.SetInt("LevelSelectReturn", 1);
		// 30 * 7 * 11 - 10 = 2300 frames keeps y just under 11 at 210 frames a unit; the 20 frames
		// after carry it past.
		Host.Frames(30 * 7 * 11 - 10);
		GUIText prompt = GameObject.Find("ContinueGUI").guiText;
		Assert.DoesNotContain("holiday", prompt.text);
		Host.Frames(20);
		Assert.StartsWith("Let's go on holiday!", prompt.text);
		Host.Tap(new Vector2(400, 240));
		RunLoading();
		Assert.Equal("ReviewScene", Application.loadedLevelName);
		Assert.Empty(Engine.errors);
	}

	// The main menu after its logo intro, when it takes touches; with a save file written first or none.
	static void StartMenu(bool withSave){
		SavedGameData.deleteSaveGame();
		if(withSave) SavedGameData.loadSavedGame();
		Host.Start("MainMenuAndroid");
		Host.Frames(70);
	}

	static bool Shown(string name){
		GameObject go = GameObject.Find(name);
		// A missing object counts as hidden; a found one must carry a GUIElement.
		return go != null && go.GetComponent<GUIElement>().enabled;
	}

	[Fact]
	public void MainMenu_continue_fills_LOADING_and_loads_LevelSelect_through_Loading(){
		StartMenu(true);
		Assert.True(Shown("Button2") && Shown("Button1Text"));
		// The tracker has logged the session start and the menu screen once the menu is up.
		Assert.Equal(new[]{"StartSession", "LogScreen Main Menu."}, GameObject.Find("GAv3").GetComponent<GoogleAnalyticsV3>().hits);
		LoadingData data = GameObject.Find("_LOADING").GetComponent<LoadingData>();
		Host.Tap("Button2");
		Assert.Equal("Loading", Application.loadedLevelName);
		// Continue fills the _LOADING data with a name, -1 for no number, and an ad; the new game
		// in the next test asks for no ad.
		Assert.Equal(("LevelSelect", -1, true), (data.levelName, data.levelNum, data.showAd));
		Assert.Empty(Engine.errors);
		RunLoading();
		Assert.Equal("LevelSelect", Application.loadedLevelName);
	}

	[Fact]
	public void MainMenu_new_game_over_a_save_asks_first_and_yes_erases_it_and_loads_the_tutorial(){
		StartMenu(true);
		LoadingData data = GameObject.Find("_LOADING").GetComponent<LoadingData>();
		Host.Tap("Button1");
		Assert.Contains("erase", GameObject.Find("ConfirmationDialog/Question").guiText.text);
		Host.Tap("Button2");
		Assert.Equal("MainMenuAndroid", Application.loadedLevelName);
		Host.Tap("NoButton");
		Assert.Null(GameObject.Find("ConfirmationDialog"));
		Assert.True(SavedGameData.doesSaveFileExists());
		Host.Tap("Button1");
		Host.Tap("YesButton");
		// Yes deletes the file, sets typeInfo to 0 and leaves for Loading in one tap.
		Assert.False(SavedGameData.doesSaveFileExists());
		Assert.Equal(0, PlayerPrefs.GetInt("typeInfo", -1));
		Assert.Equal("Loading", Application.loadedLevelName);
		Assert.Equal(("TutorialScene", -1, false), (data.levelName, data.levelNum, data.showAd));
		Assert.Empty(Engine.errors);
	}

	// Without a save, Continue stays hidden and dead, and New game starts without the dialog.
	[Fact]
	public void MainMenu_without_a_save_hides_Continue_and_starts_a_new_game_at_once(){
		StartMenu(false);
		Assert.False(Shown("Button2") || Shown("Button1Text"));
		Host.Tap("Button2");
		Assert.Equal("MainMenuAndroid", Application.loadedLevelName);
		Host.Tap("Button1");
		Assert.Equal("Loading", Application.loadedLevelName);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void MainMenu_options_are_kept_in_PlayerPrefs_applied_on_Back_and_reset_after_confirmation(){
		StartMenu(false);
		// The orientation is set first to show that the option is applied only on Back, not when
		// ticked.
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		Host.Tap("Button4");
		Assert.True(Shown("Window") && !Shown("Button1"));
		Assert.True(Shown("TickerEnable") && Shown("TickerShow") && Shown("TickerLeft"));
		Host.Tap("TickDisable");
		Host.Tap("TickDisable");
		Host.Tap("TickTxtHide");
		Host.Tap("TickRight");
		Assert.True(Shown("TickerDisable") && !Shown("TickerEnable") && Shown("TickerHide") && Shown("TickerRight"));
		Assert.Equal((0, 0, 1), (PlayerPrefs.GetInt("avoidDoubleTouching"), PlayerPrefs.GetInt("showPauseButton"), PlayerPrefs.GetInt("screenOrientation")));
		Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
		Host.Tap("BackButton");
		Assert.Equal(ScreenOrientation.LandscapeRight, Screen.orientation);
		Assert.True(Shown("Button1") && GameObject.Find("TickDisable") == null);
		Host.Tap("Button4");
		Assert.True(Shown("TickerDisable") && Shown("TickerHide") && Shown("TickerRight"));
		Host.Tap("ResetButton");
		Assert.Contains("reset", GameObject.Find("ConfirmationDialog/Question").guiText.text);
		Host.Tap("YesButton");
		// Reset deletes the screenOrientation key, so the default -1 comes back, and the ticks
		// return to their first state.
		Assert.Equal(-1, PlayerPrefs.GetInt("screenOrientation", -1));
		Assert.True(Shown("TickerEnable") && Shown("TickerShow") && Shown("TickerLeft") && !Shown("TickerRight"));
		// Each opening of Options logs a screen, Back logs the menu again, and the confirmed reset
		// logs Options once more.
		Assert.Equal(new[]{"StartSession", "LogScreen Main Menu.", "LogScreen Options Main Menu.", "LogScreen Main Menu.", "LogScreen Options Main Menu.", "LogScreen Options Main Menu."},
			GameObject.Find("GAv3").GetComponent<GoogleAnalyticsV3>().hits);
		Assert.Empty(Engine.errors);
	}

	// The program started again with the same data folder finds the options chosen before.
	[Fact]
	public void MainMenu_options_chosen_are_there_at_the_next_start(){
		StartMenu(false);
		Host.Tap("Button4");
		Host.Tap("TickDisable");
		Host.Tap("TickHide");
		Host.Tap("TickRight");
		Host.Start("MainMenuAndroid");
		Host.Frames(70);
		Host.Tap("Button4");
		Assert.True(Shown("TickerDisable") && Shown("TickerHide"));
		Assert.Equal((0, 0, 1), (PlayerPrefs.GetInt("avoidDoubleTouching"), PlayerPrefs.GetInt("showPauseButton"), PlayerPrefs.GetInt("screenOrientation")));
	}

	// The Sandbox button lies under Reset: with Options open it is hidden like the other menu buttons.
	[Fact]
	public void MainMenu_reset_over_the_hidden_sandbox_button_asks_to_reset_and_stays_in_the_menu(){
		StartMenu(false);
		Assert.True(Shown("Button7"));
		Host.Tap("Button4");
		Assert.False(Shown("Button7") || Shown("Button7Text"));
		Host.Tap(new Vector2(560, 115));
		Host.Frames(2);
		Assert.Equal("MainMenuAndroid", Application.loadedLevelName);
		Assert.Contains("reset", GameObject.Find("ConfirmationDialog/Question").guiText.text);
		Host.Tap("NoButton");
		Host.Tap("BackButton");
		Assert.True(Shown("Button7") && Shown("Button7Text"));
	}

	[Fact]
	public void MainMenu_paid_version_link_and_quit_are_recorded_and_credits_load_through_Loading(){
		StartMenu(false);
		PlayerPrefs.SetInt("LevelSelectReturn", 1);
		Host.Tap("Button6");
		Assert.Equal(new[]{"market://details?id=com.ZenreZaEntertainment.THOB.paid"}, Application.openedURLs);
		Host.Tap("Button3");
		// hasQuit is set, yet the menu still takes the next tap.
		Assert.True(Application.hasQuit);
		Host.Tap("Button5");
		// Credits clear LevelSelectReturn to 0, so they end at the main menu rather than the
		// review.
		Assert.Equal(0, PlayerPrefs.GetInt("LevelSelectReturn", 1));
		RunLoading();
		Assert.Equal("CreditsAndroid", Application.loadedLevelName);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void SaveGame_progress_written_is_read_back_the_same_in_a_later_run(){
		StartMenu(false);
		SavedGameData.loadSavedGame();
		// Level 2 is stored as completed at difficulty 1; level 3 is left untouched to check that
		// nothing spills over.
		SavedGameData.setLevelCompleted(2, 1);
		SavedGameData.addCollectedNotes(120);
		SavedGameData.setFoundTreasure("Level1Android", 0);
		SavedGameData.setBoughtItem(1, true);
		SavedGameData.setVinylTime(2, 95);
		SavedGameData.increaseTimesDied();
		SavedGameData.increasePlayTime(12.5f);
		SavedGameData.setOpenWorld(0);
		// A later run: the game starts from the menu with nothing in memory but what it reads.
		SavedGameData.initSaveGame();
		Host.Start("MainMenuAndroid");
		Host.Frames(70);
		Assert.True(Shown("Button2"));
		Assert.True(SavedGameData.loadSavedGame());
		Assert.True(SavedGameData.hasCompletedLevel(2) && !SavedGameData.hasCompletedLevel(3));
		Assert.Equal(1, SavedGameData.getDifficultyLevelCompleted(2));
		Assert.Equal(120, SavedGameData.getTotalCollectedNotes());
		Assert.True(SavedGameData.hasFoundTreasure(0, "Level1Android"));
		// The treasure in Level1Android is counted under index 2, the index the analytics test
		// logs as CTLI:2.
		Assert.Equal(1, SavedGameData.getFoundTreasures(2));
		Assert.True(SavedGameData.getBoughtItem(1) && !SavedGameData.getBoughtItem(0));
		Assert.Equal(95, SavedGameData.getVinylTime(2));
		Assert.True(SavedGameData.getWorldOpen(0));
		Assert.Equal(1, SavedGameData.getTimesDied());
		// 12.5 is exact in binary, so plain float equality holds after the round trip.
		Assert.Equal(12.5f, SavedGameData.getSecondsPlayed());
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void SaveGame_a_damaged_file_stores_errorMsg_1_and_shows_the_ErrorScreen(){
		StartMenu(true);
		// Four bytes overwrite the save file in persistentDataPath; loading fails, writes errorMsg
		// 1, and within two frames the ErrorScreen is active.
		System.IO.File.WriteAllBytes(System.IO.Path.Combine(Application.persistentDataPath, "ikvindhelemaalmooi.bin"), new byte[]{ 0, 1, 2, 3 });
		Assert.False(SavedGameData.loadSavedGame());
		Assert.Equal(1, PlayerPrefs.GetInt("errorMsg"));
		Host.Frames(2);
		Assert.Equal("ErrorScreen", Application.loadedLevelName);
		Assert.Contains("savefile might be corrupted", GameObject.Find("Message").guiText.text);
		SavedGameData.deleteSaveGame();
	}

	[Fact]
	public void Analytics_packets_queued_by_the_save_become_one_LogEvent_each_and_the_queue_empties(){
		SavedGameData.deleteSaveGame();
		// The save and the packet queue are static, so earlier tests may have left them filled.
		SavedGameData.analyticsPackets.Clear();
		Host.Start("LevelSelect");
		Engine.Frame();
		GoogleAnalyticsV3 tracker = GameObject.Find("GAv3").GetComponent<GoogleAnalyticsV3>();
		SavedGameData.setBoughtItem(2, true);
		SavedGameData.setFoundTreasure("Level1Android", 1);
		SavedGameData.setLevelCompleted(3, 2);
		// One frame turns the three queued packets into LogEvent hits in the order queued, after
		// the screen log.
		Engine.Frame();
		Assert.Equal(new[]{
			"LogScreen Level select.",
			"LogEvent 3. Shop | BI:2 | BI(DUP):2 | 1",
			"LogEvent 4. Collected Treasure | CTLI:2 | Treasure:1 | 1",
			"LogEvent 1. Levels | CL:3 | Level(DUP):3 | 1"}, tracker.hits);
		Assert.Empty(SavedGameData.analyticsPackets);
		Engine.Frame();
		Assert.Equal(4, tracker.hits.Count);
		Assert.Empty(Engine.errors);
	}
}
