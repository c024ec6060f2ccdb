// Builders for the level scenes: Level() makes the objects every level's scripts look up (the player with its
// scripts and children, Controller with its pools, CheckpointManager, the camera with GUICamera, the HUD, the
// vinyl-mode objects, ground); Crate, Note, Treasure, Crystal, TimePlate and CameraRail place the rest.
// Level1Android (with the tutorial's help areas) is built from them. TutorialScene and TutorialQuestion, the
// scenes New game passes through on its way there, are here too.
using UnityEngine;

public static partial class Scenes {
	// Where things stand in Level1Android (z = 0, along x): the tests walk to them.
	public static readonly float[] level1Notes = { 1.5f, 2f, 2.5f };
	public const float level1Crate = 5, level1UpCrate = 8, level1PedalUpCrate = 11, level1MagicCrate = 14,
		level1Checkpoint = 17, level1Crate2 = 20, level1DeadCrate = 23, level1Treasure = 26, level1LargerCrate = 29,
		level1MetalCrate = 32, level1Countdown = 35, level1Crystal = 40, level1TimePlate = 3.5f;

	static void Level1Android(){
		GameObject player = Level("Level1Android");
		for(int i = 0; i < level1Notes.Length; i++) Note(new Vector3(level1Notes[i], 0.5f, 0));
		Crate("Crates", new Vector3(level1Crate, 0.5f, 0));
		Crate("UpCrate", new Vector3(level1UpCrate, 0.5f, 0));
		Crate("PedalUpCrate", new Vector3(level1PedalUpCrate, 0.5f, 0));
		Crate("MagicCrate", new Vector3(level1MagicCrate, 0.5f, 0));
		Crate("CPCrate", new Vector3(level1Checkpoint, 0.5f, 0));
		Crate("Crates", new Vector3(level1Crate2, 0.5f, 0));
		Crate("DeadCrate", new Vector3(level1DeadCrate, 0.5f, 0));
		Treasure(0, new Vector3(level1Treasure, 0.4f, 0));
		Crate("CrateLarger", new Vector3(level1LargerCrate, 0.5f, 0));
		Crate("MetalCrate", new Vector3(level1MetalCrate, 0.5f, 0));
		Crystal(new Vector3(level1Crystal, 0.5f, 0));
		TimePlate(3, new Vector3(level1TimePlate, 0.5f, 0));
		// A countdown box: TimerKill (on the player) counts 10 s down, the HUD shows it, and at zero it kills.
		TriggerBoxController box = TriggerBox("CountdownBox", new Vector3(level1Countdown, 1, 0), new Vector3(1, 2, 4));
		box.gameObject.AddComponent<TimerStartBehaviour>();
		Obj("LavaSound").AddComponent<AudioSource>();
		TimerKill timer = player.AddComponent<TimerKill>();
		timer.triggerBoxes = new[]{ box };
		timer.triggerBoom = Particle("TimerBoom");
		CameraRail(new Vector3(-10, 2.5f, -6), new Vector3(25, 2.5f, -6), new Vector3(50, 3, -6));
		TutorialHelp();
		Sandbox();
	}

	// The start of a new game (SlightMove's New game loads it by name): Tutorial hands over on its first frame,
	// through Loading, to build index 5, the question. Its Start hides the GUIText of its object.
	static void TutorialScene(){
		Obj("_LOADING").AddComponent<LoadingData>();
		Text("Tutorial", 0.4f, 0.5f, "Tutorial").gameObject.AddComponent<Tutorial>();
	}

	// TutorialQuestion asks whether to play the tutorial. A touch on the left half (YES) loads the next build
	// index (Level1Android, with the tutorial's help areas), on the right half (NO) the one after (LevelSelect).
	static void TutorialQuestion(){
		MainCamera();
		Obj("_LOADING").AddComponent<LoadingData>();
		Text("textShow", 0.2f, 0.7f, "Do   you   want   to   play   the   tutorial ?");
		Text("YES", 0.2f, 0.4f, "YES");
		Text("NO", 0.7f, 0.4f, "NO");
		Obj("Question").AddComponent<TutorialQuestion>();
	}

