/*
 * Plays Level1Android, the main menu and the tutorial through the test host, checking movement,
 * crates, notes, deaths, checkpoints, the HUD, pause, chests, vinyl mode, dynamite and magic mode.
 * Start empties the save and starts a scene, and Found caches the player's parts and the HUD
 * camera in static fields. A scene change the game makes passes through Loading; RunLoading, or
 * ThroughLoading to load one on purpose, waits it out and calls Found again, so the fields point
 * at the new scene. Before puts the player a step left of a target x, and WalkAndPunch walks into
 * it and punches.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The level jobs, played on the example's Level1Android (crates along x at z = 0, see Scenes.Level.cs).
public class LevelTests : FreshPrefs {
	/// <summary>
	/// Static, shared by every test in the class and set by Found. After a scene change they point
	/// at the old scene's objects until Found runs again.
	/// </summary>
	static GameObject player;
	static CharacterMotor CM;
	static CollectingStuff CF;
	static GUICamera GC;

	static void Start(string scene = "Level1Android"){
		// The save is deleted and loaded again empty before the scene starts, so each level sees
		// no earlier progress.
		SavedGameData.deleteSaveGame();
		SavedGameData.loadSavedGame();
		Host.Start(scene);
		Engine.Frame();
		// Only when the scene has a tagged player; otherwise the fields keep their earlier values.
		if(GameObject.FindWithTag("Player")) Found();
	}

	static void Found(){
		player = GameObject.FindWithTag("Player");
		CM = player.GetComponent<CharacterMotor>();
		CF = player.GetComponent<CollectingStuff>();
		GC = Camera.main.GetComponent<GUICamera>();
	}

	// As the game's setLoadingScene calls do: _LOADING filled and kept, Loading loaded, run till it hands over.
	static void ThroughLoading(string levelName, int levelNum, int gameMode){
		Play.ToLoading(levelName, levelNum, gameMode);
		RunLoading();
	}

	static void RunLoading(){
		// One frame lets Loading start. The loop then waits until another scene is loaded, and one
		// more frame lets that scene start before Found reads it.
		Engine.Frame();
		Play.Until(() => Application.loadedLevelName != "Loading");
		Engine.Frame();
		if(GameObject.FindWithTag("Player")) Found();
	}

	// Puts the player (facing right) a step before x, with the camera snapped, as TeleportTo does.
	static void Before(float x, float y = 0){
		// Example: Before(10) puts the player at (8.8, 0, 0), facing +x. The rail camera jumps
		// straight there instead of gliding, and two frames let both settle.
		player.transform.position = new Vector3(x - 1.2f, y, 0);
		player.transform.rotation = Quaternion.LookRotation(Vector3.right);
		Camera.main.GetComponent<RailCamera>().goImm();
		Host.Frames(2);
	}

	static void WalkAndPunch(float x){
		Before(x);
		// Eight frames of walking cover the 1.2-unit step up to the target. The punch key is then
		// held for three frames, and three more let the hit take effect.
		Host.Hold(KeyCode.RightArrow, 8);
		Host.Hold(KeyCode.LeftControl, 3);
		Host.Frames(3);
	}

	static GameObject CrateAt(string tag, float x){
		// FindGameObjectsWithTag finds only active objects, so a crate must be fetched before it
		// breaks to be checked afterwards. First throws if no crate of that tag lies within 0.1 of
		// x.
		return GameObject.FindGameObjectsWithTag(tag).First(c => Mathf.Abs(c.transform.position.x - x) < 0.1f);
	}

	// A touch in the middle of a GUI rect (origin top-left), in screen pixels.
	static Vector2 Centre(Rect r, float dx = 0){
		// GUI rects count y from the top and touches from the bottom. Example: Rect(10, 20, 100,
		// 40) on a 480-pixel-high screen gives (60 + dx, 440).
		return new Vector2(r.x + r.width / 2 + dx, Screen.height - r.y - r.height / 2);
	}

	static float Peak(int frames){
		// Starts from the current height, so a jump begun this frame is measured from where it
		// took off.
		float top = player.transform.position.y;
		for(int i = 0; i < frames; i++){
			Engine.Frame();
			top = Mathf.Max(top, player.transform.position.y);
		}
		return top;
	}

	static void DieAtDeadCrate(){
		// Walking right from a step before the dead crate runs into it, and outside magic mode
		// that touch kills.
		Before(Scenes.level1DeadCrate);
		Host.Hold(KeyCode.RightArrow, 8);
		Assert.True(CM.isPlayerDead());
	}

	[Fact]
	public void Keys_and_joypad_touches_move_jump_and_punch_the_player_on_the_ground(){
		Start();
		// Three frames so the player has landed at y 0 before input begins.
		Host.Frames(3);
		Assert.True(CM.IsGrounded());
		Assert.Equal(0f, player.transform.position.y, 3);
		// A touch begun in the move area and then moved 80 pixels right reads as full right input,
		// 1 on touchRaw.x. 15 frames of it move the player 1.5 to 2.1 units.
		Input.SetTouches(new Touch(0, Centre(GC.joypadMoveRect), TouchPhase.Began));
		Engine.Frame();
		Input.SetTouches(new Touch(0, Centre(GC.joypadMoveRect, 80), TouchPhase.Moved));
		Host.Frames(15);
		Assert.Equal(1f, CM.touchRaw.x, 3);
		Assert.InRange(player.transform.position.x, 1.5f, 2.1f);
		// The move touch is kept while a second touch starts in the jump area, so moving and
		// jumping work together.
		Input.SetTouches(new Touch(0, Centre(GC.joypadMoveRect, 80), TouchPhase.Moved), new Touch(1, Centre(GC.joypadJumpRect), TouchPhase.Began));
		Assert.InRange(Peak(12), 1f, 1.4f);
		Input.SetTouches(new Touch(1, Centre(GC.joypadAttackRect), TouchPhase.Began));
		Host.Frames(2);
		Assert.True(CM.getIsPunching());
		// No touches at all releases both, and 30 frames bring the player back to the ground.
		Input.SetTouches();
		Host.Frames(30);
		Assert.True(CM.IsGrounded());
		Assert.Equal(0f, player.transform.position.y, 3);
		float x = player.transform.position.x;
		// The keyboard gives the same distance and jump height as the joypad.
		Host.Hold(KeyCode.LeftArrow, 15);
		Assert.InRange(x - player.transform.position.x, 1.5f, 2.1f);
		Input.SetKey(KeyCode.Space, true);
		Assert.InRange(Peak(12), 1f, 1.4f);
		Input.SetKey(KeyCode.Space, false);
		// The blob shadow lies on the ground under the player.
		Host.Frames(30);
		Transform shadow = GameObject.Find("Shadow").transform;
		Assert.Equal(player.transform.position.x, shadow.position.x, 3);
		Assert.Equal(0.02f, shadow.position.y, 3);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void A_punch_or_a_landing_breaks_a_crate_into_pooled_debris_with_notes_that_goes_back_to_its_pool(){
		Start();
		// Breaks in one frame each get a pooled sound: two of dead crates, three of the others.
		SoundController sc = Camera.main.GetComponent<SoundController>();
		// Five break sounds in one frame, two with argument 1 for dead crates and three with 2,
		// each play on their own pooled source.
		for(int i = 0; i < 5; i++) sc.breakingCrateSound(i < 2 ? 1 : 2);
		Engine.Frame();
		AudioSource[] playing = Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().Where(s => s.isPlaying).ToArray();
		Assert.Equal(2, playing.Count(s => s.name.StartsWith("BreakDeadCrateSound")));
		Assert.Equal(3, playing.Count(s => s.name.StartsWith("BreakCrateSound")));

		GameObject crate = CrateAt("Crates", Scenes.level1Crate);
		WalkAndPunch(Scenes.level1Crate);
		Assert.False(crate.activeSelf);
		// Pooled debris appears exactly where the crate stood, with one to three ordinary notes
		// within a unit; solo notes are left out of the count.
		BrokenCrateController debris = Object.FindObjectsOfType(typeof(BrokenCrateController)).Cast<BrokenCrateController>()
			.Single(b => b.enabled && b.transform.position == crate.transform.position);
		int notes = Object.FindObjectsOfType(typeof(MusicNoteBehaviour)).Cast<MusicNoteBehaviour>()
			.Count(n => n.enabled && !n.isSoloNote() && Vector3.Distance(n.transform.position, crate.transform.position) < 1);
		Assert.InRange(notes, 1, 3);
		// 75 frames later the debris is disabled and parked at (0, -10, 0) for reuse.
		Host.Frames(75);
		Assert.False(debris.enabled);
		Assert.Equal(new Vector3(0, -10, 0), debris.transform.position);

		// Landing on the second crate breaks it and bounces the player up.
		GameObject crate2 = CrateAt("Crates", Scenes.level1Crate2);
		// Dropped from 1.5 units above the second crate, the player breaks it on landing within 8
		// frames and is sent up again.
		player.transform.position = new Vector3(Scenes.level1Crate2, 1.5f, 0);
		Host.Frames(8);
		Assert.False(crate2.activeSelf);
		Assert.True(CM.getIsCrateJump());
		Assert.True(CM.getVelo().y > 0);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Touched_notes_fly_to_the_HUD_and_the_counter_shows_the_new_total(){
		Start();
		GameObject first = GameObject.Find("MusicNote");
		// 13 frames in, the first note has been touched. It is now a child of the camera, flying
		// to the counter, and the count stays 0 until it arrives.
		Host.Hold(KeyCode.RightArrow, 13);
		Assert.Equal(Camera.main.transform, first.transform.parent);
		Assert.Equal(0, CF.getNotes());
		// After 25 frames of walking and 30 of waiting, three notes are counted, the label reads
		// 3, and no note is left in the scene.
		Host.Hold(KeyCode.RightArrow, 12);
		Host.Frames(30);
		Assert.Equal(3, CF.getNotes());
		Assert.Equal("3", GameObject.Find("GUICamera/NotesLabel").guiText.text);
		Assert.Null(GameObject.Find("MusicNote"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void A_death_respawns_at_the_last_checkpoint_with_its_values_and_no_lives_left_restarts_the_level(){
		Start();
		// The first 25 frames collect the three notes the checkpoint then keeps.
		Host.Hold(KeyCode.RightArrow, 25);
		WalkAndPunch(Scenes.level1PedalUpCrate);
		WalkAndPunch(Scenes.level1Checkpoint);
		Assert.True(GameObject.Find("CPText").activeSelf);
		GameObject crate2 = CrateAt("Crates", Scenes.level1Crate2);
		WalkAndPunch(Scenes.level1Crate2);
		Assert.False(crate2.activeSelf);
		// One pedal up from the pedal-up crate before the checkpoint and one added after it makes
		// 2 at death. The respawn restores the 1 held at the checkpoint.
		CM.increasePedalups();
		DieAtDeadCrate();
		// Dying costs a life, 3 to 2, and puts the sad face on the body.
		Assert.Equal(2, CM.getPlayerLifes());
		Assert.Equal("SadFace", GameObject.Find("Player/SK_Body").renderer.sharedMaterial.GetTexture("_BaseTexture").name);
		Host.Frames(60);
		Assert.Equal(0.5f, GameObject.Find("FadeTexture").guiTexture.color.a, 2);
		// At 60 frames the fade is half way. By 70 the player stands at the checkpoint with its
		// notes and pedal ups, and the crate broken after it is back in place.
		Host.Frames(10);
		Assert.False(CM.isPlayerDead());
		Assert.Equal(Scenes.level1Checkpoint, player.transform.position.x, 3);
		Assert.Equal(3, CF.getNotes());
		Assert.Equal(1, CM.getPedalUps());
		Assert.True(crate2.activeSelf);
		Assert.True(Vector3.Distance(new Vector3(Scenes.level1Crate2, 0.5f, 0), crate2.transform.position) < 0.02f);
		Assert.Equal("DefFace", GameObject.Find("Player/SK_Body").renderer.sharedMaterial.GetTexture("_BaseTexture").name);

		// Two more deaths spend the last lives. At 0 the level loads afresh through Loading within
		// 100 frames, with 3 lives at the origin.
		DieAtDeadCrate();
		Host.Frames(70);
		DieAtDeadCrate();
		Assert.Equal(0, CM.getPlayerLifes());
		for(int i = 0; i < 100 && Application.loadedLevelName == "Level1Android"; i++) Engine.Frame();
		Assert.Equal("Loading", Application.loadedLevelName);
		RunLoading();
		Assert.Equal("Level1Android", Application.loadedLevelName);
		Host.Frames(2);
		Assert.Equal(3, CM.getPlayerLifes());
		Assert.Equal(Vector3.zero, player.transform.position);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void The_HUD_shows_lives_pedal_ups_and_the_countdown_and_the_pause_texture_pauses_till_the_Pause_button(){
		Start();
		// Punching the pedal-up crate shows and enables the pedal-up label at 1.
		WalkAndPunch(Scenes.level1PedalUpCrate);
		Host.Frames(10);
		Assert.Equal("1", GameObject.Find("GUICamera/PedalUpLabel").guiText.text);
		Assert.True(GameObject.Find("GUICamera/PedalUpLabel").guiText.enabled);
		DieAtDeadCrate();
		Host.Frames(70);
		// After one death the third life shows its dead texture instead.
		Assert.False(GameObject.Find("GUICamera/Life3").guiTexture.enabled);
		Assert.True(GameObject.Find("GUICamera/Life3Dead").guiTexture.enabled);
		Assert.True(GameObject.Find("GUICamera/Life2").guiTexture.enabled);
		// Walking through the countdown trigger starts the timer at 10 seconds.
		Before(Scenes.level1Countdown);
		Host.Hold(KeyCode.RightArrow, 10);
		Assert.Equal("10  seconds  left.", GameObject.Find("GUICamera/Timer").guiText.text);

		// Pausing stops time, so holding right moves nothing, and hides the jump button. The Pause
		// button, pressed for one frame, brings time and the button back.
		Assert.True(Host.Tap("Pause"));
		Assert.Equal(0f, Time.timeScale);
		Assert.True(GameObject.Find("pauseGameGUI/PausedText").activeSelf);
		float x = player.transform.position.x;
		Host.Hold(KeyCode.RightArrow, 10);
		Assert.Equal(x, player.transform.position.x);
		Assert.False(GameObject.Find("GUICamera/Jump").guiTexture.enabled);
		Input.SetButton("Pause", true);
		Engine.Frame();
		Input.SetButton("Pause", false);
		Host.Frames(2);
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(GameObject.Find("pauseGameGUI/PausedText"));
		Assert.True(GameObject.Find("GUICamera/Jump").guiTexture.enabled);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void A_grounded_punch_opens_a_chest_whose_notes_are_collected_and_the_treasure_recorded_so_it_is_gone_next_time(){
		Start();
		// A chest punched on the ground takes control away while it opens. 90 frames later control
		// is back, 6 notes and 1 treasure are counted, and slot 0 of Level1Android is saved as
		// found.
		WalkAndPunch(Scenes.level1Treasure);
		Assert.False(CM.canControl);
		Host.Frames(90);
		Assert.True(CM.canControl);
		Assert.Equal(6, CF.getNotes());
		Assert.Equal(1, CF.getTreasures());
		Assert.True(SavedGameData.hasFoundTreasure(0, "Level1Android"));
		Host.Frames(40);
		Assert.Null(GameObject.Find("Treasure"));
		ThroughLoading("Level1Android", 6, 1);
		// After the reload no Treasure-tagged object is found, since the saved treasure is left
		// out.
		Assert.Null(GameObject.FindWithTag("Treasure"));
		Assert.Empty(Engine.errors);
	}

	// As a new user plays it: New game, YES to the tutorial, the chest and the crystal; no save was loaded before.
	[Fact]
	public void A_level_played_after_New_game_records_its_chest_completion_and_notes_and_returns_to_LevelSelect(){
		// A fresh start on a fresh data folder: no save file, nothing loaded.
		SavedGameData.deleteSaveGame();
		// isInit is a private static field reached by reflection. If it is renamed, GetField
		// returns null and SetValue throws, failing the test before it starts.
		typeof(SavedGameData).GetField("isInit", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
		Host.Start("MainMenuAndroid");
		// Set after the menu has started; the level completed below is saved with difficulty 1.
		PlayerPrefs.SetInt("playMode", 1);
		Host.Frames(70);
		// 70 frames let the menu come up. Button1 starts a new game, which passes through Loading
		// to the tutorial and its question.
		Host.Tap("Button1");
		RunLoading();
		Play.UntilScene("TutorialQuestion");
		Host.Tap("YES");
		RunLoading();
		Assert.Equal("Level1Android", Application.loadedLevelName);
		// What reaches the file is level 2 completed, 6 notes and the chest found.
		WalkAndPunch(Scenes.level1Treasure);
		Host.Frames(130);
		Before(Scenes.level1Crystal);
		Host.Hold(KeyCode.RightArrow, 5);
		Assert.True(CM.isLevelFinished());
		RunLoading();
		Assert.Equal("LevelSelect", Application.loadedLevelName);
		SavedGameData.loadSavedGame();
		Assert.True(SavedGameData.hasCompletedLevel(2));
		Assert.Equal(1, SavedGameData.getDifficultyLevelCompleted(2));
		Assert.Equal(6, SavedGameData.getTotalCollectedNotes());
		Assert.True(SavedGameData.hasFoundTreasure(0, "Level1Android"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Vinyl_mode_counts_down_runs_the_clock_a_time_plate_holds_it_and_the_level_end_saves_the_time_and_asks(){
		Start();
		ThroughLoading("Level1Android", 6, 2);
		GUIText countDown = GameObject.Find("VinylMode/CountDown").guiText, clock = GameObject.Find("VinylMode/Timer").guiText;
		// 20 frames into the vinyl countdown it reads 3 and control is off. Holding right for 60
		// frames leaves the player at x 0 while it counts down to 1.
		Host.Frames(20);
		Assert.Equal("3", countDown.text);
		Assert.False(CM.canControl);
		Host.Hold(KeyCode.RightArrow, 60);
		Assert.Equal(0f, player.transform.position.x);
		Assert.Equal("1", countDown.text);
		Host.Frames(15);
		// 15 frames later Go! appears, and control, the clock and magic mode all start together.
		Assert.Equal("Go!", countDown.text);
		Assert.True(CM.canControl && clock.enabled && CM.playerIsInMagicMode());
		Host.Hold(KeyCode.RightArrow, 25);
		string held = clock.text;
		// The walk has passed a time plate, now gone, and the clock keeps the same text for 30
		// frames.
		Assert.Null(GameObject.FindWithTag("TimePlate"));
		Host.Frames(30);
		Assert.Equal(held, clock.text);
		Before(Scenes.level1Crystal);
		Host.Hold(KeyCode.RightArrow, 5);
		VinylMode vinyl = GameObject.Find("VinylMode").GetComponent<VinylMode>();
		int time = vinyl.getTotalTime();
		// At the crystal, the shown time and the saved vinyl time for level 2 both come from
		// getTotalTime.
		Assert.Equal("Your   time :   " + LevelInfoBehaviour.convertToTime(time), GameObject.Find("vinylText").guiText.text);
		SavedGameData.loadSavedGame();
		Assert.Equal(time, SavedGameData.getVinylTime(2));
		// No returns to LevelSelect with gameMode back at 1.
		Assert.True(Host.Tap("NoButton"));
		RunLoading();
		Assert.Equal("LevelSelect", Application.loadedLevelName);
		Assert.Equal(1, PlayerPrefs.GetInt("gameMode"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Holding_jump_and_attack_aims_the_dynamite_the_throw_places_it_and_its_blast_breaks_the_crates_around(){
		Start();
		SavedGameData.setBoughtItem(0, true);
		SavedGameData.setBoughtItem(2, true);
		ThroughLoading("Level1Android", 6, 1);
		// With items 0 and 2 bought, the reloaded level starts with one pedal up. In the last
		// test, item 0 without a pedal up gets no special.
		Assert.Equal(1, CM.getPedalUps());
		GameObject crate2 = CrateAt("Crates", Scenes.level1Crate2);
		Before(Scenes.level1Crate2 - 1.8f);
		Host.Frames(30);
		// Jump and attack held together for 62 frames start the aim: basic controls and control go
		// off and the Throw button shows.
		Input.SetKey(KeyCode.Space, true);
		Input.SetKey(KeyCode.LeftControl, true);
		Host.Frames(62);
		Input.SetKey(KeyCode.Space, false);
		Input.SetKey(KeyCode.LeftControl, false);
		Host.Frames(2);
		Assert.False(CM.getShowBasicControls() || CM.canControl);
		Assert.True(GameObject.Find("GUICamera/Throw").guiTexture.enabled);
		Vector3 aim = Camera.main.WorldToViewportPoint(crate2.transform.position);
		// The aim touch is the crate's viewport point scaled to screen pixels.
		Input.SetTouches(new Touch(0, new Vector2(aim.x * Screen.width, aim.y * Screen.height), TouchPhase.Began));
		Host.Frames(2);
		Input.SetTouches();
		// The throw spends the pedal up and gives control back. 20 frames later the dynamite lies
		// within 1.1 units of the crate, which still stands.
		Host.Tap(Centre(GC.throwPartnerRect));
		Assert.Equal(0, CM.getPedalUps());
		Assert.True(CM.getShowBasicControls() && CM.canControl);
		Host.Frames(20);
		Assert.True(crate2.activeSelf);
		Assert.True(Vector3.Distance(GameObject.Find("Partner").transform.position, crate2.transform.position) < 1.1f);
		// A two-frame jump-and-attack press sets it off: the crate breaks, and the dynamite is
		// gone 45 frames later.
		Input.SetKey(KeyCode.Space, true);
		Input.SetKey(KeyCode.LeftControl, true);
		Host.Frames(2);
		Input.SetKey(KeyCode.Space, false);
		Input.SetKey(KeyCode.LeftControl, false);
		Host.Frames(2);
		Assert.False(crate2.activeSelf);
		Host.Frames(45);
		Assert.Null(GameObject.Find("Partner"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void A_magic_crate_gives_magic_mode_for_its_time_in_which_dead_crates_break_instead_of_killing(){
		Start();
		// Magic mode swaps the theme for its own music, and a dead crate walked into breaks while
		// the player lives. After 300 frames the mode ends and the theme is back.
		WalkAndPunch(Scenes.level1MagicCrate);
		Assert.True(CM.playerIsInMagicMode());
		Assert.True(GameObject.Find("MagicMode").audio.isPlaying);
		Assert.False(GameObject.Find("AudioTheme").audio.isPlaying);
		GameObject dead = CrateAt("DeadCrate", Scenes.level1DeadCrate);
		Before(Scenes.level1DeadCrate);
		Host.Hold(KeyCode.RightArrow, 12);
		Assert.False(CM.isPlayerDead());
		Assert.False(dead.activeSelf);
		Host.Frames(300);
		Assert.False(CM.playerIsInMagicMode());
		Assert.True(GameObject.Find("AudioTheme").audio.isPlaying);
		Assert.Empty(Engine.errors);
	}

	// New game's way (SlightMove loads TutorialScene by name): Tutorial hands over at once to build index 5, the
	// question; YES (the left half) loads the next index, Level1Android, whose help areas left of the start pause
	// the game and type their line till the dialog input; NO (the right half) the one after, LevelSelect.
	[Fact]
	public void Tutorial_hands_over_to_the_question_whose_YES_leads_to_help_areas_that_pause_and_type_a_line_till_the_dialog_input(){
		Start("TutorialScene");
		Play.UntilScene("TutorialQuestion");
		// (100, 240) lies in the left half, YES; the later tap at (700, 240) is the right half,
		// NO.
		Host.Tap(new Vector2(100, 240));
		RunLoading();
		Assert.Equal("Level1Android", Application.loadedLevelName);
		// Walking left reaches a help area, which pauses the game. 45 frames later the line is
		// typed part way: more than four characters, but not all.
		Host.Hold(KeyCode.LeftArrow, 15);
		Assert.Equal(0f, Time.timeScale);
		Host.Frames(45);
		string typed = GUI.items.Single(i => i.kind == "Label").text;
		Assert.True(typed.Length > 4 && Scenes.tutorialLines[0].StartsWith(typed) && typed != Scenes.tutorialLines[0]);
		float x = player.transform.position.x;
		// Return gives the dialog input: time runs again, the label goes, and walking left carries
		// on past the area.
		Host.Hold(KeyCode.Return, 1);
		Host.Frames(2);
		Assert.Equal(1f, Time.timeScale);
		Assert.DoesNotContain(GUI.items, i => i.kind == "Label");
		Host.Hold(KeyCode.LeftArrow, 10);
		Assert.True(player.transform.position.x < x - 1);

		Start("TutorialScene");
		Play.UntilScene("TutorialQuestion");
		Host.Tap(new Vector2(700, 240));
		RunLoading();
		Assert.Equal("LevelSelect", Application.loadedLevelName);
		Assert.Empty(Engine.errors);
	}

	// Rules the jobs rest on.

	[Fact]
	public void A_checkpoint_refills_lives_and_a_respawn_keeps_chest_notes_but_not_later_ones_nor_the_broken_checkpoint_or_chest(){
		Start();
		// A death before any checkpoint respawns at x 0 with one life fewer; the checkpoint then
		// refills the lives to 3.
		DieAtDeadCrate();
		Host.Frames(70);
		Assert.Equal(0f, player.transform.position.x, 3);
		Assert.Equal(2, CM.getPlayerLifes());
		WalkAndPunch(Scenes.level1Checkpoint);
		Assert.Equal(3, CM.getPlayerLifes());
		WalkAndPunch(Scenes.level1Treasure);
		Host.Frames(130);
		Assert.Equal(6, CF.getNotes());
		// Notes gained after the chest push the count above 6. After the next death it is back at
		// 6, and neither the checkpoint crate nor the chest comes back.
		WalkAndPunch(Scenes.level1Crate2);
		Host.Hold(KeyCode.RightArrow, 8);
		Host.Frames(30);
		Assert.True(CF.getNotes() > 6);
		DieAtDeadCrate();
		Host.Frames(70);
		Assert.Equal(6, CF.getNotes());
		Assert.Null(GameObject.FindWithTag("CPCrate"));
		Assert.Null(GameObject.FindWithTag("Treasure"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Each_crate_tag_breaks_by_its_own_rule(){
		Start();
		// Landings from 1.5 units: an UpCrate throws the player more than 0.8 higher than a plain
		// crate. The landing doesn't break it; only a punch does.
		player.transform.position = new Vector3(Scenes.level1Crate2, 1.5f, 0);
		float plain = Peak(30);
		player.transform.position = new Vector3(Scenes.level1UpCrate, 1.5f, 0);
		float up = Peak(30);
		Assert.True(up > plain + 0.8f);
		Assert.True(CrateAt("UpCrate", Scenes.level1UpCrate).activeSelf);
		WalkAndPunch(Scenes.level1UpCrate);
		Assert.Null(GameObject.FindWithTag("UpCrate"));

		GameObject larger = CrateAt("CrateLarger", Scenes.level1LargerCrate), metal = CrateAt("MetalCrate", Scenes.level1MetalCrate);
		// Larger and metal crates survive punches, and the metal one survives a landing; the
		// larger one breaks when landed on.
		WalkAndPunch(Scenes.level1LargerCrate);
		WalkAndPunch(Scenes.level1MetalCrate);
		player.transform.position = new Vector3(Scenes.level1MetalCrate, 1.5f, 0);
		Host.Frames(15);
		Assert.True(larger.activeSelf && metal.activeSelf);
		player.transform.position = new Vector3(Scenes.level1LargerCrate, 1.5f, 0);
		Host.Frames(8);
		Assert.False(larger.activeSelf);

		// Landing on the pedal-up crate gives the pedal up just as a punch does.
		player.transform.position = new Vector3(Scenes.level1PedalUpCrate, 1.5f, 0);
		Host.Frames(30);
		Assert.Equal(1, CM.getPedalUps());
		// A dead crate is not punched away outside magic mode: its touch kills.
		WalkAndPunch(Scenes.level1DeadCrate);
		Assert.True(CM.isPlayerDead());
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Hard_mode_has_two_lives_and_vinyl_mode_removes_the_collectables_and_YES_retries_in_vinyl_mode(){
		Start();
		// playMode 1 with item 2 gives two lives, both third-life textures hidden, and one pedal
		// up.
		PlayerPrefs.SetInt("playMode", 1);
		SavedGameData.setBoughtItem(2, true);
		ThroughLoading("Level1Android", 6, 1);
		Assert.Equal(2, CM.getPlayerLifes());
		Assert.Equal(1, CM.getPedalUps());
		Assert.False(GameObject.Find("GUICamera/Life3").guiTexture.enabled || GameObject.Find("GUICamera/Life3Dead").guiTexture.enabled);

		// Vinyl mode starts with no pedal ups and without checkpoint, magic, pedal-up and treasure
		// crates or notes. After the 100-frame countdown, a broken crate drops no notes.
		ThroughLoading("Level1Android", 6, 2);
		Assert.Equal(0, CM.getPedalUps());
		foreach(string tag in new[]{"CPCrate", "MagicCrate", "PedalUpCrate", "Treasure"}) Assert.Null(GameObject.FindWithTag(tag));
		Assert.Null(GameObject.Find("MusicNote"));
		Host.Frames(100);
		WalkAndPunch(Scenes.level1Crate);
		Assert.DoesNotContain(Object.FindObjectsOfType(typeof(MusicNoteBehaviour)).Cast<MusicNoteBehaviour>(), n => n.enabled);
		Before(Scenes.level1Crystal);
		Host.Hold(KeyCode.RightArrow, 5);
		// Yes at the level end loads the level again in gameMode 2, with its countdown back at 3.
		Assert.True(Host.Tap("YesButton"));
		RunLoading();
		Assert.Equal("Level1Android", Application.loadedLevelName);
		Assert.Equal(2, PlayerPrefs.GetInt("gameMode"));
		Assert.Equal("3", GameObject.Find("VinylMode/CountDown").guiText.text);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Pause_is_refused_while_dying_and_during_the_vinyl_countdown(){
		Start();
		DieAtDeadCrate();
		// Pause is refused while the player is dead and during the vinyl countdown; 130 frames
		// later it works.
		Host.Tap("Pause");
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(GameObject.Find("pauseGameGUI/PausedText"));
		ThroughLoading("Level1Android", 6, 2);
		Host.Tap("Pause");
		Assert.Equal(1f, Time.timeScale);
		Host.Frames(130);
		Host.Tap("Pause");
		Assert.Equal(0f, Time.timeScale);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void The_dynamite_special_needs_the_bought_item_and_a_pedal_up(){
		Start();
		WalkAndPunch(Scenes.level1PedalUpCrate);
		Assert.Equal(1, CM.getPedalUps());
		// With a pedal up but item 0 not bought, 70 frames of jump and attack start no special.
		// After a reload with item 0 and no pedal up there is no special either, and the basic
		// controls stay.
		Input.SetKey(KeyCode.Space, true);
		Input.SetKey(KeyCode.LeftControl, true);
		Host.Frames(70);
		Assert.False(CM.inputSpecial);
		Input.SetKey(KeyCode.Space, false);
		Input.SetKey(KeyCode.LeftControl, false);

		SavedGameData.setBoughtItem(0, true);
		ThroughLoading("Level1Android", 6, 1);
		Input.SetKey(KeyCode.Space, true);
		Input.SetKey(KeyCode.LeftControl, true);
		Host.Frames(70);
		Assert.False(CM.inputSpecial);
		Assert.True(CM.getShowBasicControls());
		Assert.Empty(Engine.errors);
	}
}
