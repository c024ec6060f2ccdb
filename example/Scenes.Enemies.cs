// Builders for the levels with enemies and hazards: each is Level() plus the objects its enemies' and hazards'
// scripts look up (children by name, tags, layers, prefabs), placed around the player's start.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes {
	// Level6Android: Pathfinding's grid covers x -20..16, z 3..14 (cells of 0.4), so the player starts at z 8
	// and the ground is a terrain (left out of the grid's probe). The ogre walks between x 5 and 11, the rock
	// at x -11 blocks the cells it stands on; behind the pillar the ogre loses sight of the player.
	public const float level6Z = 8;
	public static readonly Vector3 level6Pillar = new Vector3(2.2f, 1, level6Z + 1.5f);

	static void Level6Android(){
		GameObject player = Level("Level6Android");
		TerrainGround();
		PlayerAt(player, new Vector3(-4, 0, level6Z));
		GameObject.Find("Controller").AddComponent<Pathfinding>();
		Block("Rock", new Vector3(-11, 1, level6Z), new Vector3(1, 2, 4));
		Block("Pillar", level6Pillar, new Vector3(3, 2, 0.6f));
		Ogre(new Vector3(8, 0, level6Z), new Vector3(5, 0, level6Z), new Vector3(11, 0, level6Z));
		Obj("DebugMenu").AddComponent<ShowDebugMenu>();
	}

	// Level12Android (grid x -28..5, z 0..35): an ogre walking away from the camera (+z) from z 8.
	static void Level12Android(){
		GameObject player = Level("Level12Android");
		TerrainGround();
		PlayerAt(player, new Vector3(0, 0, 5));
		GameObject.Find("Controller").AddComponent<Pathfinding>();
		Ogre(new Vector3(-3, 0, 8), new Vector3(-3, 0, 30), new Vector3(-3, 0, 8));
	}

	// The ground as the game's terrains: Pathfinding switches terrain colliders off while it probes.
	static void TerrainGround(){
		GameObject.Find("Ground").collider.enabled = false;
		GameObject terrain = Obj("Terrain");
		terrain.transform.position = new Vector3(-30, 0, -10);
		terrain.transform.localScale = new Vector3(100, 1, 50);
		terrain.AddComponent<Terrain>();
		terrain.AddComponent<TerrainCollider>();
	}

	// The player's layer (18) is the one the ogre's sight ray must hit; its punch reach (13) is left out.
	static void PlayerAt(GameObject player, Vector3 position){
		player.layer = 18;
		GameObject.Find("PunchingBounds").layer = 13;
		player.transform.position = position;
		Camera.main.transform.position += position;
	}

	// A child placed at its parent's origin.
	static GameObject Part(string name, Transform parent){
		GameObject go = Obj(name, parent);
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		return go;
	}

	static GameObject Block(string name, Vector3 position, Vector3 size){
		GameObject block = Obj(name);
		block.transform.position = position;
		block.transform.localScale = size;
		block.AddComponent<BoxCollider>();
		return block;
	}

	static GameObject Body(string name, Transform parent, bool kinematic = true){
		GameObject go = Part(name, parent);
		go.AddComponent<Rigidbody>().isKinematic = kinematic;
		return go;
	}

	static SphereCollider TriggerSphere(GameObject go, float radius){
		SphereCollider c = go.AddComponent<SphereCollider>();
		c.radius = radius;
		c.isTrigger = true;
		return c;
	}

	static CapsuleCollider Capsule(GameObject go, float radius, float height, bool trigger){
		CapsuleCollider c = go.AddComponent<CapsuleCollider>();
		c.radius = radius;
		c.height = height;
		c.center = new Vector3(0, height / 2, 0);
		c.isTrigger = trigger;
		return c;
	}

	// The ogre: its first three children are the skeleton, the mesh and the shadow, the rest its waypoints.
	// The bones carry the ragdoll's bodies; the eyes and the smoke hang under SpineEND_JNT.
	public static GameObject Ogre(Vector3 position, params Vector3[] waypoints){
		GameObject ogre = Obj("Ogre");
		ogre.tag = "EnemyOgre";
		ogre.transform.position = position;
		ogre.transform.rotation = Quaternion.LookRotation(waypoints[0] - position);
		ogre.AddComponent<Animation>();
		ogre.AddComponent<AudioSource>();
		Capsule(ogre, 0.25f, 1.6f, true);
		Transform root = Part("Root_JNT", ogre.transform).transform;
		Part("base", ogre.transform).AddComponent<SkinnedMeshRenderer>();
		Part("Shadow", ogre.transform);
		for(int i = 0; i < waypoints.Length; i++) Part("Waypoint" + i, ogre.transform).transform.position = waypoints[i];
		Transform spine1 = Body("Spine1_JNT", root).transform;
		Transform spine2 = Body("Spine2_JNT", spine1).transform;
		Transform spineEnd = Body("SpineEND_JNT", spine2).transform;
		Part("ParticleSmoke", spineEnd);
		Part("R_Eye_JNT", spineEnd);
		Part("L_Eye_JNT", spineEnd);
		Body("L_ArmLower_JNT", Body("L_ArmUpper_JNT", spine2).transform);
		Body("R_ArmRower_JNT", Body("R_ArmUpper_JNT", spine2).transform);
		Body("L_LegLower_JNT", Body("L_LegUpper_JNT", root).transform);
		Body("R_LegLower_JNT", Body("R_LegUpper_JNT", root).transform);
		ogre.AddComponent<OgreEnemyBehaviour>();
		return ogre;
	}

	// Level3Android: an ogre that throws rocks (Ogre2) at x 8; its falling rock hangs over the ground beside it.
	static void Level3Android(){
		Level("Level3Android");
		Obj("ThrowRockAudio").AddComponent<AudioSource>();
		GameObject.Find("Controller").GetComponent<ControllingStuff>().throwRockObj = ThrowRock();
		Ogre2(new Vector3(8, 0, 0));
	}

	// The pooled rock (HardRock): punched, its own collider sends it back; its child's trigger is what the
	// ogre feels. It flies straight at the thrower's impulse (500 on 100 kg: 5 units a second).
	static GameObject ThrowRock(){
		GameObject rock = Obj("ThrowRock");
		rock.tag = "HardRock";
		rock.AddComponent<SphereCollider>().radius = 0.25f;
		Rigidbody body = rock.AddComponent<Rigidbody>();
		body.mass = 100;
		body.useGravity = false;
		rock.AddComponent<MeshRenderer>();
		Part("RockFlame", rock.transform).AddComponent<ParticleSystem>();
		GameObject hit = Part("RockHit", rock.transform);
		hit.tag = "HardRock";
		TriggerSphere(hit, 0.3f);
		rock.AddComponent<ThrowRockBehaviour>();
		return Engine.Prefab(rock);
	}

	// Ogre2 (layer 16, which makes ControllingStuff pool the rocks) with its hand (RockThrow), and beside it
	// under the same parent the rock that falls when it dies and the smoke it leaves.
	public static GameObject Ogre2(Vector3 position){
		Transform group = Obj("Ogre2Group").transform;
		GameObject ogre = Part("Ogre2", group);
		ogre.tag = "EnemyOgre2";
		ogre.layer = 16;
		ogre.transform.position = position;
		ogre.AddComponent<Animation>();
		ogre.AddComponent<AudioSource>();
		ogre.AddComponent<Rigidbody>().isKinematic = true;
		Capsule(ogre, 0.4f, 2.4f, false);
		GameObject hand = Part("RockThrow", ogre.transform);
		hand.transform.localPosition = new Vector3(0, 1.2f, 0.8f);
		GameObject falling = Block("FallingRock", position + new Vector3(2, 3, 0), Vector3.one);
		falling.transform.parent = group;
		falling.AddComponent<Rigidbody>().isKinematic = true;
		DestroyTime freeze = falling.AddComponent<DestroyTime>();
		freeze.timeOut = 1.5f;
		freeze.onlyKine = true;
		GameObject smoke = Part("ParticleSmoke", group);
		smoke.AddComponent<ParticleSystem>();
		smoke.AddComponent<CFX_AutoDestructShuriken>();
		ogre.AddComponent<Ogre2EnemyBehaviour>().rockThrow = hand;
		return ogre;
	}

	// A trigger box (TriggerBoxController) that notes objects tagged checkTag; rays pass it (layer 2).
	public static TriggerBoxController TriggerBox(string name, Vector3 position, Vector3 size, string checkTag = "Player"){
		GameObject box = Block(name, position, size);
		box.layer = 2;
		box.collider.isTrigger = true;
		TriggerBoxController tbc = box.AddComponent<TriggerBoxController>();
		tbc.checkTag = checkTag;
		return tbc;
	}

	// A chaser's route: one RouteNodeInfo each, linked in order (the last to none).
	static RouteNodeInfo[] Route(string name, params Vector3[] points){
		Transform route = Obj(name).transform;
		RouteNodeInfo[] nodes = new RouteNodeInfo[points.Length];
		for(int i = 0; i < points.Length; i++){
			GameObject node = Part("Node" + i, route);
			node.transform.position = points[i];
			nodes[i] = node.AddComponent<RouteNodeInfo>();
			nodes[i].attachedToNodes = new List<GameObject>();
		}
		for(int i = 0; i < points.Length; i++)
			nodes[i].attachedToNodes.Add(i + 1 < points.Length ? nodes[i + 1].gameObject : null);
		return nodes;
	}

	static GameObject[] Bricks(Vector3 position, int count){
		GameObject[] bricks = new GameObject[count];
		for(int i = 0; i < count; i++){
			bricks[i] = Block("Brick", position + new Vector3(0, 0.5f * i, 0), new Vector3(0.5f, 0.5f, 2));
			bricks[i].AddComponent<Rigidbody>().isKinematic = true;
		}
		return bricks;
	}

	// Level2Android: a skeleton waits behind the player (x -4.5) behind a wall of bricks, a second wall at x -7
	// behind it; the box at x 1.5
	// starts its chase along its route: through a crate at x -2, a knock-back at x -1 (the falling rock
	// beside it drops, the camera rail's link from CameraNode1 is cut), then on along x to its last node, a
	// jump node with nowhere to jump. SkeletonEnemy2 is the duplicate it would wake at a node named "11".
	public const float level2Trigger = 1.5f, level2Crate = -2;

	static void Level2Android(){
		GameObject player = Level("Level2Android");
		CameraRail(new Vector3(-10, 2.5f, -6), new Vector3(0, 2.5f, -6), new Vector3(20, 2.5f, -6));
		GameObject camNode = GameObject.Find("CameraNode1");
		GameObject.Find("CheckpointManager").GetComponent<CheckpointController>().nodeExtra = camNode.GetComponent<CameraNodeInfo>();
		TriggerBoxController start = TriggerBox("ChaseTrigger", new Vector3(level2Trigger, 1, 0), new Vector3(1, 2, 2));
		Crate("Crates", new Vector3(level2Crate, 0.5f, 0));
		FallingRockBehaviour rock = FallingRock(new Vector3(-1, 4, 1.5f), new Vector3(-1, 0.5f, 1.5f));
		RouteNodeInfo[] route = Route("SkeletonRoute", new Vector3(-3, 0, 0), new Vector3(-1, 0, 0), new Vector3(8, 0, 0), new Vector3(14, 0, 0));
		route[1].doKnockBack = true;
		route[3].jumpToNextNode = true;
		// The rock of the node the skeleton heads for while it is knocked back.
		route[2].fallingRock = rock.gameObject;
		GameObject second = Skeleton("SkeletonEnemy2", new Vector3(-12, 0, 0), player, start, Route("SkeletonRoute2", new Vector3(-11, 0, 0))[0].transform.parent.gameObject, camNode);
		second.GetComponent<SkeletonEnemyBehaviour>().enabled = false;
		GameObject first = Skeleton("SkeletonEnemy", new Vector3(-4.5f, 0, 0), player, start, route[0].transform.parent.gameObject, camNode);
		SkeletonEnemyBehaviour seb = first.GetComponent<SkeletonEnemyBehaviour>();
		seb.duplicateSkeleton = second;
		seb.breakBricks1 = Bricks(new Vector3(-3.7f, 0.25f, 0), 2);
		seb.breakBricks2 = Bricks(new Vector3(-7, 0.25f, 0), 2);
	}

	static GameObject Skeleton(string name, Vector3 position, GameObject player, TriggerBoxController start, GameObject route, GameObject camNode){
		GameObject skeleton = Obj(name);
		skeleton.transform.position = position;
		skeleton.transform.rotation = Quaternion.Euler(0, 90, 0);
		skeleton.AddComponent<Animation>();
		Capsule(skeleton, 0.3f, 1.8f, true);
		SkeletonEnemyBehaviour seb = skeleton.AddComponent<SkeletonEnemyBehaviour>();
		seb.triggerBoxes = new GameObject[]{start.gameObject};
		seb.skeletonRoute = route;
		seb.playerColl = player;
		seb.camNode = camNode;
		seb.maxSpeedMove = 3;
		seb.minSpeedMove = 1;
		seb.speedBoost = 1;
		seb.breakBricks1 = new GameObject[0];
		seb.breakBricks2 = new GameObject[0];
		return skeleton;
	}

	// FallingRockBehaviour: child 0 the rock, child 1 where it lands.
	static FallingRockBehaviour FallingRock(Vector3 from, Vector3 to){
		GameObject group = Obj("FallingRock");
		GameObject rock = Block("Rock", from, Vector3.one);
		rock.transform.parent = group.transform;
		Rigidbody body = rock.AddComponent<Rigidbody>();
		body.isKinematic = true;
		body.mass = 100;
		Part("Landing", group.transform).transform.position = to;
		return group.AddComponent<FallingRockBehaviour>();
	}

	// Level8Android: the orc waits behind the player (x -4.5) behind bricks; the box at x 1.5 starts its chase.
	// From node 1 (x 2) it punches its fire fist at node "18" (x 6): the ground block sinks, the player is made
	// to jump and the checkpoint moves to CheckPointHack (x 8). Its wind-up slows time (TimeManipulator). Node
	// "18", the route's last, is a jump node with nowhere to jump.
	public const float level8Hack = 8;

	static void Level8Android(){
		GameObject player = Level("Level8Android");
		Obj("AudioHeartbeat").AddComponent<AudioSource>();
		TriggerBoxController start = TriggerBox("ChaseTrigger", new Vector3(1.5f, 1, 0), new Vector3(1, 2, 2));
		RouteNodeInfo[] route = Route("OrcRoute", new Vector3(-2, 0, 0), new Vector3(2, 0, 0), new Vector3(6, 0, 0));
		route[2].name = "18";
		route[2].jumpToNextNode = true;
		Obj("CheckPointHack").transform.position = new Vector3(level8Hack, 0, 0);
		GameObject orc = Obj("Orc");
		orc.transform.position = new Vector3(-4.5f, 0, 0);
		orc.transform.rotation = Quaternion.Euler(0, 90, 0);
		orc.AddComponent<Animation>();
		Capsule(orc, 0.3f, 1.8f, true);
		GameObject boom = Part("BoomFirePunch", orc.transform);
		boom.transform.localPosition = new Vector3(0, 0.5f, 1);
		OrcEnemyBehaviour oeb = orc.AddComponent<OrcEnemyBehaviour>();
		oeb.triggerBoxes = new GameObject[]{start.gameObject};
		oeb.orcRoute = route[0].transform.parent.gameObject;
		oeb.firePunchOrc = Obj("FirePunchOrc");
		oeb.boomFirePunch = boom;
		oeb.playerColl = player;
		oeb.breakBricks1 = Bricks(new Vector3(-3.7f, 0.25f, 0), 2);
		oeb.breakBricks2 = new GameObject[0];
		oeb.magmaBurst = Obj("MagmaBurst");
		oeb.magmaBurst.AddComponent<AudioSource>();
		oeb.groundBlock = Block("GroundBlock", new Vector3(6, 0.25f, 2), new Vector3(1, 0.5f, 1));
		oeb.maxSpeedMove = 3;
		oeb.minSpeedMove = 1;
		oeb.speedBoost = 1;
		TimeManipulator slow = Obj("TimeManipulator").AddComponent<TimeManipulator>();
		slow.triggerBoxes = new TriggerBoxController[]{TriggerBox("SlowMotionBox", new Vector3(30, 1, 0), new Vector3(1, 2, 2))};
		slow.explodeCrate = new bool[1];
	}

	// Level5Android: the punchable enemies. A mage at x 8 guards the box around it; a sleeping flower at x -8;
	// a shaman at z 5 that casts whenever the player is near and moves its brick between three points; a
	// bat at its post over x 20.
	public static readonly Vector3 level5Mage = new Vector3(8, 0, 0), level5Flower = new Vector3(-8, 0, 0),
		level5Shaman = new Vector3(0, 0, 5), level5Bat = new Vector3(0, 1.5f, -8);

	static void Level5Android(){
		Level("Level5Android");
		GameObject.Find("Controller").GetComponent<ControllingStuff>().pirateSwordObj = PirateSword();
		Mage(level5Mage, TriggerBox("MageTrigger", level5Mage + new Vector3(0, 1, 0), new Vector3(8, 2, 4)));
		Flower(level5Flower);
		Shaman(level5Shaman, level5Shaman + new Vector3(-3, 0.5f, -2), level5Shaman + new Vector3(3, 0.5f, -2), level5Shaman + new Vector3(3, 0.5f, 2));
		Bat(level5Bat);
	}

	// Enemies stand on layer 14, which their own ground ray leaves out.
	static GameObject Enemy(string name, string tag, Vector3 position){
		GameObject enemy = Obj(name);
		enemy.tag = tag;
		enemy.layer = 14;
		enemy.transform.position = position;
		return enemy;
	}

	public static GameObject Mage(Vector3 position, TriggerBoxController guard){
		GameObject mage = Enemy("Mage", "EnemyMage", position);
		mage.AddComponent<Animation>();
		Capsule(mage, 0.3f, 1.8f, true);
		Transform bip = Part("Bip001", mage.transform).transform;
		GameObject pelvis = Body("Bip001 Pelvis", bip, false);
		pelvis.rigidbody.useGravity = false;
		Part("ParticleSmoke", pelvis.transform);
		Part("Magician_Body", mage.transform).AddComponent<SkinnedMeshRenderer>();
		mage.AddComponent<MageEnemyBehaviour>().TriggerBox = guard.gameObject;
		return mage;
	}

	// The flower's head reaches forward from the top of its stem; both are what hits and is hit.
	public static GameObject Flower(Vector3 position){
		GameObject flower = Enemy("Flower", "EnemyFlower", position);
		flower.AddComponent<Animation>();
		Part("ParticleSmoke", flower.transform);
		Transform stem = Part("Stem", flower.transform).transform;
		GameObject stem1 = Part("Stem1", stem);
		stem1.tag = "EnemyFlower";
		Capsule(stem1, 0.15f, 0.8f, true);
		Transform stem4 = Part("Stem4", Part("Stem3", Part("Stem2", stem1.transform).transform).transform).transform;
		GameObject head = Part("Head1", stem4);
		head.tag = "EnemyFlower";
		head.transform.localPosition = new Vector3(0, 0.8f, 0.5f);
		TriggerSphere(head, 0.4f);
		Part("Zzz", head.transform).AddComponent<ParticleSystem>().Play();
		flower.AddComponent<FlowerEnemyBehaviour>();
		return flower;
	}

	// The shaman: its model with the ragdoll's bones (the spine's collider is what hits and is hit), the
	// casting effect and the points (Pos*) its brick travels.
	public static GameObject Shaman(Vector3 position, params Vector3[] path){
		GameObject shaman = Enemy("Shaman", "EnemyShaman", position);
		GameObject model = Part("Model", shaman.transform);
		model.AddComponent<Animation>();
		model.AddComponent<SkinnedMeshRenderer>();
		Transform hips = Body("Character1_Hips", model.transform).transform;
		Part("ParticleSmoke", hips);
		Body("Character1_LeftLeg", Body("Character1_LeftUpLeg", hips).transform);
		Body("Character1_RightLeg", Body("Character1_RightUpLeg", hips).transform);
		GameObject spine1 = Part("Character1_Spine1", Body("Character1_Spine", hips).transform);
		spine1.tag = "EnemyShaman";
		Capsule(spine1, 0.3f, 1.6f, true);
		Transform spine2 = Part("Character1_Spine2", spine1.transform).transform;
		Body("Character1_Head", Part("Character1_Neck", spine2).transform);
		Body("Character1_LeftForeArm", Body("Character1_LeftArm", Part("Character1_LeftShoulder", spine2).transform).transform);
		Body("Character1_RightForeArm", Body("Character1_RightArm", Part("Character1_RightShoulder", spine2).transform).transform);
		Part("ElectricCasting", shaman.transform).AddComponent<ParticleSystem>();
		for(int i = 0; i < path.Length; i++) Part("Pos" + i, shaman.transform).transform.position = path[i];
		GameObject brick = Block("ShamanBrick", path[0], new Vector3(1.5f, 0.3f, 1.5f));
		brick.AddComponent<ShamanBrick>();
		ShamanEnemy se = shaman.AddComponent<ShamanEnemy>();
		se.shamanBrick = brick;
		se.chanceDance = 0;
		se.chanceCast = 1;
		return shaman;
	}

	public static GameObject Bat(Vector3 post){
		GameObject bat = Enemy("Bat", "EnemyBat", post);
		TriggerSphere(bat, 0.25f);
		bat.AddComponent<MCBehaviour>();
		return bat;
	}

	// A thrown weapon as it rests in its pool (its script's resetObject state): tagged EnemySword, a kinematic
	// trigger whose collider is off; its script, added by the caller, is off too.
	static GameObject Thrown(string name, Vector3 size){
		GameObject thrown = Obj(name);
		thrown.tag = "EnemySword";
		BoxCollider c = thrown.AddComponent<BoxCollider>();
		c.size = size;
		c.isTrigger = true;
		c.enabled = false;
		thrown.AddComponent<Rigidbody>().isKinematic = true;
		return thrown;
	}

	// The pooled sword, with flames and a shadow below it.
	static GameObject PirateSword(){
		GameObject sword = Thrown("PirateSword", new Vector3(0.8f, 0.1f, 0.2f));
		Part("Flames", sword.transform).AddComponent<ParticleSystem>();
		Part("Shadow", sword.transform);
		sword.AddComponent<PirateSwordBehaviour>().enabled = false;
		return Engine.Prefab(sword);
	}

	// Level7Android: the throwers. A pirate at x 8 throws its swords toward -x; an archer at x -10 shoots at the
	// box at x -4, over a crate at x -7; behind them (z 6) a moving platform sweeps through a ragdoll archer.
	public static readonly Vector3 level7Pirate = new Vector3(8, 0.5f, 0), level7Archer = new Vector3(-10, 0, 0),
		level7ArcherBox = new Vector3(-4, 1, 0), level7ArcherCrate = new Vector3(-7, 0.5f, 0), level7Ragdoll = new Vector3(-6, 0, 6);

	static void Level7Android(){
		Level("Level7Android");
		ControllingStuff cs = GameObject.Find("Controller").GetComponent<ControllingStuff>();
		cs.pirateSwordObj = PirateSword();
		cs.archerArrowObj = Arrow();
		Pirate(level7Pirate, Vector3.left);
		Crate("Crates", level7ArcherCrate);
		Archer(level7Archer, TriggerBox("ArcherTrigger", level7ArcherBox, new Vector3(1.5f, 2, 3)));
		GameObject ragdoll = Obj("ArcherRagdoll");
		ragdoll.transform.position = level7Ragdoll;
		ragdoll.AddComponent<Animation>();
		Capsule(ragdoll, 0.3f, 1.8f, true);
		GameObject pelvis = Body("RigPelvis", ragdoll.transform, false);
		pelvis.rigidbody.useGravity = false;
		pelvis.rigidbody.mass = 100;
		ragdoll.AddComponent<ArcherRagdoll>();
		MovingPlatform(new Vector3(-9, 0.25f, 6), new Vector3(-3, 0.25f, 6));
	}

	// A pirate (EnemyPirate) whose Direction child shows where it throws; Hips/Spine is the ragdoll's body.
	public static GameObject Pirate(Vector3 position, Vector3 throwTo){
		GameObject pirate = Enemy("Pirate", "EnemyPirate", position);
		pirate.AddComponent<Animation>();
		pirate.AddComponent<AudioSource>();
		Capsule(pirate, 0.3f, 1.8f, true);
		Part("Direction", pirate.transform).transform.localPosition = throwTo;
		Part("captain_mesh", pirate.transform).AddComponent<SkinnedMeshRenderer>();
		Transform hips = Part("Hips", pirate.transform).transform;
		Body("Spine", hips, false).rigidbody.useGravity = false;
		Part("ParticleSmoke", hips);
		pirate.AddComponent<PirateBehaviour>();
		return pirate;
	}

	// An archer that shoots from its arrow bone at its trigger box when the player is in it.
	public static GameObject Archer(Vector3 position, TriggerBoxController box){
		GameObject archer = Enemy("Archer", "Untagged", position);
		archer.AddComponent<Animation>();
		archer.AddComponent<AudioSource>();
		Transform t = archer.transform;
		foreach(string bone in new[]{"RigPelvis", "RigSpine1", "RigSpine2", "RigRibcage", "ArrowBone01"}) t = Part(bone, t).transform;
		t.localPosition = new Vector3(0, 1.2f, 0.3f);
		archer.AddComponent<ArcherStaticBehaviour>().triggerShoot = box.gameObject;
		return archer;
	}

	// The pooled arrow.
	static GameObject Arrow(){
		GameObject arrow = Thrown("Arrow", new Vector3(0.1f, 0.1f, 0.6f));
		arrow.AddComponent<ShootingArrow>().enabled = false;
		return Engine.Prefab(arrow);
	}

	// A platform (MovingBridgeBehaviour, tag MovingPlatform) going to and fro between its points, with its
	// shadow; carried says it waits for the player and carries it once to the last point.
	public static MovingBridgeBehaviour MovingPlatform(Vector3 from, Vector3 to, bool carried = false){
		GameObject platform = Block("MovingPlatform", from, new Vector3(1.5f, 0.5f, 1.5f));
		platform.tag = "MovingPlatform";
		platform.AddComponent<Rigidbody>().isKinematic = true;
		Part("Shadow", platform.transform);
		Part("From", platform.transform).transform.position = from;
		Part("To", platform.transform).transform.position = to;
		MovingBridgeBehaviour bridge = platform.AddComponent<MovingBridgeBehaviour>();
		bridge.setFixedControl = carried;
		return bridge;
	}

	// Level9Android: the hazards. The ground is a wall layer (8), which the swinging object's shadow ray
	// looks for. Lava platforms in a row at z 8; a fountain at x -5 with its switch at z -3; poison
	// swinging between two mushrooms at z 5; a bridge sunk flush in the ground at x 5 that carries the
	// player to z 8; a swinging log at x -14; water at x 12, z -3.
	public static readonly Vector3 level9Fountain = new Vector3(-5, 0, 0), level9FountainSwitch = new Vector3(-5, 1, -3),
		level9Mushroom1 = new Vector3(-2, 0.2f, 5), level9Mushroom2 = new Vector3(2, 0.2f, 5),
		level9Bridge = new Vector3(5, -0.25f, 0), level9BridgeEnd = new Vector3(5, -0.25f, 8),
		level9Swing = new Vector3(-14, 2, 0), level9Water = new Vector3(12, 0.25f, -3);
	public const float level9LavaUp = 0.5f, level9LavaDown = -1;

	static void Level9Android(){
		Level("Level9Android");
		GameObject.Find("Ground").layer = 8;
		LavaPlatforms(new Vector3(-10, 0, 8));
		DeadlyFountain(level9Fountain, TriggerBox("FountainSwitch", level9FountainSwitch, Vector3.one));
		DeadlyMushrooms(level9Mushroom1, level9Mushroom2);
		MovingPlatform(level9Bridge, level9BridgeEnd, true);
		Swing(level9Swing);
		Water(level9Water, new Vector3(4, 0.5f, 4));
	}

	static void LavaPlatforms(Vector3 position){
		GameObject lava = Obj("LavaPlatforms");
		lava.transform.position = position;
		for(int i = 1; i <= 13; i++){
			GameObject p = Part("Platform" + i, lava.transform);
			p.transform.localPosition = new Vector3(1.2f * i, 0, 0);
			p.AddComponent<BoxCollider>().size = new Vector3(1, 0.2f, 1);
		}
		LavaPlatformsBehaviour lpb = lava.AddComponent<LavaPlatformsBehaviour>();
		lpb.startY = level9LavaUp;
		lpb.endY = level9LavaDown;
	}

	// The spray kills (DeadlyParticle) while its collider is on; its jets are the children, playing from the start.
	static DeadlyFountain DeadlyFountain(Vector3 position, TriggerBoxController off){
		GameObject fountain = Block("DeadlyFountain", position + new Vector3(0, 1.5f, 0), new Vector3(1, 3, 1));
		fountain.tag = "DeadlyParticle";
		fountain.collider.isTrigger = true;
		fountain.collider.enabled = false;
		for(int i = 0; i < 2; i++) Part("Jet" + i, fountain.transform).AddComponent<ParticleSystem>().Play();
		DeadlyFountain df = fountain.AddComponent<DeadlyFountain>();
		df.startDelay = 2;
		df.TBC = off;
		return df;
	}

	// Children in DeadlyMushroomsBehaviour's order: the two mushrooms, the poison (DeadlyParticle), the skull.
	static void DeadlyMushrooms(Vector3 first, Vector3 second){
		GameObject group = Obj("DeadlyMushrooms");
		Part("Mushroom1", group.transform).transform.position = first;
		Part("Mushroom2", group.transform).transform.position = second;
		GameObject poison = Part("Poison", group.transform);
		poison.tag = "DeadlyParticle";
		TriggerSphere(poison, 0.5f);
		poison.AddComponent<ParticleSystem>();
		Part("Skull", group.transform).AddComponent<ParticleSystem>().loop = false;
		group.AddComponent<DeadlyMushroomsBehaviour>();
	}

	static void Swing(Vector3 position){
		GameObject swing = Block("SwingLog", position, new Vector3(0.4f, 1.5f, 0.4f));
		Part("ShadowPos1", swing.transform).transform.localPosition = new Vector3(0, -0.5f, 0);
		Part("ShadowPos2", swing.transform).transform.localPosition = new Vector3(0, 0.5f, 0);
		Part("FakeShadow", swing.transform);
		swing.AddComponent<SwingObjectBehaviour>();
	}

	// Water (it kills) that splashes where something it knows falls in.
	static void Water(Vector3 position, Vector3 size){
		GameObject water = Obj("Water");
		water.tag = "Water";
		water.transform.position = position;
		BoxCollider c = water.AddComponent<BoxCollider>();
		c.size = size;
		c.isTrigger = true;
		Obj("SplashSound").AddComponent<AudioSource>();
		GameObject splash = Obj("Splash");
		splash.AddComponent<ParticleSystem>().loop = false;
		water.AddComponent<WaterSplash>().splash = splash;
		// What the splash follows on the player.
		GameObject check = Part("TriggerCheck", GameObject.FindWithTag("Player").transform);
		check.tag = "TriggerCheck";
		check.AddComponent<SphereCollider>().isTrigger = true;
		check.AddComponent<Rigidbody>().isKinematic = true;
	}

	// Level11Android: slow motion and countdowns. A slow-motion box at x 3 that also blows up the dead
	// crate beside it, a second one right after it at x 4; a countdown box at x -3 (TimerKill on the player, 2 s); the box at x -8 whose
	// explosion stops the countdown.
	public static readonly Vector3 level11Slow = new Vector3(3, 1, 0), level11Countdown = new Vector3(-3, 1, 0),
		level11Stop = new Vector3(-8, 1, 0);
	public const float level11Seconds = 2;

	static void Level11Android(){
		GameObject player = Level("Level11Android");
		GameObject.Find("Controller").GetComponent<ControllingStuff>().archerArrowObj = Arrow();
		Obj("AudioHeartbeat").AddComponent<AudioSource>();
		Obj("LavaSound").AddComponent<AudioSource>();
		TimeManipulator slow = Obj("TimeManipulator").AddComponent<TimeManipulator>();
		slow.triggerBoxes = new TriggerBoxController[]{TriggerBox("SlowMotionBox", level11Slow, new Vector3(1, 2, 2)), TriggerBox("SlowMotionBox2", level11Slow + Vector3.right, new Vector3(1, 2, 2))};
		slow.explodingCrate = Crate("DeadCrate", level11Slow + new Vector3(0, -0.5f, 3));
		slow.explodeCrate = new bool[]{true, false};
		TriggerBoxController countdown = TriggerBox("CountdownBox", level11Countdown, new Vector3(1, 2, 2));
		TimerStartBehaviour start = countdown.gameObject.AddComponent<TimerStartBehaviour>();
		start.maxElapsed = level11Seconds;
		start.shakeCam = true;
		TimerKill timer = player.AddComponent<TimerKill>();
		timer.triggerBoxes = new TriggerBoxController[]{countdown};
		timer.triggerBoom = Obj("CountdownBoom");
		TriggerBoxController stop = TriggerBox("ExplosionBox", level11Stop, new Vector3(1, 2, 2));
		stop.gameObject.AddComponent<TriggerExplosionBoom>().triggerBoom = Obj("ExplosionBoom");
	}
}