	// The tutorial in Level1Android: the dialog ("Tutorial", as TriggerHelpText finds it) and its help areas (tag
	// "Player"), one line each, left of the start, off the way to the crates. The areas are the dialog's children,
	// so the sandbox editor, which keeps what has a collider, removes them with it.
	public static readonly string[] tutorialLines = {
		"Move   Buku   with   the   joypad   on   the   left .",
		"Tap   the   jump   button   on   the   right   to   jump .",
		"Punch   crates   with   the   attack   button   to   break   them ."
	};
	public static readonly float[] level1HelpAreas = { -2, -5, -8 };

	static void TutorialHelp(){
		TutorialDialog dialog = Obj("Tutorial").AddComponent<TutorialDialog>();
		dialog.helpLines = tutorialLines;
		dialog.dialogBack = new Texture2D(1, 1);
		for(int i = 0; i < tutorialLines.Length; i++){
			GameObject area = Block("HelpArea" + i, new Vector3(level1HelpAreas[i], 1, 0), new Vector3(1, 2, 4));
			area.transform.parent = dialog.transform;
			area.collider.isTrigger = true;
			TriggerHelpText help = area.AddComponent<TriggerHelpText>();
			help.checkTag = "Player";
			help.areaNumber = i;
		}
	}

	// The objects every level's scripts look up. sceneName is the level being built: a boss level
	// ("Boss1Android", "Boss2Android", "Boss3Android") gets GUICamera's boss HUD, which reads the lives of
	// the object named "Boss" that its builder adds. Returns the player, at the origin, facing +z; the
	// ground's top is at y = 0 and the camera looks along +z, so the right key walks to +x.
	public static GameObject Level(string sceneName){
		Obj("_LOADING").AddComponent<LoadingData>();
		GameObject ground = Obj("Ground");
		ground.transform.position = new Vector3(20, -0.5f, 0);
		ground.transform.localScale = new Vector3(80, 1, 20);
		ground.AddComponent<BoxCollider>();
		Obj("Directional light", Obj("Lights").transform).AddComponent<Light>();
		Obj("AudioTheme").AddComponent<AudioSource>().Play();
		Obj("MagicMode").AddComponent<AudioSource>();
		Obj("punchesSound").AddComponent<AudioSource>();
		Obj("DeathSkull").AddComponent<ParticleSystem>().loop = false;

		GameObject player = Player();
		MainCameraOfLevel(sceneName);
		Hud(sceneName);
		Controller();
		Obj("CheckpointManager").AddComponent<CheckpointController>();
		VinylObjects();
		return player;
	}

