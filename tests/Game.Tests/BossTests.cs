using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static Play;

public class BossTests : FreshPrefs, IDisposable {
	// The intros set a static flag that outlives the scene; a test that stops mid-intro must not leave it set.
	public void Dispose(){ LevelController.isInCutscene = false; }

	// A rock under the player's start: the boss's throws land at floor height and miss a player on it.
	// Placed before the scene's first Start, so the checkpoint is taken on it.
	static GameObject OnRock(float height){
		GameObject player = GameObject.FindWithTag("Player");
		GameObject rock = new GameObject("Rock");
		// The rock is centred half its height above the player's feet and scaled to that height,
		// so with a unit box its bottom is at the player's old height and its top is that height
		// above it: OnRock(4) puts the centre 2 up and the top 4 up.
		rock.transform.position = player.transform.position + new Vector3(0, height / 2, 0);
		rock.transform.localScale = new Vector3(3, height, 3);
		rock.AddComponent<BoxCollider>();
		// Lifts the player by the same height so it stands on the rock's top; the checks for y
		// above 0.9 after OnRock(1) rely on this.
		player.transform.position += new Vector3(0, height, 0);
		return player;
	}

	// Walks up to the boss and punches until it has lost a life (or the frames run out).
	static void Punch(GameObject player, Boss1Behaviour boss){
		int lives = boss.getLives();
		// At most 300 frames; the loop ends on the first frame the boss's life count differs from
		// the one read before it.
		for(int i = 0; i < 300 && boss.getLives() == lives; i++){
			Vector3 d = boss.transform.position - player.transform.position;
			// Only the ground-plane distance counts, so the height of the rock does not keep the
			// player from counting as near.
			d.y = 0;
			bool near = d.magnitude < 1f;
			// Once within 1 unit, steering at the player's own position holds it still instead of
			// walking on into the boss.
			Steer(near ? player.transform.position : boss.transform.position);
			// Pressed on two frames of every four and released on the other two, so LeftControl
			// goes down again every fourth frame rather than staying held.
			Input.SetKey(KeyCode.LeftControl, near && i % 4 < 2);
			Engine.Frame();
		}
		// Leaves no key or steering behind for the caller's next frames.
		Input.SetKey(KeyCode.LeftControl, false);
		Steer(player.transform.position);
	}

	static int HudBossLives(){
		// Counts the icons i = 1 to 3 whose live texture is shown and whose dead texture is
		// hidden; with one life lost the expected answer is 2.
		return Enumerable.Range(1, 3).Count(i => GameObject.Find("GUICamera/Life" + i + "Boss").guiTexture.enabled
			&& !GameObject.Find("GUICamera/Life" + i + "DeadBoss").guiTexture.enabled);
	}

	/// <summary>
	/// Number of objects of type T found at this moment, used to see projectiles and zombies appear
	/// and vanish.
	/// </summary>
	static int Count<T>() where T : Object { return Object.FindObjectsOfType(typeof(T)).Length; }

	/// <summary>
	/// Drops the height so distances and angles are taken on the ground plane around the arena.
	/// </summary>
	static Vector3 Flat(Vector3 v){ return new Vector3(v.x, 0, v.z); }

