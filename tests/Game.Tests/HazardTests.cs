/*
 * Drives the player through the scene hazards and timed boxes of several levels and checks their
 * cycles, kills and resets. The hazards are lava platforms, a moving bridge, a fountain, poison, a
 * swinging log and water; the timed boxes are slow motion, a countdown and an explosion. The last
 * two tests sweep many smaller scene and standalone scripts in one pass each, reading private
 * fields by reflection where a script exposes nothing. Each test starts a scene, advances frames
 * with the Play helpers, asserts on transforms, particle systems, audio and Time settings, and
 * ends by checking that the engine logged no errors.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class HazardTests : FreshPrefs {
	// ---- Hazards (Level9Android) ----

	[Fact]
	public void Lava_platforms_rise_one_after_another_as_the_one_before_sinks_and_start_over_on_respawn(){
		Host.Start("Level9Android");
		Transform p13 = GameObject.Find("LavaPlatforms/Platform13").transform;
		Transform p2 = GameObject.Find("LavaPlatforms/Platform2").transform;
		Engine.Frame();
		// On the first frame the first platform is fully down.
		Assert.Equal(Scenes.level9LavaDown, GameObject.Find("LavaPlatforms/Platform1").transform.localPosition.y);
		// The sequence begins with Platform13 rising fully within 40 frames while Platform2 stays
		// down.
		Assert.True(Until(() => p13.localPosition.y == Scenes.level9LavaUp, 40));
		Assert.Equal(Scenes.level9LavaDown, p2.localPosition.y);
		// Platform2 starts rising only once Platform13 has begun to sink, within 10 frames.
		Assert.True(Until(() => p2.localPosition.y > Scenes.level9LavaDown, 10));
		Assert.True(p13.localPosition.y < Scenes.level9LavaUp);
		Assert.True(Until(() => p2.localPosition.y == Scenes.level9LavaUp, 40));
		// When Platform2 is fully up, Platform13 has not yet reached the bottom.
		Assert.True(p13.localPosition.y > Scenes.level9LavaDown);
		Assert.True(Until(() => p13.localPosition.y == Scenes.level9LavaDown, 60));

		// Killing the player restarts the sequence from the beginning.
		Motor().killPlayer();
		// After the respawn Platform2 is down again and Platform13 is the first to rise.
		Assert.True(Until(() => p2.localPosition.y == Scenes.level9LavaDown, 100));
		Assert.True(Until(() => p13.localPosition.y == Scenes.level9LavaUp, 40));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Moving_bridge_waits_for_the_player_then_carries_it_to_its_last_point_and_gives_control_back(){
		Host.Start("Level9Android");
		Transform bridge = GameObject.Find("MovingPlatform").transform;
		CharacterController cc = Player().GetComponent<CharacterController>();
		Host.Frames(30);
		// After 30 frames the bridge is still at its start, waiting for the player.
		Assert.Equal(Scenes.level9Bridge, bridge.position);
		Input.SetKey(KeyCode.RightArrow, true);
		// Walking right onto it switches off the player's CharacterController, which is how
		// boarding is detected.
		Assert.True(Until(() => !cc.enabled, 60));
		Input.SetKey(KeyCode.RightArrow, false);
		Assert.False(Motor().canControl);
		// The player's offset from the bridge is recorded so the ride can be checked to keep it.
		Vector3 offset = Player().position - bridge.position;
		Host.Frames(30);
		Assert.True(bridge.position.z > 1.5f);
		// Over 30 frames the bridge moves past z 1.5, carrying the player at the same offset
		// within 0.01.
		Assert.True((Player().position - bridge.position - offset).magnitude < 0.01f);
		// At the end of the ride the controller comes back on within 150 frames and control is
		// returned.
		Assert.True(Until(() => cc.enabled, 150));
		Assert.True(Motor().canControl);
		Assert.True((bridge.position - Scenes.level9BridgeEnd).magnitude < 0.2f);
		// The player is left where the ride put it, within 0.15 on z.
		Assert.True(Mathf.Abs(bridge.position.z + offset.z - Player().position.z) < 0.15f);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Fountain_sprays_on_its_cycle_kills_in_the_spray_and_stays_off_once_its_switch_is_hit(){
		Host.Start("Level9Android");
		GameObject fountain = GameObject.Find("DeadlyFountain");
		ParticleSystem jet = fountain.transform.GetChild(0).particleSystem;
		Engine.Frame();
		// One cycle: the jet plays, its collider turns on within 20 frames, the jet stops within
		// 60, the collider goes off within 10, and the jet comes back within 100.
		Assert.True(jet.isPlaying);
		Assert.True(Until(() => fountain.collider.enabled, 20));
		Assert.True(Until(() => !jet.isPlaying, 60));
		Assert.True(Until(() => !fountain.collider.enabled, 10));
		Assert.True(Until(() => jet.isPlaying, 100));
		Assert.True(Until(() => fountain.collider.enabled, 10));
		CharacterMotor cm = Motor();
		// Walking into the spray does not reach the spot, and the fountain is recorded as the last
		// hit.
		Assert.False(WalkTo(Scenes.level9Fountain, 0.1f));
		Assert.Equal(fountain, cm.getLastHit());

		Assert.True(Until(() => !cm.isPlayerDead(), 200));
		Assert.True(WalkTo(Scenes.level9FountainSwitch, 0.2f));
		// 200 frames is longer than a full cycle, so a fountain still off afterwards has stopped
		// for good.
		Host.Frames(200);
		Assert.False(fountain.collider.enabled);
		Assert.False(jet.isPlaying);
		// A respawn sets it spraying again.
		cm.killPlayer();
		Assert.True(Until(() => !cm.isPlayerDead(), 200));
		Assert.True(jet.isPlaying);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Poison_swings_over_from_one_mushroom_to_the_other_and_kills_the_player_standing_there(){
		Host.Start("Level9Android");
		Transform poison = GameObject.Find("DeadlyMushrooms/Poison").transform;
		ParticleSystem skull = GameObject.Find("DeadlyMushrooms/Skull").particleSystem;
		CharacterMotor cm = Motor();
		Engine.Frame();
		// On the first frame the poison sits on the first mushroom.
		Assert.Equal(Scenes.level9Mushroom1, poison.position);
		Assert.True(WalkTo(Scenes.level9Mushroom2, 0.1f));
		float top = 0;
		// The closure keeps the highest point seen while waiting for the poison to land on the
		// second mushroom.
		Assert.True(Until(() => {
			top = Mathf.Max(top, poison.position.y);
			return poison.position == Scenes.level9Mushroom2;
		}, 150));
		// It travels in an arc more than half a unit above the start, not in a straight line.
		Assert.True(top > Scenes.level9Mushroom1.y + 0.5f);
		Assert.True(skull.isPlaying);
		// Landing on the player kills it within 5 frames, and the poison is the last hit.
		Assert.True(Until(cm.isPlayerDead, 5));
		Assert.Equal(poison.gameObject, cm.getLastHit());
		// It then swings back to the first mushroom within 150 frames.
		Assert.True(Until(() => poison.position == Scenes.level9Mushroom1, 150));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Swinging_log_swings_to_its_angle_both_ways_round_its_top_with_its_shadow_on_the_ground(){
		Host.Start("Level9Android");
		Transform log = GameObject.Find("SwingLog").transform;
		Transform shadow = GameObject.Find("FakeShadow").transform;
		// The log turns about a point 0.4 above the swing's position.
		Vector3 top = Scenes.level9Swing + new Vector3(0, 0.4f, 0);
		float min = 0, max = 0;
		for(int i = 0; i < 140; i++){
			Engine.Frame();
			// eulerAngles.z runs from 0 to 360, so values above 180 are shifted to negatives; for
			// example, 290 becomes -70.
			float a = log.eulerAngles.z > 180 ? log.eulerAngles.z - 360 : log.eulerAngles.z;
			min = Mathf.Min(min, a);
			max = Mathf.Max(max, a);
			// On every frame the log stays 0.4 from the pivot, so it turns round the pivot and
			// does not slide.
			Assert.Equal(0.4f, (log.position - top).magnitude, 3);
		}
		// Over 140 frames it reaches both extremes, +70 and -70 degrees, each to the nearest
		// degree.
		Assert.Equal(70f, max, 0);
		Assert.Equal(-70f, min, 0);
		// The fake shadow stays at ground height 0.1 and follows the x of the log's ShadowPos1
		// marker.
		Assert.Equal(0.1f, shadow.position.y, 3);
		Assert.Equal(log.Find("ShadowPos1").position.x, shadow.position.x, 3);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Water_splashes_where_the_player_falls_in_and_drowns_it(){
		Host.Start("Level9Android");
		Transform splash = GameObject.Find("Splash").transform;
		CharacterMotor cm = Motor();
		Engine.Frame();
		// The walk ends early because the player falls into the water.
		Assert.False(WalkTo(Scenes.level9Water, 0.1f));
		Assert.True(splash.particleSystem.isPlaying);
		Assert.True(GameObject.Find("SplashSound").audio.isPlaying);
		// The splash is placed at height 0.65 and within 0.2 of the player's x.
		Assert.Equal(0.65f, splash.position.y, 3);
		Assert.True(Mathf.Abs(Player().position.x - splash.position.x) < 0.2f);
		Assert.Equal("Water", cm.getLastHit().tag);
		Engine.Frame();
		// One frame later the death skull is set at the water point's height.
		Assert.Equal(Scenes.level9Water.y, GameObject.Find("DeathSkull").transform.position.y);
		Assert.Empty(Engine.errors);
	}

	// ---- Slow motion and countdowns (Level11Android) ----

	[Fact]
	public void Slow_motion_box_eases_time_down_blows_its_crate_and_eases_time_back_once_left(){
		Host.Start("Level11Android");
		AudioSource theme = GameObject.Find("AudioTheme").audio;
		GameObject crate = GameObject.Find("DeadCrate");
		Engine.Frame();
		Assert.True(WalkTo(Scenes.level11Slow, 0.3f));
		// Entering the box starts easing time down within 3 frames, blows the crate and starts the
		// heartbeat.
		Assert.True(Until(() => Time.timeScale < 1, 3));
		Assert.False(crate.activeSelf);
		Assert.True(GameObject.Find("AudioHeartbeat").audio.isPlaying);
		// The theme's volume drops to 1/1.5, about 0.667.
		Assert.Equal(1 / 1.5f, theme.volume, 3);
		Assert.True(Until(() => Time.timeScale < 0.081f, 60));
		// The physics step is scaled with time; for example, at a timeScale of 0.08 it becomes
		// 0.0016.
		Assert.Equal(0.02f * Time.timeScale, Time.fixedDeltaTime, 5);
		Assert.False(Motor().isPlayerDead());

		// On into the second box while time is slowed, then back out of both.
		Assert.True(WalkTo(Scenes.level11Slow + Vector3.right, 0.3f, 1000));
		Assert.True(WalkTo(Vector3.zero, 0.3f, 1000));
		// Once both boxes are left, time eases back to 1 within 60 frames, and the theme's pitch
		// and volume return to 1 with the heartbeat stopped.
		Assert.True(Until(() => Time.timeScale == 1, 60));
		Assert.Equal(1, theme.pitch);
		Assert.Equal(1, theme.volume);
		Assert.False(GameObject.Find("AudioHeartbeat").audio.isPlaying);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Slow_motion_box_with_its_own_value_slows_time_to_that_and_the_theme_pitch_by_the_ratio(){
		Host.Start("Level11Android");
		// The box's optionalValue sets the time scale it slows to, in place of its default.
		GameObject.Find("SlowMotionBox").GetComponent<TriggerBoxController>().optionalValue = 0.5f;
		Engine.Frame();
		Assert.True(WalkTo(Scenes.level11Slow, 0.3f));
		// Time reaches exactly 0.5 and stays there.
		Assert.True(Until(() => Time.timeScale == 0.5f, 30));
		Host.Frames(10);
		Assert.Equal(0.5f, Time.timeScale);
		// At a time scale of 0.5 the theme's pitch becomes 0.85.
		Assert.Equal(0.85f, GameObject.Find("AudioTheme").audio.pitch, 3);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Countdown_box_starts_the_timer_and_shakes_the_camera_till_it_blows_up_and_kills_at_zero(){
		Host.Start("Level11Android");
		TimerKill timer = Player().GetComponent<TimerKill>();
		RailCamera rc = Camera.main.GetComponent<RailCamera>();
		GameObject boom = GameObject.Find("CountdownBoom");
		CharacterMotor cm = Motor();
		Engine.Frame();
		Assert.False(boom.activeSelf);
		Assert.True(WalkTo(Scenes.level11Countdown, 0.3f));
		// Entering the countdown box starts the player's timer and sets the camera shaking.
		Assert.True(timer.running());
		Assert.True(rc.shake);
		Vector3 before = rc.transform.position;
		Engine.Frame();
		// A shaking camera moves within a single frame.
		Assert.NotEqual(before, rc.transform.position);
		Assert.True(GameObject.Find("LavaSound").audio.isPlaying);
		// The timer's limit is the level's configured number of seconds.
		Assert.Equal(Scenes.level11Seconds, timer.getMaxElapsed());
		Assert.True(WalkTo(Vector3.zero, 0.3f));
		// Walking back does not stop the countdown: it kills the player within 60 frames.
		Assert.True(Until(cm.isPlayerDead, 60));
		// At the kill the elapsed time is past the limit, the timer and the shake are off, and the
		// boom appears within 0.2 of the player.
		Assert.True(timer.getCurrentElapsed() > Scenes.level11Seconds);
		Assert.False(timer.running());
		Assert.False(rc.shake);
		Assert.True(boom.activeSelf);
		Assert.True((boom.transform.position - Player().position).magnitude < 0.2f);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Explosion_box_stops_a_running_countdown_so_it_never_kills(){
		Host.Start("Level11Android");
		TimerKill timer = Player().GetComponent<TimerKill>();
		GameObject boom = GameObject.Find("ExplosionBoom");
		Engine.Frame();
		Assert.False(boom.activeSelf);
		Assert.True(WalkTo(Scenes.level11Countdown, 0.3f));
		Assert.True(timer.running());
		// Reaching the stop box ends the countdown and the camera shake and sets off the explosion
		// at its own fixed spot.
		Assert.True(WalkTo(Scenes.level11Stop, 0.3f));
		Assert.False(timer.running());
		Assert.False(Camera.main.GetComponent<RailCamera>().shake);
		Assert.True(boom.activeSelf);
		Assert.Equal(new Vector3(48.66f, 1.77f, -68.75f), boom.transform.position);
		Host.Frames(90);
		// Ninety frames later the player is still alive.
		Assert.False(Motor().isPlayerDead());
		// GameObject.Find only finds active objects, so a null here means the countdown's boom
		// never went off.
		Assert.False(GameObject.Find("CountdownBoom") != null);
		Assert.Empty(Engine.errors);
	}

	// ---- The remaining scene scripts (Level4Android) ----

	[Fact]
	public void Level_scene_scripts_agent_waves_effect_timeout_visibility_recording_and_the_old_pool_do_their_part(){
		// The callback sets playMode to 1 before the scene starts.
		Start("Level4Android", () => PlayerPrefs.SetInt("playMode", 1));
		GameObject agent = GameObject.Find("Agent");
		AgentBehaviour ab = agent.GetComponent<AgentBehaviour>();
		Transform katana = agent.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Katana");
		WaveSwitcher switcher = GameObject.Find("Waves").GetComponent<WaveSwitcher>();
		GameObject[] waves = switcher.waves;
		Transform holder = GameObject.Find("Cannon").transform;
		GameObject fx = GameObject.Find("CannonSmoke");
		GameObject junk = GameObject.Find("LoosePlank"), parked = GameObject.Find("NailedPlank");
		GameObject seen = GameObject.Find("Barrel");
		AdjustDynamicLayer adl = seen.GetComponent<AdjustDynamicLayer>();
		AssemblingInfo rec = seen.GetComponent<AssemblingInfo>();
		ControllingStuffOLD old = GameObject.Find("ControllerOLD").GetComponent<ControllingStuffOLD>();

		// DestroyTime: the moving one goes at its time, the kinematic one waits.
		Assert.True(Until(() => junk == null, 40));
		Assert.NotNull(parked);

		// WaveSwitcher: the first wave only, without the HARD-only enemies of waves 0-2; next and back.
		Assert.True(waves[0].activeSelf);
		Assert.False(waves[1].activeSelf);
		// The HARD-only enemy has been removed from wave 0 but is still in wave 3.
		Assert.Null(waves[0].transform.Find("HARDDIFFEnemy"));
		Assert.NotNull(waves[3].transform.Find("HARDDIFFEnemy"));
		// Moving to the next wave switches the current one off and the next one on.
		switcher.activateNextWave();
		Assert.False(waves[0].activeSelf);
		Assert.True(waves[1].activeSelf);

		// CFX_AutoDestructShuriken: let go, it follows its parent; once spent it is handed to the checkpoints.
		fx.particleSystem.Play();
		fx.transform.parent = null;
		holder.position += new Vector3(-1, 1, 0);
		Engine.Frame();
		// Even unparented, the effect stays half a unit above the cannon after it moves.
		Assert.Equal(holder.position + new Vector3(0, 0.5f, 0), fx.transform.position);

		// AdjustDynamicLayer: in view, then behind the camera.
		Assert.True(adl.isObjectVisible());
		// Moving the barrel to z -30 puts it behind the camera.
		seen.transform.position = new Vector3(0, 0.5f, -30);
		Engine.Frame();
		Assert.False(adl.isObjectVisible());

		// AssemblingInfo: records a pose a frame, then plays them back to the first.
		rec.DoAssembleRecording();
		for(int i = 0; i < 5; i++){
			seen.transform.position = new Vector3(i, 0, 0);
			Engine.Frame();
		}
		rec.stopRecording();
		// Stepping back starts at the last recorded pose, (4, 0, 0).
		Assert.True(rec.goToPreviousData());
		Engine.Frame();
		Assert.Equal(new Vector3(4, 0, 0), seen.transform.position);
		int steps = 1;
		while(rec.goToPreviousData()) steps++;
		Assert.Equal(5, steps);
		Assert.Equal(Vector3.zero, seen.transform.position);

		// ControllingStuffOLD: a queued broken crate comes out of the pool where asked; back in, it rests.
		Vector3 at = new Vector3(-3, 1, 3);
		// The request is queued and served on the next frame at the given spot.
		old.queueNoteCrateFromPool(at, Quaternion.identity, false, at, 20, 100);
		Engine.Frame();
		// Single requires exactly one broken crate at that spot.
		BrokenCrateController crate = Object.FindObjectsOfType(typeof(BrokenCrateController)).Cast<BrokenCrateController>().Single(b => b.transform.position == at);
		// Returning it to the pool switches it off.
		old.addNCBackToPool(crate.gameObject);
		Assert.False(crate.gameObject.activeSelf);

		// AgentBehaviour: faces the player and fights it close by; once dead it loses its colliders and goes.
		Assert.True(WalkTo(new Vector3(Scenes.level4Agent.x, 0, 0), 0.1f));
		// Within 0.1 of the agent's x, it turns to the player and enters combat.
		Engine.Frame();
		Assert.True(agent.animation.IsPlaying("AgentCombat"));
		Vector3 toPlayer = Player().position - agent.transform.position;
		toPlayer.y = 0;
		Assert.True(Vector3.Angle(agent.transform.forward, toPlayer) < 1);
		// justDied removes the body's capsule and the katana's box collider and stops the
		// animation.
		ab.justDied(Vector3.zero);
		Engine.Frame();
		Assert.Null(agent.GetComponent<CapsuleCollider>());
		Assert.Null(katana.GetComponent<BoxCollider>());
		Assert.False(agent.animation.isPlaying);

		// The agent is then destroyed within 100 frames, and the spent smoke effect switches off
		// within 150.
		Assert.True(Until(() => agent == null, 100));
		Assert.True(Until(() => !fx.activeSelf, 150));
		DieAndRespawn();
		// The respawn hands the effect back to the cannon at its original local offset.
		Assert.Equal(holder, fx.transform.parent);
		Assert.Equal(new Vector3(0, 0.5f, 0), fx.transform.localPosition);

		// A recording longer than its 300 slots, and more requests than the old pool's queue holds, keep what fits.
		rec.DoAssembleRecording();
		// 310 frames are more than the recording's slots, and the recording here ends with
		// recordOneNow.
		Host.Frames(310);
		rec.recordOneNow();
		for(int i = 0; i < 201; i++) old.queueNoteCrateFromPool(at, Quaternion.identity, false, at, 20, 100);
		// Overflowing both the recording and the queue must not log any errors.
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Standalone_scripts_fade_walk_swap_materials_log_spin_keep_uvs_and_read_the_device_flag(){
		System.IO.StringWriter log = new System.IO.StringWriter();
		System.IO.TextWriter stdout = System.Console.Out;
		// Console output is captured so the scripts' log lines can be searched; finally restores
		// it even if starting the scene throws.
		System.Console.SetOut(log);
		try {
			// The callback sets the isAdreno pref before the scene starts.
			Start("ScriptsTest", () => PlayerPrefs.SetInt("isAdreno", 1));
			// One touch begins on the first frame and is then cleared.
			Input.SetTouches(new Touch(0, new Vector2(10, 10), TouchPhase.Began));
			Engine.Frame();
			Input.SetTouches();
		} finally {
			System.Console.SetOut(stdout);
		}
		GameObject cube = GameObject.Find("Cube"), walker = GameObject.Find("Walker"), frog = GameObject.Find("Frog");
		// TestCode2 is switched off after one frame because its timing loops are slow.
		cube.GetComponent<TestCode2>().enabled = false;
		// TestCode logs the UVs; TestGyro the touch; TestCode2 times its loops (slow, so stopped now); TestRot turns 6 degrees a frame (one so far).
		Assert.Contains("(1.0, 0.5)", log.ToString());
		Assert.Contains("0. Began.", log.ToString());
		Assert.Contains("Static -> Time elapsed: ", log.ToString());
		// After one frame the cube has turned 6 degrees.
		Assert.Equal(6f, cube.transform.eulerAngles.y, 3);
		// CubeTEST puts its UVs back each frame; CheckAndroidDevice reads the flag.
		cube.GetComponent<MeshFilter>().mesh.uv = new Vector2[0];
		Engine.Frame();
		// One frame after its UVs are emptied, the cube has its two UV entries back.
		Assert.Equal(2, cube.GetComponent<MeshFilter>().mesh.uv.Length);
		// The device flag is private, so it is read by reflection.
		Assert.True((bool)typeof(CheckAndroidDevice).GetField("isAdrenoDevice", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(cube.GetComponent<CheckAndroidDevice>()));
		// DynamicBatchingDetector gives the main camera its replacement shader.
		Assert.Equal("Transparent/DetectDynamicBatchingShader", ((Shader)typeof(Camera).GetField("replacementShaderInternal", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Camera.main)).name);

		// PlayerController walks the stick's way, turned by the camera's yaw, at its speed.
		Input.SetAxis("Horizontal", 1);
		Host.Frames(30);
		Input.SetAxis("Horizontal", float.NaN);
		// 30 frames of 1/30 s make one second, so the walker ends at an x equal to its speed and
		// faces +x.
		Assert.Equal(walker.GetComponent<PlayerController>().speed, walker.transform.position.x, 1);
		Assert.True(Vector3.Angle(walker.transform.forward, Vector3.right) < 1);

		// MaterialChange: >> and << step through the materials, wrapping round.
		MaterialChange mc = frog.GetComponent<MaterialChange>();
		Assert.Same(mc.mats[0], frog.renderer.material);
		Assert.True(Host.Tap("<<"));
		// Stepping back from the first material wraps to index 2, and stepping forward returns to
		// index 0.
		Assert.Same(mc.mats[2], frog.renderer.material);
		Assert.True(Host.Tap(">>"));
		Assert.Same(mc.mats[0], frog.renderer.material);

		// StoryFade: to black in a second, then back to clear in two.
		StoryFade fade = GameObject.Find("Story").GetComponent<StoryFade>();
		Assert.Equal(0, GameObject.Find("FadeTexture").guiTexture.color.a);
		fade.setFading(1, Color.black);
		// A 1-second fade out reaches its halfway point within 32 frames, but not its end.
		Assert.True(Until(fade.getIsAtHalf, 32));
		Assert.False(fade.getIsAtEnd());
		// The 2-second fade back takes up to 62 more frames and leaves the texture clear, with
		// alpha 0.
		Assert.True(Until(fade.getIsAtEnd, 62));
		Assert.Equal(0, GameObject.Find("FadeTexture").guiTexture.color.a);
		Assert.Empty(Engine.errors);
	}
}