	static GameObject Player(){
		GameObject player = Obj("Player");
		player.tag = "Player";
		CharacterController controller = player.AddComponent<CharacterController>();
		controller.radius = 0.3f;
		controller.height = 1;
		controller.center = new Vector3(0, 0.5f, 0);
		player.AddComponent<Animation>();
		player.AddComponent<CharacterMotor>();
		player.AddComponent<PlatformInputController>();
		player.AddComponent<CollectingStuff>();
		player.AddComponent<PlayerDying>();
		BukuFacesAnimation faces = player.AddComponent<BukuFacesAnimation>();
		faces.defFace = Face("DefFace");
		faces.sadFace = Face("SadFace");
		faces.angryFace = Face("AngryFace");
		ThrowPartner thrower = player.AddComponent<ThrowPartner>();
		thrower.trajectoryPoint = Engine.Prefab(Obj("TrajectoryPoint"));
		thrower.trajectoryPoint.AddComponent<MeshRenderer>();
		thrower.test = Obj("Target");
		thrower.test.SetActive(false);
		Obj("SK_Body", player.transform).AddComponent<SkinnedMeshRenderer>();
		Obj("Shadow", player.transform).AddComponent<PlayerShadow>();

		// Both triggers carry a kinematic body, so they meet colliders without one (notes, help areas), and
		// lie on the Ignore Raycast layer (2), which the ground rays (shadows) skip.
		GameObject punch = Obj("PunchingBounds", player.transform);
		punch.layer = 2;
		punch.transform.localPosition = new Vector3(0, 0.5f, 0.35f);
		CapsuleCollider reach = punch.AddComponent<CapsuleCollider>();
		reach.isTrigger = true;
		reach.radius = 0.35f;
		reach.height = 1;
		punch.AddComponent<Rigidbody>().isKinematic = true;
		PunchingHit hit = punch.AddComponent<PunchingHit>();
		hit.hitCrateParticle = Particle("HitCrateParticle");
		hit.hitCPCrateParticle = Particle("HitCPCrateParticle");
		hit.hitMagicCrateParticle = Particle("HitMagicCrateParticle");
		hit.hitDeadCrateParticle = Particle("HitDeadCrateParticle");
		hit.hitMageEnemyParticle = Particle("HitMageEnemyParticle");
		hit.hitMageEnemyParticleLight = Particle("HitMageEnemyParticleLight");
		hit.BodyPunch1 = Obj("BodyPunch1").AddComponent<AudioSource>();
		hit.BodyPunch2 = Obj("BodyPunch2").AddComponent<AudioSource>();
		hit.BodyPunch3 = Obj("BodyPunch3").AddComponent<AudioSource>();
		hit.OgrePunch1 = Obj("OgrePunch1").AddComponent<AudioSource>();
		hit.brokenCrate = Debris("BrokenCrate", false);
		hit.brokenDeadCrate = Debris("BrokenDeadCrate", false);
		hit.brokenPUCrate = Debris("BrokenPUCrate", false);
		hit.brokenUpCrate = Debris("BrokenUpCrate", true);

		// Narrower than the controller and just below the feet: it meets what the player stands on.
		GameObject feet = Obj("JumpCollider", player.transform);
		feet.layer = 2;
		feet.AddComponent<BoxCollider>().isTrigger = true;
		feet.transform.localScale = new Vector3(0.4f, 0.2f, 0.4f);
		feet.AddComponent<Rigidbody>().isKinematic = true;
		feet.AddComponent<JumpController>();

		// The dynamite partner, hidden by ThrowPartner until thrown.
		GameObject partner = Obj("Partner");
		partner.AddComponent<SphereCollider>().radius = 0.2f;
		partner.AddComponent<Rigidbody>().isKinematic = true;
		partner.AddComponent<PartnerBehaviour>();
		Obj("BoomSound", partner.transform).AddComponent<AudioSource>();
		Obj("Render", partner.transform).AddComponent<MeshRenderer>();
		Obj("BombExplosion", partner.transform).AddComponent<ParticleSystem>().loop = false;
		return player;
	}

	static void MainCameraOfLevel(string sceneName){
		Camera cam = MainCamera();
		cam.transform.position = new Vector3(0, 2.5f, -6);
		cam.transform.LookAt(new Vector3(0, 0.5f, 0));
		GameObject go = cam.gameObject;
		GUICamera gui = go.AddComponent<GUICamera>();
		gui.menuClick = Obj("MenuClick").AddComponent<AudioSource>();
		gui.menuCloseClick = Obj("MenuCloseClick").AddComponent<AudioSource>();
		if(sceneName.StartsWith("Boss") && sceneName.Length > 4 && sceneName[4] >= '1' && sceneName[4] <= '3'){
			gui.usingBossGUI = true;
			gui.bossIndex = sceneName[4] - '1';
		}
		SoundController sound = go.AddComponent<SoundController>();
		sound.soundMaster1 = Obj("SoundMaster").AddComponent<AudioSource>();
		sound.breakCrate = Obj("BreakCrateSound").AddComponent<AudioSource>();
		sound.breakDeadCrate = Obj("BreakDeadCrateSound").AddComponent<AudioSource>();
		Texture("FadeTexture", 0.5f, 0.5f, 1, 1).enabled = false;
		go.AddComponent<CameraFade>();
		go.AddComponent<RailCamera>();
		go.AddComponent<FadeScreenTexture>();
	}

	// The children of "GUICamera" that GUICamera places, and the pause menu.
	static void Hud(string sceneName){
		Transform hud = Obj("GUICamera").transform;
		foreach(string name in new[]{"Move", "Stick", "Throw", "Attack", "Jump", "Notes", "PedalUp", "Pause", "Life1",
			"Life2", "Life3", "Life1Dead", "Life2Dead", "Life3Dead", "HeadBuku", "PortraitBuku"})
			Texture(name, 0, 0, 0, 0, hud);
		foreach(string name in new[]{"NotesLabel", "PedalUpLabel", "Timer", "BukuLives"}) Text(name, 0, 0, "", hud);
		if(sceneName.StartsWith("Boss")){
			foreach(string name in new[]{"HeadBoss", "PortraitBoss", "Life1Boss", "Life2Boss", "Life3Boss",
				"Life1DeadBoss", "Life2DeadBoss", "Life3DeadBoss"})
				Texture(name, 0, 0, 0, 0, hud);
			Text("BossLives", 0, 0, "", hud);
		}
		GUITexture pause = Texture("pauseGameGUI", 0.5f, 0.5f, 0.6f, 0.6f);
		pause.gameObject.AddComponent<PauseMenu>();
		Text("PausedText", 0.42f, 0.6f, "Paused", pause.transform);
	}

