// Builders for the boss scenes: the standard level objects (Level) and what each boss's scripts look up.
// Boss1Android: the camera intro (CutsceneBoss1), Boa Boa throwing projectiles and summoning zombies.
// Boss2Android: the intro (CutsceneBoss2), Woodwhacker with its orbiting crates, its spurt and the caged monsters.
// Boss3Android: Gorouch as the HUD sees it.
using UnityEngine;

public static partial class Scenes {
	// Boss1Android: the player starts right of the boss; the zombies chase only left of x = -9.8.
	public static readonly Vector3 boss1Pos = new Vector3(-13, 0, 3), boss1PlayerStart = new Vector3(-6, 0, 0);

	static void Boss1Android(){
		GameObject player = Level("Boss1Android");
		player.transform.position = boss1PlayerStart;
		Camera.main.transform.position = new Vector3(-8, 3, -6);
		Camera.main.transform.LookAt(new Vector3(-9, 0.5f, 1));

		Transform voices = Obj("BoaVoices").transform;
		AudioSource[] voice = new AudioSource[12];
		for(int i = 0; i < voice.Length; i++) voice[i] = Obj((i + 1).ToString(), voices).AddComponent<AudioSource>();

		GameObject boss = Obj("Boss");
		boss.tag = "Boss1";
		boss.transform.position = boss1Pos;
		BoxCollider body = boss.AddComponent<BoxCollider>();
		body.size = new Vector3(1, 2, 1);
		body.center = new Vector3(0, 1, 0);
		boss.AddComponent<Animation>();
		Boss1Behaviour b = boss.AddComponent<Boss1Behaviour>();
		b.shouldWaitOnCutscene = true;
		b.voices = voice;
		b.hitBossParticle = Particle("HitBossParticle");
		b.hitTornadoParticle = Particle("HitTornadoParticle");
		b.explosionParticle = Particle("ExplosionParticle");
		b.throwPlayerPoint = At("ThrowPlayerPoint", new Vector3(-6, 1.5f, 0));
		b.zombie = Zombie();
		GameObject projectile = Obj("ProjectileBoss");
		projectile.tag = "DeadlyParticle";
		TriggerSphere(projectile, 0.15f);
		projectile.AddComponent<Light>().enabled = false;
		projectile.AddComponent<ProjectileBossBehaviour>();
		b.projectileThrow = Engine.Prefab(projectile);

		// The bridges to the boss, shown while it is vulnerable.
		GameObject bridges = At("JumpBridges1", new Vector3(-11, -0.25f, 1.5f));
		bridges.transform.localScale = new Vector3(2, 0.5f, 2);
		bridges.AddComponent<BoxCollider>();
		At("CameraActionPoint", new Vector3(-9, 2, -3));
		// The zombies rise behind the boss.
		for(int i = 1; i <= 3; i++){
			At("SpawnZombie" + i, boss1Pos + new Vector3(2 * i - 4, 0, 2));
			Particle("ZombieParticleSpot" + i).transform.position = boss1Pos + new Vector3(2 * i - 4, 0, 2);
		}
		Transform extras = At("CutsceneZombies", boss1Pos + new Vector3(0, 0, -1)).transform;
		for(int i = 0; i < 3; i++) Obj("CutsceneZombie" + i, extras).AddComponent<Animation>();
		extras.gameObject.AddComponent<CutsceneZombies>();

		CutsceneBoss1 intro = Camera.main.gameObject.AddComponent<CutsceneBoss1>();
		intro.moveToPos = At("CutsceneCameraPos", boss1Pos + new Vector3(2, 1.5f, -3)).transform;
	}

	// The zombie Boss1Behaviour summons: its script stays off until doJob, the ragdoll's body is Armature/master.
	static GameObject Zombie(){
		GameObject zombie = Obj("Zombie");
		zombie.tag = "EnemyZombie";
		Capsule(zombie, 0.3f, 1.6f, true);
		zombie.AddComponent<Animation>();
		GameObject master = Obj("master", Obj("Armature", zombie.transform).transform);
		master.transform.localPosition = new Vector3(0, 0.8f, 0);
		master.AddComponent<SphereCollider>().radius = 0.15f;
		master.AddComponent<Rigidbody>();
		Particle("ParticleSmoke").transform.parent = master.transform;
		zombie.AddComponent<ZombieBehaviour>().enabled = false;
		return Engine.Prefab(zombie);
	}

	// Boss2Android: the boss stands on its base in the middle of the arena, crates lie around it; the cages
	// stand between it and the player's start, which is just out of the spurt's reach.
	public static readonly Vector3 boss2Base = new Vector3(0, 0, 6), boss2PlayerStart = new Vector3(0, 0, -5.5f);
	public static readonly Vector3[] boss2Cages = { new Vector3(0, 0, 3), new Vector3(0, 0, 1), new Vector3(0, 0, -1) };
	public const float boss2Arena = 12;