	[Fact]
	public void Boss1_intro_hands_over_the_boss_throws_and_summons_and_three_punches_in_its_open_windows_make_it_the_end_crystal(){
		Host.Start("Boss1Android");
		GameObject player = OnRock(1);
		CharacterMotor cm = player.GetComponent<CharacterMotor>();
		Boss1Behaviour boss = GameObject.Find("Boss").GetComponent<Boss1Behaviour>();
		GameObject bridges = GameObject.Find("JumpBridges1");
		Vector3 cameraStart = Camera.main.transform.position;
		// Two frames let the intro begin before its locked-down state is checked.
		Host.Frames(2);
		Assert.True(LevelController.isInCutscene);
		Assert.False(cm.canControl);
		Assert.False(bridges.activeSelf);
		Assert.False(GameObject.Find("GUICamera/Pause").guiTexture.enabled);
		// The intro is over once its CutsceneBoss1 component has left the camera, at most 300
		// frames later; the camera must then be exactly back at its starting position.
		Assert.True(Until(() => Camera.main.GetComponent<CutsceneBoss1>() == null, 300));
		Assert.False(LevelController.isInCutscene);
		Assert.True(cm.canControl);
		Assert.Equal(cameraStart, Camera.main.transform.position);
		Assert.True(Until(() => GameObject.Find("CutsceneZombies") == null, 30));

		// The boss's first throw must appear within 90 frames of the intro zombies going.
		Assert.True(Until(() => Count<ProjectileBossBehaviour>() > 0, 90));
		// Each hit waits for an open window and checks the bridges and summoned zombies that come
		// with it, as well as the HUD before and after: hit 1 expects 3 icons before and 2 after.
		for(int hit = 1; hit <= 3; hit++){
			Assert.True(Until(boss.isVulnerable, 1000));
			Assert.True(bridges.activeSelf);
			Assert.True(Count<ZombieBehaviour>() >= 2);
			Assert.Equal(4 - hit, HudBossLives());
			Punch(player, boss);
			Assert.Equal(3 - hit, boss.getLives());
			// The HUD is only read one frame after the lives change.
			Engine.Frame();
			Assert.Equal(3 - hit, HudBossLives());
			// After the first two punches the player must be grounded back on the rock, at y above
			// 0.9, before the next window; after the third there is no window left to wait for.
			if(hit < 3) Assert.True(Until(() => cm.enabled && cm.IsGrounded() && player.transform.position.y > 0.9f, 150));
		}
		// Within 10 frames of the third hit the boss is the end crystal: tagged Crystal, with a
		// trigger collider and its behaviour disabled, so walking into it finishes the level and
		// records it as completed.
		Assert.True(Until(() => boss.CompareTag("Crystal"), 10));
		Assert.True(boss.collider.isTrigger);
		Assert.False(boss.enabled);
		Assert.True(WalkTo(() => boss.transform.position, 0, 30, cm.isLevelFinished));
		Assert.True(SavedGameData.hasCompletedLevel(SavedGameData.findIndexOfLevelName("Boss1Android")));
		Assert.False(cm.isPlayerDead());
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Boss2_intro_hands_over_a_spurt_frees_a_caged_monster_that_bites_the_boss_then_the_crates_orbit_and_drop_on_the_player(){
		Host.Start("Boss2Android");
		GameObject player = GameObject.FindWithTag("Player");
		CharacterMotor cm = player.GetComponent<CharacterMotor>();
		Boss2Behaviour boss = GameObject.Find("Boss").GetComponent<Boss2Behaviour>();
		Transform cam = Camera.main.transform;
		GameObject tree = GameObject.Find("Tree0");
		Host.Frames(2);
		Assert.True(LevelController.isInCutscene);
		Assert.False(cm.canControl);
		// During the intro the tree's rigidbody stops being kinematic; by the time CutsceneBoss2
		// leaves the camera the tree is inactive and the boss stands at its base.
		Assert.True(Until(() => !tree.rigidbody.isKinematic, 200));
		Assert.True(Until(() => cam.GetComponent<CutsceneBoss2>() == null, 300));
		Assert.False(tree.activeSelf);
		Assert.False(LevelController.isInCutscene);
		Assert.True(cm.canControl);
		Assert.Equal(Scenes.boss2Base, boss.transform.position);
		// The sphere camera keeps its distance from the arena's centre on the player's side, looking at the player.
		float radius = Flat(cam.position - Scenes.boss2Base).magnitude;
		// Ten frames steering one unit right of the player, then one frame standing still; the
		// camera's ground distance from the base must match the one measured before to three
		// decimals, and both its bearing and its view must point at the player within half a
		// degree.
		for(int i = 0; i < 10; i++){ Steer(player.transform.position + Vector3.right); Engine.Frame(); }
		Steer(player.transform.position);
		Engine.Frame();
		Assert.True(player.transform.position.x > 1);
		Assert.Equal(radius, Flat(cam.position - Scenes.boss2Base).magnitude, 3);
		Assert.True(Vector3.Angle(Flat(cam.position - Scenes.boss2Base), Flat(player.transform.position - Scenes.boss2Base)) < 0.5f);
		Assert.True(Vector3.Angle(cam.forward, player.transform.position - cam.position) < 0.5f);

		// The boss's melee sends its spurt at the player: the first cage in its way opens, only that one.
		GameObject door1 = GameObject.Find("Cage1/Door"), door2 = GameObject.Find("Cage2/Door");
		Transform monster = GameObject.Find("CageMonster1").transform;
		// Only Cage1's door opens, and its monster bites the boss down to 2 lives from within 1.6
		// of it; the HUD shows 2 a frame later, and the monster is then moved to (-10, -10, -10).
		Assert.True(Until(() => !door1.activeSelf, 200));
		Assert.True(Until(() => boss.getLives() == 2, 100));
		Assert.True(Vector3.Distance(monster.position, boss.transform.position) < 1.6f);
		Assert.True(door2.activeSelf);
		Engine.Frame();
		Assert.Equal(2, HudBossLives());
		Assert.True(Until(() => monster.position == new Vector3(-10, -10, -10), 200));

		// The crates rise to 2.5 above the boss, orbit it 2 away, go up 4 more and fall one by one on the player.
		Transform crate = GameObject.Find("DeadCrateBoss0").transform;
		// A y of exactly 2.5 and a ground distance of 2 within 0.01 from the base mark a crate in
		// its orbit; a frame later it has moved, yet it keeps that distance to two decimals.
		Assert.True(Until(() => crate.position.y == 2.5f && Mathf.Abs(Flat(crate.position - Scenes.boss2Base).magnitude - 2) < 0.01f, 200));
		Vector3 orbit = crate.position;
		Engine.Frame();
		Assert.NotEqual(orbit, crate.position);
		Assert.Equal(2, Flat(crate.position - Scenes.boss2Base).magnitude, 2);
		// Above 6.5, that is 2.5 plus the 4 more, the crates drop; the player, on no rock in this
		// test, is killed by one of them.
		Assert.True(Until(() => crate.position.y > 6.5f, 300));
		Assert.True(Until(cm.isPlayerDead, 300));
		Assert.StartsWith("DeadCrateBoss", cm.getLastHit().name);
		// The respawn puts the fight back: lives, the cage and its monster.
		Assert.True(Until(() => !cm.isPlayerDead(), 120));
		Assert.Equal(3, boss.getLives());
		Assert.True(door1.activeSelf);
		Assert.Equal(Scenes.boss2Cages[0], monster.position);
		Assert.Empty(Engine.errors);
	}

	// Right and towards the camera the player stops at the arena's wall, inside the sphere camera's distance, and walks
	// back from there.
	[Fact]
	public void Boss2_arena_wall_keeps_the_player_in_front_of_the_camera(){
		Host.Start("Boss2Android");
		Transform cam = Camera.main.transform, player = Player();
		Assert.True(Until(() => cam.GetComponent<CutsceneBoss2>() == null, 300));
		// Diagonal input is held for 60 frames and then released; the player must be alive, more
		// than 2 from its start and more than 1 closer to the base on the ground than the camera.
		Input.SetAxis("Horizontal", 1);
		Input.SetAxis("Vertical", -1);
		Host.Frames(60);
		Release();
		Assert.False(Motor().isPlayerDead());
		Assert.True(Vector3.Distance(player.position, Scenes.boss2PlayerStart) > 2);
		Assert.True(Flat(player.position - Scenes.boss2Base).magnitude < Flat(cam.position - Scenes.boss2Base).magnitude - 1);
		Assert.True(WalkTo(Scenes.boss2PlayerStart, 0.5f, 60));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Boss2_dies_after_three_bites_and_becomes_the_end_crystal(){
		Host.Start("Boss2Android");
		GameObject player = OnRock(4);
		CharacterMotor cm = player.GetComponent<CharacterMotor>();
		Boss2Behaviour boss = GameObject.Find("Boss").GetComponent<Boss2Behaviour>();
		// Lives 2, 1 and 0 are each reached within 1500 frames. At each one, Find no longer gives
		// the door of cage 3 - lives (Cage1 at 2, Cage2 at 1, Cage3 at 0); Assert.False reads the
		// GameObject through its bool conversion.
		for(int lives = 2; lives >= 0; lives--){
			Assert.True(Until(() => boss.getLives() == lives, 1500));
			Assert.False(GameObject.Find("Cage" + (3 - lives) + "/Door"));
		}
		Assert.True(Until(() => boss.CompareTag("Crystal"), 60));
		// The crystal's sphere collider has radius 20, and the level finishes within 5 frames with
		// the player still on its rock.
		Assert.Equal(20, boss.GetComponent<SphereCollider>().radius);
		Assert.True(Until(cm.isLevelFinished, 5));
		Assert.True(SavedGameData.hasCompletedLevel(SavedGameData.findIndexOfLevelName("Boss2Android")));
		Assert.False(cm.isPlayerDead());
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Boss1_window_left_unused_closes_after_11_s_and_the_same_summon_opens_it_again(){
		Host.Start("Boss1Android");
		OnRock(1);
		Boss1Behaviour boss = GameObject.Find("Boss").GetComponent<Boss1Behaviour>();
		GameObject bridges = GameObject.Find("JumpBridges1");
		// The first window comes with exactly two zombies.
		Assert.True(Until(boss.isVulnerable, 1000));
		Assert.Equal(2, Count<ZombieBehaviour>());
		// At 30 frames a second, 11 s is 330 frames: the window is still open 325 frames after it
		// was seen and is closed within 10 more.
		Host.Frames(325);
		Assert.True(boss.isVulnerable());
		Assert.True(Until(() => !boss.isVulnerable(), 10));
		// One frame after it closes, the bridges are gone and no zombies are left; the next window
		// brings two zombies again, with the boss still at 3 lives.
		Engine.Frame();
		Assert.False(bridges.activeSelf);
		Assert.Equal(0, Count<ZombieBehaviour>());
		Assert.True(Until(boss.isVulnerable, 600));
		Assert.Equal(2, Count<ZombieBehaviour>());
		Assert.Equal(3, boss.getLives());
	}

	[Fact]
	public void Boss1_after_its_second_hit_opens_its_window_again_each_time_one_is_left_unused(){
		Host.Start("Boss1Android");
		GameObject player = OnRock(1);
		CharacterMotor cm = player.GetComponent<CharacterMotor>();
		Boss1Behaviour boss = GameObject.Find("Boss").GetComponent<Boss1Behaviour>();
		for(int hit = 1; hit <= 2; hit++){
			Assert.True(Until(boss.isVulnerable, 1000));
			Punch(player, boss);
			Assert.True(Until(() => cm.enabled && cm.IsGrounded() && player.transform.position.y > 0.9f, 150));
		}
		// From here on, unused windows keep coming: three open and close without a punch, and the
		// boss stays at 1 life.
		for(int window = 0; window < 3; window++){
			Assert.True(Until(boss.isVulnerable, 1000));
			Assert.True(Until(() => !boss.isVulnerable(), 400));
		}
		Assert.Equal(1, boss.getLives());
		Assert.False(cm.isPlayerDead());
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Boss1_projectile_kills_the_player_the_boss_stops_and_the_respawn_resets_it_with_its_zombies_and_lives(){
		Host.Start("Boss1Android");
		GameObject player = OnRock(1);
		CharacterMotor cm = player.GetComponent<CharacterMotor>();
		Boss1Behaviour boss = GameObject.Find("Boss").GetComponent<Boss1Behaviour>();
		Vector3 cameraStart = Camera.main.transform.position;
		Assert.True(Until(boss.isVulnerable, 1000));
		Punch(player, boss);
		Assert.Equal(2, boss.getLives());
		Assert.True(Until(() => cm.enabled && cm.IsGrounded() && player.transform.position.y > 0.9f, 150));
		// Off the rock, where the throws land.
		for(int i = 0; i < 20; i++){ Steer(new Vector3(-6, 0, -4)); Engine.Frame(); }
		Steer(player.transform.position);
		// A projectile must kill the player within 600 frames; one frame later the boss plays its
		// jump animation.
		Assert.True(Until(cm.isPlayerDead, 600));
		Assert.Equal("ProjectileBoss(Clone)", cm.getLastHit().name);
		Engine.Frame();
		Assert.True(boss.animation.IsPlaying("jump"));
		// After the respawn and one more frame the fight is reset: 3 lives, no projectiles or
		// zombies, the camera at its start, and throws resume within 90 frames.
		Assert.True(Until(() => !cm.isPlayerDead(), 120));
		Engine.Frame();
		Assert.Equal(3, boss.getLives());
		Assert.Equal(0, Count<ProjectileBossBehaviour>());
		Assert.Equal(0, Count<ZombieBehaviour>());
		Assert.Equal(cameraStart, Camera.main.transform.position);
		Assert.True(Until(() => Count<ProjectileBossBehaviour>() > 0, 90));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Boss1_zombies_wait_right_of_x_minus_9_8_chase_left_of_it_die_from_a_punch_and_kill_on_touch(){
		Host.Start("Boss1Android");
		GameObject player = OnRock(1);
		CharacterMotor cm = player.GetComponent<CharacterMotor>();
		Boss1Behaviour boss = GameObject.Find("Boss").GetComponent<Boss1Behaviour>();
		Assert.True(Until(boss.isVulnerable, 1000));
		// The zombie with the largest x.
		ZombieBehaviour near = ((ZombieBehaviour[])Object.FindObjectsOfType(typeof(ZombieBehaviour))).OrderBy(z => z.transform.position.x).Last();
		Vector3 start = near.transform.position;
		// Steering to x -9.5 for 60 frames leaves the zombie where it stood, while the player gets
		// below x -9.2, still right of -9.8.
		Assert.False(Until(() => { Steer(new Vector3(-9.5f, 0, 3)); return near.transform.position != start; }, 60));
		Assert.True(player.transform.position.x < -9.2f);
		// Ten frames towards x -11 take the player past -9.8. In the next frame the zombie moves
		// 0.7/30, about 0.0233, which is 0.7 units a second at 30 frames a second.
		for(int i = 0; i < 10; i++){ Steer(new Vector3(-11, 0, 3)); Engine.Frame(); }
		Vector3 before = near.transform.position;
		Engine.Frame();
		Assert.Equal(0.7f / 30, Vector3.Distance(before, near.transform.position), 3);
		// The same pressing pattern as Punch, within 0.9 of the zombie and for at most 120 frames.
		for(int i = 0; i < 120 && !near.getDead(); i++){
			bool close = Vector3.Distance(player.transform.position, near.transform.position) < 0.9f;
			Steer(close ? player.transform.position : near.transform.position);
			Input.SetKey(KeyCode.LeftControl, close && i % 4 < 2);
			Engine.Frame();
		}
		Input.SetKey(KeyCode.LeftControl, false);
		Steer(player.transform.position);
		// A dead zombie loses its collider, shrinks from the next frame and is gone within 76
		// frames; a zombie's touch then kills the player within 300.
		Assert.True(near.getDead());
		Assert.False(near.collider.enabled);
		float scale = near.transform.localScale.x;
		Engine.Frame();
		Assert.True(near.transform.localScale.x < scale);
		Assert.True(Until(() => near == null, 76));
		Assert.True(Until(cm.isPlayerDead, 300));
		Assert.Equal("Zombie(Clone)", cm.getLastHit().name);
	}

	[Fact]
	public void Boss2_on_easy_raises_only_the_first_crates_and_runs_for_7_5_s(){
		Host.Start("Boss2Android");
		// Play mode 2 is set before any frame of the level runs.
		PlayerPrefs.SetInt("playMode", 2);
		OnRock(4);
		Transform boss = GameObject.Find("Boss").transform;
		Transform[] crates = Enumerable.Range(0, 6).Select(i => GameObject.Find("DeadCrateBoss" + i).transform).ToArray();
		Vector3[] start = crates.Select(c => c.position).ToArray();
		// Crates 0 and 1 rise above 2, while crates 2 to 5 stay where they started.
		Assert.True(Until(() => crates[1].position.y > 2, 1000));
		Assert.True(crates[0].position.y > 2);
		for(int i = 2; i < 6; i++) Assert.Equal(start[i], crates[i].position);
		// Frames in which the boss runs away from its base (towards the player).
		int running = 0;
		float distance = 0;
		// Counts the frames in which the boss's ground distance from its base grows by more than
		// 0.001, and stops once it has run and is back on its base. At 30 frames a second, 7.5 s
		// is 225 frames, allowed one frame either way.
		Assert.True(Until(() => {
			float d = Flat(boss.position - Scenes.boss2Base).magnitude;
			if(d > distance + 0.001f) running++;
			distance = d;
			return running > 0 && boss.position == Scenes.boss2Base;
		}, 1200));
		Assert.InRange(running, 224, 226);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Boss3_HUD_shows_the_lives_Gorouch_reports(){
		Host.Start("Boss3Android");
		Host.Frames(2);
		// Two frames in, the BossLives text reads Gorouch and all three life icons are shown.
		Assert.Equal("Gorouch", GameObject.Find("GUICamera/BossLives").guiText.text);
		Assert.Equal(3, HudBossLives());
		Assert.Empty(Engine.errors);
	}
}