	// ControllingStuff with the prefabs it pools (smaller pools than the game's, enough for a level).
	static void Controller(){
		ControllingStuff cs = Obj("Controller").AddComponent<ControllingStuff>();
		cs.waterPlanes = new GameObject[0];
		cs.terrains = new Terrain[0];
		cs.poolNoteCount = 40;
		cs.poolNCCount = 8;
		cs.poolNCLCount = 8;
		cs.poolDCCount = 8;
		GameObject note = NoteObject("Note");
		note.GetComponent<MusicNoteBehaviour>().soloNote = false;
		cs.noteObj = Engine.Prefab(note);
		cs.brokenCrateObj = Debris("BrokenNoteCrate", false);
		cs.brokenDeadCrateObj = Debris("BrokenDeadCratePooled", false);
		cs.brokenDeadCrateObj.GetComponent<BrokenCrateController>().destroyOtherCrates = true;
		cs.brokenPedalUpObj = Debris("BrokenPedalUpCrate", false);
		cs.brokenCPCrate = Debris("BrokenCPCrate", false);
		GameObject particle = Engine.Prefab(Obj("ParticleDeadCrate"));
		particle.AddComponent<ParticleSystem>().loop = false;
		particle.AddComponent<ParticlePool>();
		cs.particleDeadCrateObj = particle;
		GameObject text = Obj("CPText");
		text.AddComponent<TextMesh>();
		text.AddComponent<MeshRenderer>();
		text.AddComponent<AudioSource>();
		text.AddComponent<CheckpointTextAnimation>();
		cs.CPText = text;
	}

	// VinylMode with its countdown, clock and time plates, and the question it asks at the level end. It
	// removes itself unless the level is played in game mode 2.
	static void VinylObjects(){
		GameObject vinyl = Obj("VinylMode");
		vinyl.AddComponent<AudioSource>();
		vinyl.AddComponent<VinylMode>();
		Obj("AllTimePlates", vinyl.transform);
		Text("CountDown", 0.45f, 0.7f, "", vinyl.transform);
		Text("Timer", 0.45f, 0.95f, "", vinyl.transform);
		Texture("questionWindow", 0.5f, 0.5f, 0.7f, 0.6f, vinyl.transform);
		Text("questionText", 0.2f, 0.7f, "Try   again ?", vinyl.transform);
		Text("vinylText", 0.2f, 0.6f, "", vinyl.transform);
		Texture("YesButton", 0.35f, 0.35f, 0.2f, 0.15f, vinyl.transform);
		Texture("NoButton", 0.65f, 0.35f, 0.2f, 0.15f, vinyl.transform);
		Text("YesText", 0.32f, 0.37f, "YES", vinyl.transform);
		Text("NoText", 0.62f, 0.37f, "NO", vinyl.transform);
	}

	static Texture2D Face(string name){
		Texture2D face = new Texture2D(1, 1);
		face.name = name;
		return face;
	}

	static GameObject Particle(string name){
		ParticleSystem p = Obj(name).AddComponent<ParticleSystem>();
		p.loop = false;
		return p.gameObject;
	}

	// A broken crate: six sides of two pieces each (BrokenCrateController reads them in this order).
	static GameObject Debris(string name, bool withAudio){
		GameObject debris = Obj(name);
		for(int i = 0; i < 6; i++){
			Transform side = Obj("Side" + i, debris.transform).transform;
			for(int j = 0; j < 2; j++){
				GameObject piece = Obj("Piece" + j, side);
				piece.transform.localPosition = new Vector3(i * 0.1f - 0.25f, j * 0.2f, 0);
				piece.AddComponent<Rigidbody>();
			}
		}
		if(withAudio) debris.AddComponent<AudioSource>();
		debris.AddComponent<BrokenCrateController>();
		return Engine.Prefab(debris);
	}