	static void Boss2Android(){
		GameObject player = Level("Boss2Android");
		player.transform.position = boss2PlayerStart;
		// The landing crates test for the player on layer 2.
		player.layer = 2;
		Camera.main.transform.position = new Vector3(0, 5, -20);
		Camera.main.transform.LookAt(boss2Base);
		Transform voices = Obj("BossVoices").transform;
		AudioSource[] voice = new AudioSource[18];
		for(int i = 0; i < voice.Length; i++) voice[i] = Obj("Voice" + (i + 1), voices).AddComponent<AudioSource>();
		// The intro's line (CutsceneBoss2 finds "Voice5"), playing from the start as the theme does.
		voice[4].Play();

		GameObject baseObj = At("BossBase", boss2Base);
		GameObject boss = Obj("Boss", baseObj.transform);
		boss.transform.localPosition = Vector3.zero;
		// Touching the boss kills (its melee, state 6, ends only in a respawn); the sphere is its reach.
		boss.tag = "DeadlyParticle";
		Capsule(boss, 0.6f, 3, false);
		SphereCollider reach = TriggerSphere(boss, 1.2f);
		reach.center = new Vector3(0, 1, 0);
		boss.AddComponent<Animation>();
		Boss2Behaviour b = boss.AddComponent<Boss2Behaviour>();
		b.shouldWaitOnCutscene = true;
		b.voices = voice;
		b.deadCrates = new GameObject[6];
		for(int i = 0; i < b.deadCrates.Length; i++){
			float a = i * Mathf.PI / 3;
			GameObject crate = At("DeadCrateBoss" + i, boss2Base + new Vector3(7 * Mathf.Cos(a), -1, 7 * Mathf.Sin(a)));
			Obj("CrateShadow", crate.transform).transform.localScale = new Vector3(0.05f, 1, 0.05f);
			crate.AddComponent<DeadCrateBoss2>();
			b.deadCrates[i] = crate;
		}

		// The spurt runs along the ground from the boss's melee; on layer 13 it breaks the cages it meets.
		GameObject spurt = Obj("Spurt");
		spurt.tag = "DeadlyParticle";
		spurt.layer = 13;
		SphereCollider wave = TriggerSphere(spurt, 0.5f);
		wave.center = new Vector3(0, 0.5f, 0);
		spurt.AddComponent<Rigidbody>().isKinematic = true;
		spurt.AddComponent<ParticleSystem>();
		spurt.AddComponent<SpurtBehaviour>();

		for(int i = 0; i < boss2Cages.Length; i++){
			GameObject cage = At("Cage" + (i + 1), boss2Cages[i]);
			BoxCollider bars = cage.AddComponent<BoxCollider>();
			bars.isTrigger = true;
			bars.size = new Vector3(1.5f, 2, 1.5f);
			bars.center = new Vector3(0, 1, 0);
			cage.AddComponent<AudioSource>();
			CageBehaviour cb = cage.AddComponent<CageBehaviour>();
			cb.door = Obj("Door", cage.transform);
			cb.explosion = Obj("CageExplosion", cage.transform).AddComponent<ParticleSystem>();
			GameObject monster = At("CageMonster" + (i + 1), boss2Cages[i]);
			monster.AddComponent<Animation>();
			Obj("ParticleSmoke", monster.transform).AddComponent<ParticleSystem>();
			cb.monster = monster.AddComponent<CageMonster>();
			cb.monster.boss = boss.transform;
		}

		// The arena: its floor and a ring of walls 12 from the centre, inside the distance the sphere camera keeps
		// from it, so the camera stays behind the player.
		GameObject floor = GameObject.Find("Ground");
		floor.transform.position = boss2Base + new Vector3(0, -0.5f, 0);
		floor.transform.localScale = new Vector3(30, 1, 30);
		for(int i = 0; i < 12; i++){
			Quaternion turn = Quaternion.Euler(0, 30 * i, 0);
			Block("ArenaWall" + i, boss2Base + turn * new Vector3(0, 1.5f, boss2Arena + 0.5f), new Vector3(7, 3, 1)).transform.rotation = turn;
		}

		Particle("SmokeExplosion").transform.position = boss2Base;
		CutsceneBoss2 intro = Camera.main.gameObject.AddComponent<CutsceneBoss2>();
		// The boss shows itself in front of the player; the camera stops 7 from it, behind the player.
		intro.bossPos = At("BossCutscenePos", boss2Base + new Vector3(0, 0, -7)).transform;
		intro.allTrees = new GameObject[3];
		for(int i = 0; i < 3; i++){
			GameObject tree = At("Tree" + i, boss2Base + new Vector3(3 * i - 3, 0, 7));
			tree.AddComponent<BoxCollider>().center = new Vector3(0, 1, 0);
			tree.AddComponent<Rigidbody>().isKinematic = true;
			intro.allTrees[i] = tree;
		}
		Camera.main.gameObject.AddComponent<SphereCamera>();
	}

	// Boss3Android: Gorouch, whose lives the HUD shows, and the archers' arrows ControllingStuff pools here.
	static void Boss3Android(){
		Level("Boss3Android");
		At("Boss", new Vector3(0, 0, 8)).AddComponent<GorouchBehaviour>();
		// Its intro and boss GUI scripts, which do nothing of their own.
		Camera.main.gameObject.AddComponent<CutsceneGorouch>();
		GameObject.Find("GUICamera").AddComponent<BossGUI>();
		GameObject arrow = Obj("ArcherArrow");
		arrow.tag = "EnemySword";
		BoxCollider shaft = arrow.AddComponent<BoxCollider>();
		shaft.isTrigger = true;
		shaft.size = new Vector3(0.05f, 0.05f, 0.6f);
		arrow.AddComponent<Rigidbody>().isKinematic = true;
		arrow.AddComponent<ShootingArrow>().enabled = false;
		GameObject.Find("Controller").GetComponent<ControllingStuff>().archerArrowObj = Engine.Prefab(arrow);
	}

	static GameObject At(string name, Vector3 position){
		GameObject go = Obj(name);
		go.transform.position = position;
		return go;
	}
}
