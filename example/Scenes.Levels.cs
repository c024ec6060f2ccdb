// Builders for the levels LevelSelect's portals load that the other files leave out: Level10Android (level 1,
// crates, a note group and a bomb over a dead crate), Level4Android (the pirates' level on two terrains, with the
// agent, the waves and the deck's props), Boss4Android (a plain level with a help area) and BonusLevel1 (the
// dream with its teleport). Each is Level() with notes, crates, its chests, the crystal and a camera rail.
using UnityEngine;

public static partial class Scenes {
	// In all four the way runs along x at z = 0 from the start to the crystal at levelsCrystal, with notes on it
	// and nothing solid; crates and chests stand beside it (z = levelsSide), the rest further off.
	public const float levelsCrystal = 30, levelsSide = 2;

	// Notes on the way at these x, the crystal at its end and the rail the camera rides along it.
	static void Way(params float[] notes){
		foreach(float x in notes) Note(new Vector3(x, 0.5f, 0));
		Crystal(new Vector3(levelsCrystal, 0.5f, 0));
		CameraRail(new Vector3(-10, 2.5f, -6), new Vector3(25, 2.5f, -6), new Vector3(50, 3, -6));
	}

	// Crates of a tag beside the way at these x.
	static void Beside(string tag, params float[] xs){
		foreach(float x in xs) Crate(tag, new Vector3(x, 0.5f, levelsSide));
	}

	// Level10Android: a group of notes (NotesSystem drives them, their own scripts off) on the way from x 6; the
	// bomb (BangBoom) falls at the start onto the dead crate below it and breaks it (ExplodeEffect), and is put
	// back on respawn to fall again.
	public const float level10NoteGroup = 6;
	public static readonly Vector3 level10DeadCrate = new Vector3(20, 0.5f, 3), level10BangBoom = new Vector3(20, 3, 3);

	static void Level10Android(){
		Level("Level10Android");
		Way(2, 2.5f, 3);
		NotesSystem group = Obj("NotesSystem").AddComponent<NotesSystem>();
		group.disableNoteScripts = true;
		for(int i = 0; i < 4; i++) Note(new Vector3(level10NoteGroup + 0.5f * i, 0.5f, 0)).transform.parent = group.transform;
		Beside("Crates", 9, 11);
		Beside("CrateLarger", 13);
		Beside("CPCrate", 15);
		Crate("DeadCrate", level10DeadCrate);
		GameObject boom = Block("BangBoom", level10BangBoom, new Vector3(0.6f, 0.6f, 0.6f));
		boom.AddComponent<Rigidbody>();
		boom.AddComponent<ExplodeEffect>();
		boom.AddComponent<BangBoomBehaviour>();
		Treasure(0, new Vector3(24, 0.4f, levelsSide));
	}

	// Level4Android: the ground is two terrains side by side (ControllingStuff joins them as neighbours) and the
	// pirates' swords are pooled. By the start: the barrel (visibility, pose recording), the cannon with its smoke,
	// a loose plank that goes after a second and a nailed one that waits; the agent at x 8 beside the way; the
	// waves further back; the old crate pool.
	public static readonly Vector3 level4Barrel = new Vector3(2, 0.5f, levelsSide), level4Cannon = new Vector3(4, 0, 3),
		level4Agent = new Vector3(8, 0, levelsSide);

	static void Level4Android(){
		Level("Level4Android");
		GameObject.Find("Ground").collider.enabled = false;
		ControllingStuff cs = GameObject.Find("Controller").GetComponent<ControllingStuff>();
		cs.terrains = new Terrain[2];
		for(int i = 0; i < 2; i++){
			GameObject terrain = At("Terrain" + i, new Vector3(50 * i - 30, 0, -10));
			terrain.transform.localScale = new Vector3(50, 1, 20);
			cs.terrains[i] = terrain.AddComponent<Terrain>();
			terrain.AddComponent<TerrainCollider>();
		}
		cs.pirateSwordObj = PirateSword();
		Way(3, 3.5f, 4);
		Beside("Crates", 11, 14);
		for(int i = 0; i < 4; i++) Treasure(i, new Vector3(17 + 3 * i, 0.4f, levelsSide));

		GameObject barrel = At("Barrel", level4Barrel);
		barrel.AddComponent<MeshRenderer>();
		barrel.AddComponent<AdjustDynamicLayer>();
		barrel.AddComponent<AssemblingInfo>();
		GameObject smoke = Part("CannonSmoke", At("Cannon", level4Cannon).transform);
		smoke.transform.localPosition = new Vector3(0, 0.5f, 0);
		smoke.AddComponent<ParticleSystem>().loop = false;
		smoke.AddComponent<CFX_AutoDestructShuriken>();
		foreach(bool nailed in new[]{false, true}){
			GameObject plank = Block(nailed ? "NailedPlank" : "LoosePlank", new Vector3(nailed ? 7 : 6, 1, 4), new Vector3(1, 0.1f, 0.3f));
			plank.AddComponent<Rigidbody>().isKinematic = nailed;
			plank.AddComponent<DestroyTime>().timeOut = 1;
		}

		Agent(level4Agent);
		Waves(new Vector3(12, 0, 5), 4);
		Obj("ControllerOLD").AddComponent<ControllingStuffOLD>().brokenCrateObj = cs.brokenCrateObj;
	}