	static GameObject NoteObject(string name){
		GameObject note = Obj(name);
		note.layer = 9;
		note.tag = "Notes";
		note.transform.rotation = Quaternion.Euler(90, 0, 0);
		TriggerSphere(note, 0.2f);
		note.AddComponent<Rigidbody>().isKinematic = true;
		Obj("FakeShadow", note.transform);
		note.AddComponent<MusicNoteBehaviour>();
		return note;
	}

	// A note placed in the level (a solo note: collected, it is hidden and comes back on respawn).
	public static GameObject Note(Vector3 position){
		GameObject note = NoteObject("MusicNote");
		note.transform.position = position;
		return note;
	}

	// A crate of a tag: Crates, UpCrate, PedalUpCrate, MagicCrate, CPCrate, DeadCrate, CrateLarger or
	// MetalCrate, on the hit layer with what its scripts read (the crates that fall carry a body).
	public static GameObject Crate(string tag, Vector3 position){
		GameObject crate = Obj(tag == "Crates" ? "Crate" : tag);
		crate.tag = tag;
		crate.layer = 10;
		crate.transform.position = position;
		crate.AddComponent<BoxCollider>();
		if(tag == "Crates" || tag == "PedalUpCrate" || tag == "MagicCrate"){
			crate.AddComponent<Rigidbody>().isKinematic = tag == "MagicCrate";
			Obj("FSShadow", crate.transform);
			crate.AddComponent<CrateDataHolder>();
		}else if(tag == "DeadCrate"){
			crate.AddComponent<Rigidbody>().mass = 4;
			crate.AddComponent<DeadCrateController>();
		}else if(tag == "MetalCrate"){
			crate.AddComponent<Rigidbody>();
			crate.AddComponent<MetalDataHolder>();
		}
		return crate;
	}

	// A chest (TreasureController) with its lid, effects and opening bar; number is its treasure slot.
	public static GameObject Treasure(int number, Vector3 position){
		GameObject chest = Obj("Treasure");
		chest.tag = "Treasure";
		chest.transform.position = position;
		chest.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		chest.AddComponent<BoxCollider>();
		chest.AddComponent<Rigidbody>().isKinematic = true;
		GameObject lid = Obj("Chest_01_Lid", chest.transform);
		lid.transform.localPosition = new Vector3(0, 0.5f, 0);
		lid.AddComponent<BoxCollider>().size = new Vector3(1, 0.1f, 1);
		Obj("Tornado", chest.transform).AddComponent<ParticleSystem>();
		Obj("ParticleSmoke", chest.transform).AddComponent<ParticleSystem>().loop = false;
		GameObject bar = Obj("TreasureProgress", chest.transform);
		bar.AddComponent<MeshRenderer>();
		bar.AddComponent<TreasureProgress>();
		chest.AddComponent<TreasureController>().treasureNumber = number;
		return chest;
	}

	// The end crystal: touching it finishes the level.
	public static GameObject Crystal(Vector3 position){
		GameObject crystal = Obj("EndCrystal");
		crystal.tag = "Crystal";
		crystal.transform.position = position;
		crystal.AddComponent<BoxCollider>().isTrigger = true;
		return crystal;
	}

	// A time plate of vinyl mode (it stops the clock for tm units); it lives under VinylMode/AllTimePlates.
	public static GameObject TimePlate(int tm, Vector3 position){
		GameObject plate = Obj("TimePlate", GameObject.Find("VinylMode/AllTimePlates").transform);
		plate.tag = "TimePlate";
		plate.transform.position = position;
		plate.AddComponent<BoxCollider>().isTrigger = true;
		Obj("ShadowTP", plate.transform);
		TimePlateBehaviour b = plate.AddComponent<TimePlateBehaviour>();
		b.tm = tm;
		return plate;
	}

	// Camera nodes (CameraNodeInfo), each linked to the next: RailCamera rides this rail.
	public static void CameraRail(params Vector3[] points){
		CameraNodeInfo next = null;
		for(int i = points.Length - 1; i >= 0; i--){
			GameObject node = Obj("CameraNode" + i);
			node.transform.position = points[i];
			CameraNodeInfo info = node.AddComponent<CameraNodeInfo>();
			info.attachedToNodes = new System.Collections.Generic.List<GameObject>();
			if(next != null) info.attachedToNodes.Add(next.gameObject);
			next = info;
		}
	}
}