	// The agent, a swordsman: AgentBehaviour finds its katana at child path 1/2/0/0/0/2/0/0/1 of its biped, whose
	// root (child 1) carries the body its death throws.
	public static GameObject Agent(Vector3 position){
		GameObject agent = At("Agent", position);
		agent.AddComponent<Animation>();
		Capsule(agent, 0.3f, 1.8f, true);
		Part("Agent_Mesh", agent.transform).AddComponent<SkinnedMeshRenderer>();
		GameObject bip = Body("Bip001", agent.transform, false);
		bip.rigidbody.useGravity = false;
		Part("Bip001 Footsteps", bip.transform);
		Part("Bip001 Prop1", bip.transform);
		Transform spine = Part("Bip001 Spine", Part("Bip001 Pelvis", bip.transform).transform).transform;
		Transform neck = Part("Bip001 Neck", Part("Bip001 Spine1", spine).transform).transform;
		Part("Bip001 Head", neck);
		Part("Bip001 L Clavicle", neck);
		Transform forearm = Part("Bip001 R Forearm", Part("Bip001 R UpperArm", Part("Bip001 R Clavicle", neck).transform).transform).transform;
		Part("Bip001 R Hand", forearm);
		Part("Katana", forearm).AddComponent<BoxCollider>().isTrigger = true;
		AgentBehaviour ab = agent.AddComponent<AgentBehaviour>();
		ab.minDist = 3;
		ab.minSecondDist = 2.5f;
		return agent;
	}

	// WaveSwitcher's waves, one shown at a time: each holds an enemy and one named HARDDIFF*, which waves 0-2 lose
	// in play mode 1.
	static void Waves(Vector3 position, int count){
		GameObject holder = At("Waves", position);
		GameObject[] waves = new GameObject[count];
		for(int i = 0; i < count; i++){
			waves[i] = Part("Wave" + i, holder.transform);
			Part("Enemy", waves[i].transform);
			Part("HARDDIFFEnemy", waves[i].transform);
		}
		holder.AddComponent<WaveSwitcher>().waves = waves;
	}

	// Boss4Android: no boss script of its own, a plain level; the help area on the way at x 12 (TriggerGodHelp)
	// notes the player in it.
	public static readonly Vector3 boss4GodHelp = new Vector3(12, 1, 0);

	static void Boss4Android(){
		Level("Boss4Android");
		Way(2, 2.5f, 3);
		Beside("Crates", 6, 8);
		GameObject help = Block("GodHelp", boss4GodHelp, new Vector3(1, 2, 2));
		help.layer = 2;
		help.collider.isTrigger = true;
		help.AddComponent<TriggerGodHelp>().checkTag = "Player";
	}

	// BonusLevel1: the archers' arrows are pooled here. The teleport box beside the start (x 0, z -3) sends the
	// player ahead to its target, on layer 20 so that the rail camera jumps along.
	public static readonly Vector3 bonusTeleport = new Vector3(0, 1, -3), bonusTeleportTarget = new Vector3(20, 0, levelsSide);

	static void BonusLevel1(){
		Level("BonusLevel1");
		GameObject.Find("Controller").GetComponent<ControllingStuff>().archerArrowObj = Arrow();
		Way(2, 2.5f, 3);
		Beside("Crates", 6, 8);
		TeleportTo teleport = TriggerBox("Teleport", bonusTeleport, Vector3.one).gameObject.AddComponent<TeleportTo>();
		teleport.teleportTrigger = teleport.GetComponent<TriggerBoxController>();
		teleport.teleportPosition = At("TeleportTarget", bonusTeleportTarget).transform;
		teleport.teleportPosition.gameObject.layer = 20;
	}
}
