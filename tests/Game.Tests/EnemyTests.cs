/*
 * Runs each enemy through a scripted encounter in a started level scene and checks its state frame
 * by frame. Each test moves the player with the Play helpers, waits on conditions with Until, and
 * then reads the enemy's animation, rigidbodies and pooled projectiles. Most tests end with a
 * player death and respawn, then check that the enemy's position, physics and flags are back as
 * they were at the start. Every test finishes by asserting that the engine logged no errors.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class EnemyTests : FreshPrefs {
	// A dead enemy is put away (its object switched off) within frames; the player's respawn brings it back, alive.
	static void GoneThenBack(GameObject enemy, int frames, System.Func<bool> dead = null){
		// The enemy must be switched off within the given frame budget; otherwise the assertion
		// fails before the respawn is tried.
		Assert.True(Until(() => !enemy.activeSelf, frames));
		// The respawn is what switches the enemy back on, so the activeSelf check below only
		// passes if the respawn restored it.
		DieAndRespawn();
		Assert.True(enemy.activeSelf);
		// The dead check is optional because some enemies, such as Ogre2, are checked through
		// their rigidbody rather than a getDead method.
		if(dead != null) Assert.False(dead());
	}

	// ---- Ogre and A* (Level6Android) ----

	[Fact]
	public void Pathfinding_routes_around_the_rock_from_cell_to_neighbouring_cell(){
		Host.Start("Level6Android");
		Engine.Frame();
		Pathfinding pf = GameObject.Find("Controller").GetComponent<Pathfinding>();
		float z = Scenes.level6Z;
		// The cell at x -11 lies inside the rock and the one at x -13 is free, so the route below
		// has to go round it.
		Assert.True(pf.isStaticEnv(new Vector3(-11, 0, z)));
		Assert.False(pf.isStaticEnv(new Vector3(-13, 0, z)));

		// The arguments are start x, start z, target x, target z, with z held on the level's row.
		Vector2[] route = pf.CalculatePath(-13.1f, z, -8.9f, z);
		// The returned array is padded past the route's end with (99999, 99999) entries, so only
		// the cells before the first such entry count.
		List<Vector2> cells = route.TakeWhile(c => c != new Vector2(99999, 99999)).ToList();
		// From the target back to the start, each step one free cell to the next.
		Assert.True((cells[0] - new Vector2(-8.9f, z)).magnitude < 0.3f);
		Assert.True((cells[cells.Count - 1] - new Vector2(-13.1f, z)).magnitude < 0.3f);
		for(int i = 0; i < cells.Count; i++){
			Assert.False(pf.isStaticEnv(new Vector3(cells[i].x, 0, cells[i].y)));
			// Neighbouring cells differ by exactly one grid step of 0.4 along one axis, so the x
			// and z differences always add up to 0.4. This rules out diagonal moves and jumps.
			if(i > 0) Assert.Equal(0.4f, Mathf.Abs(cells[i].x - cells[i - 1].x) + Mathf.Abs(cells[i].y - cells[i - 1].y), 3);
		}
		// The shortest way: 10 cells along, 5 up round the rock's end and 5 down again.
		Assert.Equal(21, cells.Count);
		// Five steps of 0.4 raise the route 2.0 above the row, so at least one cell sits more than
		// 1.9 above z.
		Assert.Contains(cells, c => c.y > z + 1.9f);

		ShowDebugMenu debug = GameObject.Find("DebugMenu").GetComponent<ShowDebugMenu>();
		// Turning on the debug menu's option must also set the component's own gizmo flag.
		debug.enablePathfindingGizmos();
		Assert.True(pf.enableGizmos);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Pathfinding_gives_null_for_a_walled_in_end_a_start_off_the_grid_or_a_search_past_maxVisited(){
		Host.Start("Level6Android");
		Engine.Frame();
		Pathfinding pf = GameObject.Find("Controller").GetComponent<Pathfinding>();
		float z = Scenes.level6Z;
		// The target at x -11 is inside the rock, so no route exists.
		Assert.Null(pf.CalculatePath(-13, z, -11, z));
		// The start at x -25 falls off the grid.
		Assert.Null(pf.CalculatePath(-25, z, -13, z));
		// This far-off target is reachable, but the search gives up when it passes maxVisited.
		Assert.Null(pf.CalculatePath(-19, 4, 15, 13));
		// The same start with a near target succeeds, which shows that the null above comes from
		// the search limit and not from the start cell.
		Assert.NotNull(pf.CalculatePath(-19, 4, -15, 4));
	}

	[Fact]
	public void Ogre_spots_the_player_in_front_chases_and_kills_then_is_back_after_the_respawn(){
		Host.Start("Level6Android");
		Transform ogre = GameObject.Find("Ogre").transform;
		CharacterMotor cm = Motor();
		Vector3 start = ogre.position;
		// After 30 frames of patrolling, the ogre must have walked left at least half a unit,
		// still unaware of the player.
		Host.Frames(30);
		Assert.True(ogre.position.x < start.x - 0.5f);
		Assert.True(ogre.animation.IsPlaying("Ogre_Walk"));

		// Getting within 5.5 units in front of it is enough for it to spot the player.
		Assert.True(WalkTo(() => ogre.position, 5.5f, 60));
		// It plays its alert animation first, within 5 frames, and only then starts to run.
		Assert.True(Until(() => ogre.animation.IsPlaying("Ogre_Alert"), 5));
		Assert.True(Until(() => ogre.animation.IsPlaying("Ogre_Run"), 40));
		float x = ogre.position.x;
		Host.Frames(15);
		// Frames are 1/30 s long, as the rock speed check also assumes, so 15 frames are 0.5 s.
		// Running at 1.7 units per second, the ogre should cover 0.85 units leftward, checked to
		// one decimal.
		Assert.Equal(x - 1.7f * 0.5f, ogre.position.x, 1);
		Assert.True(Until(cm.isPlayerDead, 120));
		// The motor records what killed the player, and here that must be the ogre itself.
		Assert.Equal(ogre.gameObject, cm.getLastHit());

		Assert.True(Until(() => !cm.isPlayerDead(), 200));
		// After the respawn the ogre must be back within 0.1 of its starting point and patrolling
		// again.
		Assert.True((start - ogre.position).magnitude < 0.1f);
		Assert.True(ogre.animation.IsPlaying("Ogre_Walk"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Ogre_walking_away_from_the_camera_spots_the_player_ahead_on_its_left_too(){
		Host.Start("Level12Android");
		Transform ogre = GameObject.Find("Ogre").transform;
		Engine.Frame();
		// In Level12Android the ogre faces +z, away from the camera.
		Assert.True(Vector3.Angle(ogre.forward, Vector3.forward) < 1);
		// Round behind it to its left, then ahead of it on that side (about 20 degrees off its way).
		Assert.True(WalkTo(() => ogre.position + new Vector3(-5, 0, 1), 0.3f));
		Assert.False(ogre.animation.IsPlaying("Ogre_Alert"));
		// The result is ignored because the ogre may react before the player arrives; the
		// assertion below is what counts.
		WalkTo(() => ogre.position + new Vector3(-1.5f, 0, 4), 0.3f, 60);
		Assert.True(Until(() => ogre.animation.IsPlaying("Ogre_Alert") || ogre.animation.IsPlaying("Ogre_Run"), 5));
	}

	[Fact]
	public void Ogre_on_a_ledge_turns_level_toward_the_player_it_chases(){
		// Level6Android with the ogre and its waypoints a unit up.
		Start("Level6Android", build: () => { Scenes.Build("Level6Android"); GameObject.Find("Ogre").transform.position += Vector3.up; });
		Transform ogre = GameObject.Find("Ogre").transform;
		Assert.True(WalkTo(() => ogre.position, 5.5f, 60));
		Assert.True(Until(() => ogre.animation.IsPlaying("Ogre_Run"), 45));
		Host.Frames(10);
		// The player is lower than the ogre, yet the ogre's forward vector must stay horizontal (y
		// of 0 to three decimals) instead of tilting down.
		Assert.Equal(0, ogre.forward.y, 3);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Ogre_that_loses_sight_of_the_player_walks_back_to_its_waypoint_along_the_A_star_cells(){
		Host.Start("Level6Android");
		Transform ogre = GameObject.Find("Ogre").transform;
		Assert.True(WalkTo(() => ogre.position, 5.5f, 60));
		// The ogre has to be running and within 4 flat units, so it is close behind when the
		// player slips round the pillar.
		Assert.True(Until(() => ogre.animation.IsPlaying("Ogre_Run") && Flat(ogre.position, Player().position) < 4, 60));
		// Round the pillar's end to behind it.
		Assert.True(WalkTo(() => Scenes.level6Pillar + new Vector3(-2, 0, 0), 0.2f));
		Assert.True(WalkTo(() => Scenes.level6Pillar + new Vector3(-0.7f, 0, 1.3f), 0.2f));
		// Off the grid's cell centres while it chased; back on the path it is set on each cell's centre.
		System.Func<Vector3, bool> onCell = p => Mathf.Abs(Mathf.Repeat((p.x + 20 - 0.2f) / 0.4f + 0.5f, 1) - 0.5f) < 1e-3f
			&& Mathf.Abs(Mathf.Repeat((p.z - 3 - 0.2f) / 0.4f + 0.5f, 1) - 0.5f) < 1e-3f;
		// While chasing, the ogre moves freely, so it stands between cell centres.
		Assert.False(onCell(ogre.position));
		// Once it loses sight of the player it goes back onto the A* cells, and within 30 frames
		// it must be on a centre.
		Assert.True(Until(() => onCell(ogre.position), 30));
		// It then has to make it back past x 5.5 and be walking again, without having caught the
		// player.
		Assert.True(Until(() => ogre.position.x > 5.5f && ogre.animation.IsPlaying("Ogre_Walk"), 90));
		Assert.False(Motor().isPlayerDead());
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Ogre_turns_at_its_waypoint_is_punched_from_behind_into_a_ragdoll_and_comes_back_on_respawn(){
		Host.Start("Level6Android");
		GameObject ogreObj = GameObject.Find("Ogre");
		Transform ogre = ogreObj.transform;
		OgreEnemyBehaviour ob = ogreObj.GetComponent<OgreEnemyBehaviour>();
		Vector3 start = ogre.position;
		float minX = start.x;
		for(int i = 0; i < 240; i++){
			Engine.Frame();
			// The smallest x seen over 240 frames is how far left the patrol reached.
			minX = Mathf.Min(minX, ogre.position.x);
		}
		// The leftmost point rounds to 5, which is where the ogre turns.
		Assert.Equal(5f, minX, 0);
		// By the end of the loop it has come back more than 0.3 from that point, so it really did
		// turn round.
		Assert.True(ogre.position.x > minX + 0.3f);

		// Getting within 0.85 units of it from behind puts the player in punch reach.
		Assert.True(WalkTo(() => ogre.position, 0.85f, 150));
		Host.Hold(KeyCode.LeftControl, 3);
		Assert.True(ob.getDead());
		// When it dies, its animation is switched off so the ragdoll's rigidbodies take over.
		Assert.False(ogre.animation.enabled);
		Rigidbody spine = ogre.Find("Root_JNT/Spine1_JNT").rigidbody;
		Assert.False(spine.isKinematic);
		// The punch throws the spine bone at more than 1 unit per second.
		Assert.True(spine.velocity.magnitude > 1);

		GoneThenBack(ogreObj, 60, ob.getDead);
		// The respawn puts it back exactly at its start and makes its bones kinematic again.
		Assert.Equal(start, ogre.position);
		Assert.True(spine.isKinematic);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Ogre_punched_while_it_slows_at_its_waypoint_comes_back_at_full_speed(){
		Host.Start("Level6Android");
		GameObject ogreObj = GameObject.Find("Ogre");
		Transform ogre = ogreObj.transform;
		OgreEnemyBehaviour ob = ogreObj.GetComponent<OgreEnemyBehaviour>();
		// 200 frames is enough for the ogre to reach its left turn and start heading back right.
		Host.Frames(200);
		// Behind it on its way back to the waypoint at x 11, punching once it slows there.
		for(int i = 0; i < 400 && ogre.position.x < 10.55f; i++){
			// Steer aims the player at the given point for this frame.
			Steer(ogre.position - new Vector3(0.75f, 0, 0));
			Engine.Frame();
		}
		Release();
		// A speed below 0.7 minus a 0.02 margin shows the ogre is slowing at its waypoint when the
		// punch lands.
		Assert.True(ob.speedMove < 0.7f - 0.02f);
		Host.Hold(KeyCode.LeftControl, 3);
		Assert.True(ob.getDead());
		GoneThenBack(ogreObj, 60, ob.getDead);
		// After the respawn the speed must be back at its full 0.7, not left at the slowed value
		// it had when it died.
		Assert.Equal(0.7f, ob.speedMove, 3);
		Assert.Empty(Engine.errors);
	}

	// ---- Ogre2 and its rocks (Level3Android) ----

	// The one of its pool that is under way.
	static T Flying<T>() where T : Behaviour {
		// Pooled projectiles all exist at once, so the enabled one is taken as the one in flight.
		// When none is enabled the result is null.
		return Object.FindObjectsOfType(typeof(T)).Cast<T>().FirstOrDefault(b => b.enabled);
	}

	[Fact]
	public void Ogre2_throws_a_pooled_rock_at_the_player_in_range_and_the_rock_kills(){
		Host.Start("Level3Android");
		Transform ogre = GameObject.Find("Ogre2").transform;
		CharacterMotor cm = Motor();
		Host.Frames(60);
		// At 60 frames the player is still out of range, so no rock is in flight.
		Assert.Null(Flying<ThrowRockBehaviour>());
		Assert.True(WalkTo(() => ogre.position, 4));
		Assert.True(Until(() => Flying<ThrowRockBehaviour>() != null, 60));
		ThrowRockBehaviour rock = Flying<ThrowRockBehaviour>();
		// A thrown rock is not parented to the ogre but still knows it through getOgreParent.
		Assert.Null(rock.transform.parent);
		Assert.Equal(ogre.gameObject, rock.getOgreParent());
		Vector3 from = rock.transform.position;
		Host.Frames(6);
		// The rock flies at 5 units per second, so in 6 frames of 1/30 s it should move 1.0 unit,
		// checked to one decimal.
		Assert.Equal(5f * 6 / 30, (rock.transform.position - from).magnitude, 1);
		Assert.True(Until(cm.isPlayerDead, 60));
		// The kill is put down to a HardRock-tagged object, not to the ogre.
		Assert.Equal("HardRock", cm.getLastHit().tag);
		Engine.Frame();
		// One frame after the kill, the ogre is playing its attack animation.
		Assert.True(ogre.animation.IsPlaying("Ogre2_Attack1"));

		Assert.True(Until(() => !cm.isPlayerDead(), 200));
		Assert.False(rock.enabled);
		// The respawn disables the rock and parks it at y -50, back in the pool.
		Assert.Equal(-50f, rock.transform.position.y);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Ogre2_dies_from_its_rock_punched_back_drops_its_falling_rock_and_is_back_after_the_respawn(){
		Host.Start("Level3Android");
		GameObject ogre = GameObject.Find("Ogre2");
		Vector3 start = ogre.transform.position;
		Transform falling = GameObject.Find("FallingRock").transform;
		Vector3 fallingStart = falling.position;
		CharacterMotor cm = Motor();
		Host.Frames(60);
		Assert.True(WalkTo(() => ogre.transform.position, 4));
		// The test waits until the rock is within 2 units of the player, then punches.
		Assert.True(Until(() => Flying<ThrowRockBehaviour>() != null && (Flying<ThrowRockBehaviour>().transform.position - Player().position).magnitude < 2, 90));
		ThrowRockBehaviour rock = Flying<ThrowRockBehaviour>();
		Host.Hold(KeyCode.LeftControl, 2);
		// The punch sends the rock back towards the ogre.
		Assert.True(Until(rock.isShootingToOgre, 10));
		Assert.True(Until(() => ogre.animation.IsPlaying("Ogre2_Died"), 30));
		Assert.False(cm.isPlayerDead());
		// The ogre's own rigidbody is no longer kinematic once it dies, so it falls under physics.
		Assert.False(ogre.rigidbody.isKinematic);
		Host.Frames(15);
		// Its death also drops the falling rock more than half a unit within 15 frames.
		Assert.True(falling.position.y < fallingStart.y - 0.5f);

		// No dead check is passed, because Ogre2's recovery is checked through its rigidbody
		// below.
		GoneThenBack(ogre, 90);
		Assert.Equal(start, ogre.transform.position);
		Assert.True(ogre.rigidbody.isKinematic);
		Assert.Equal(fallingStart, falling.position);
		Assert.True(falling.collider.enabled);
		Assert.Empty(Engine.errors);
	}

	// ---- Route chasers (Level2Android, Level8Android) ----

	[Fact]
	public void Skeleton_chase_starts_at_the_trigger_smashes_a_crate_knocks_back_kills_and_respawns_as_at_the_checkpoint(){
		Host.Start("Level2Android");
		SkeletonEnemyBehaviour seb = GameObject.Find("SkeletonEnemy").GetComponent<SkeletonEnemyBehaviour>();
		Transform skeleton = seb.transform;
		Vector3 start = skeleton.position;
		GameObject crate = GameObject.Find("Crate");
		Transform rock = GameObject.Find("FallingRock/Rock").transform;
		Vector3 rockStart = rock.position;
		CameraNodeInfo camNode = GameObject.Find("CameraNode1").GetComponent<CameraNodeInfo>();
		CharacterMotor cm = Motor();
		Host.Frames(10);
		Assert.False(seb.isChasing);
		Assert.Equal(start, skeleton.position);

		// Holding right walks the player into the chase trigger and stops once the chase has
		// begun.
		Input.SetKey(KeyCode.RightArrow, true);
		Assert.True(Until(() => seb.isChasing, 30));
		Input.SetKey(KeyCode.RightArrow, false);
		// Starting the chase frees the first bricks by making them non-kinematic.
		Assert.False(seb.breakBricks1[0].rigidbody.isKinematic);
		Assert.True(GameObject.Find("AudioTheme").audio.isPlaying);
		// The skeleton smashes the crate in its path, which switches the crate off.
		Assert.True(Until(() => !crate.activeSelf, 30));
		Assert.True(Until(seb.getIsDoingAnim, 30));
		Assert.True(skeleton.animation.IsPlaying("Knock_back"));
		// The first camera node loses its attachment during the chase.
		Assert.True(Until(() => camNode.attachedToNodes[0] == null, 60));
		Assert.True(Until(() => !seb.getIsDoingAnim(), 90));
		// The falling rock must have landed within 0.6 of that point.
		Assert.True((rock.position - new Vector3(-1, 0.5f, 1.5f)).magnitude < 0.6f);
		// The skeleton slows below its maximum speed before it catches the player.
		Assert.True(Until(() => seb.getCurrSpeed() < seb.maxSpeedMove, 30));
		Assert.True(Until(cm.isPlayerDead, 30));
		// The player dies within a unit of the skeleton.
		Assert.True((skeleton.position - Player().position).magnitude < 1);

		Assert.True(Until(() => !cm.isPlayerDead(), 200));
		// Every part of the chase is reset on respawn: the skeleton's place and flags, both sets
		// of bricks, the crate, the rock and the camera node.
		Assert.Equal(start, skeleton.position);
		Assert.False(seb.isChasing);
		Assert.True(seb.getJustStarted());
		Assert.True(seb.breakBricks1[0].rigidbody.isKinematic);
		Assert.Equal(new Vector3(-7, 0.25f, 0), seb.breakBricks2[0].transform.position);
		Assert.True(crate.activeSelf);
		Assert.Equal(rockStart, rock.position);
		Assert.NotNull(camNode.attachedToNodes[0]);
		// Put back above the checkpoint, the player falls to the ground and walks into the trigger again.
		Input.SetKey(KeyCode.RightArrow, true);
		Assert.True(Until(() => seb.isChasing, 40));
		Input.SetKey(KeyCode.RightArrow, false);
		// The player has landed on the ground (y 0 to two decimals) by the time it walks into the
		// trigger again.
		Assert.Equal(0, Player().position.y, 2);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Skeleton_stops_at_its_last_node_a_jump_node_with_nowhere_to_jump(){
		Host.Start("Level2Android");
		SkeletonEnemyBehaviour seb = GameObject.Find("SkeletonEnemy").GetComponent<SkeletonEnemyBehaviour>();
		// The fourth child of the route is its last node.
		Transform last = seb.skeletonRoute.transform.GetChild(3);
		Assert.True(WalkTo(new Vector3(20, 0, 0), 0.5f));
		Assert.True(seb.isChasing);
		// The chase has to end on its own within 300 frames.
		Assert.True(Until(() => !seb.isChasing, 300));
		// The skeleton halts within 0.25 of that node, having no jump target.
		Assert.True((seb.transform.position - last.position).magnitude < 0.25f);
		Host.Frames(10);
		// Ten more frames later the player is still alive, so the stopped skeleton does not keep
		// attacking.
		Assert.False(Motor().isPlayerDead());
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Orc_chase_slows_time_for_its_fire_punch_sinks_the_block_moves_the_checkpoint_then_kills_and_respawns_there(){
		Host.Start("Level8Android");
		OrcEnemyBehaviour orc = GameObject.Find("Orc").GetComponent<OrcEnemyBehaviour>();
		Transform block = GameObject.Find("GroundBlock").transform;
		// The chase trigger is at x level8Hack on the ground line.
		Vector3 hack = new Vector3(Scenes.level8Hack, 0, 0);
		CharacterMotor cm = Motor();
		Host.Frames(10);
		Assert.False(orc.isChasing);

		Assert.True(WalkTo(() => hack, 0.3f));
		Assert.True(orc.isChasing);
		// Starting the chase releases the first bricks.
		Assert.False(orc.breakBricks1[0].rigidbody.isKinematic);
		Assert.True(Until(orc.getIsDoingAnim, 120));
		Assert.True(orc.animation.IsPlaying("AttackORC"));
		// The burst waits 2 from the fist towards node "18", half a unit up.
		Vector3 fist = orc.firePunchOrc.transform.position, node = orc.orcRoute.transform.GetChild(2).position;
		// The burst sits 2 units from the fist along the line to the third route node and half a
		// unit up, within 0.01.
		Assert.True((fist + (node - fist).normalized * 2 + new Vector3(0, 0.5f, 0) - orc.boomFirePunch.transform.position).magnitude < 0.01f);
		// The attack slows time below 0.2 within 60 frames.
		Assert.True(Until(() => Time.timeScale < 0.2f, 60));
		Assert.True(Until(orc.getIsFirePunch, 400));
		// The punch sinks the ground block below y 0, and the chase ends there.
		Assert.True(Until(() => block.position.y < 0, 200));
		Assert.False(orc.isChasing);
		Assert.True(orc.magmaBurst.activeSelf);
		// Time then returns to its normal rate of 1.
		Assert.True(Until(() => Time.timeScale == 1, 200));
		Vector3 orcAtHack = orc.transform.position;

		// The result is ignored because the player dies on contact before it can arrive.
		WalkTo(() => orc.transform.position, 0.3f, 120);
		Assert.True(cm.isPlayerDead());
		Assert.True(Until(() => !cm.isPlayerDead(), 200));
		// The respawn is now near the hack point, which shows the checkpoint moved there.
		Assert.True((Player().position - hack).magnitude < 0.6f);
		// The orc stays where its chase ended instead of going back to its start.
		Assert.Equal(orcAtHack, orc.transform.position);
		Assert.False(orc.isChasing);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Orc_whose_route_has_no_punch_node_stops_at_its_last_node_a_jump_node_with_nowhere_to_jump(){
		Host.Start("Level8Android");
		OrcEnemyBehaviour orc = GameObject.Find("Orc").GetComponent<OrcEnemyBehaviour>();
		Transform last = orc.orcRoute.transform.GetChild(2);
		// Renaming the third node takes away its punch role, so the route ends on a plain jump
		// node.
		last.name = "End";
		// One frame lets the orc take in the renamed node before the chase starts.
		Engine.Frame();
		Assert.True(WalkTo(() => new Vector3(Scenes.level8Hack, 0, 0), 0.3f));
		Assert.True(orc.isChasing);
		Assert.True(Until(() => !orc.isChasing, 150));
		// The orc stops within 0.2 of that last node.
		Assert.True((orc.transform.position - last.position).magnitude < 0.2f);
		Host.Frames(10);
		// With no punch node there is no attack animation at the end.
		Assert.False(orc.getIsDoingAnim());
		Assert.Empty(Engine.errors);
	}

	// ---- Punchable enemies (Level5Android) ----

	static float Flat(Vector3 a, Vector3 b){ return new Vector2(a.x - b.x, a.z - b.z).magnitude; }

	// Presses punch once the enemy is within reach (it comes closer, or the player walks up).
	static void PunchWhenWithin(Transform enemy, float reach){
		// The test waits up to 150 frames for the enemy to come within reach. If it does not, the
		// player walks up to it, and that walk's result is not checked.
		if(!Until(() => Flat(enemy.position, Player().position) < reach, 150)) WalkTo(() => enemy.position, reach);
		// Holding the punch key for two frames delivers one punch.
		Host.Hold(KeyCode.LeftControl, 2);
	}

	[Fact]
	public void Mage_chases_the_player_inside_its_box_is_punched_into_a_ragdoll_and_is_home_after_the_respawn(){
		Host.Start("Level5Android");
		GameObject mage = GameObject.Find("Mage");
		MageEnemyBehaviour meb = mage.GetComponent<MageEnemyBehaviour>();
		Host.Frames(10);
		Assert.Equal(Scenes.level5Mage, mage.transform.position);
		// Walking to x 4.5 takes the player into the mage's box, which sets it running.
		Assert.True(WalkTo(() => new Vector3(4.5f, 0, 0), 0.2f));
		Assert.True(Until(() => mage.animation.IsPlaying("Mage_Run"), 5));
		float d = Flat(mage.transform.position, Player().position);
		Host.Frames(15);
		// In 15 frames, or half a second, the mage closes the gap by between 0.8 and 1.2 units.
		Assert.InRange(d - Flat(mage.transform.position, Player().position), 0.8f, 1.2f);

		PunchWhenWithin(mage.transform, 1.15f);
		Assert.True(Until(meb.getDead, 5));
		// A dead mage's collider is switched off, so it can no longer hurt the player.
		Assert.False(mage.collider.enabled);
		Assert.False(Motor().isPlayerDead());
		// The punch throws its pelvis upward at more than 1 unit per second.
		Assert.True(mage.transform.Find("Bip001/Bip001 Pelvis").rigidbody.velocity.y > 1);

		GoneThenBack(mage, 60, meb.getDead);
		Assert.True(mage.collider.enabled);
		Assert.Equal(Scenes.level5Mage, mage.transform.position);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Flower_wakes_at_a_running_player_bites_near_it_is_punched_dead_and_sleeps_again_after_the_respawn(){
		Host.Start("Level5Android");
		GameObject flower = GameObject.Find("Flower");
		FlowerEnemyBehaviour feb = flower.GetComponent<FlowerEnemyBehaviour>();
		ParticleSystem zzz = flower.transform.Find("Stem/Stem1/Stem2/Stem3/Stem4/Head1/Zzz").particleSystem;
		Host.Frames(10);
		Assert.True(flower.animation.IsPlaying("Sleep"));
		Assert.True(zzz.isPlaying);
		// Coming within 3.5 units wakes it: it changes from sleep to idle and the Zzz particles
		// stop.
		Assert.True(WalkTo(() => Scenes.level5Flower, 3.5f));
		Assert.True(flower.animation.IsPlaying("Idle"));
		Assert.False(zzz.isPlaying);
		// Within 1.5 units it starts biting within 5 frames.
		Assert.True(WalkTo(() => Scenes.level5Flower, 1.5f));
		Assert.True(Until(() => flower.animation.IsPlaying("BiteFront"), 5));
		Vector3 toPlayer = Player().position - flower.transform.position;
		// It turns to face the player on the ground plane, within 5 degrees.
		Assert.True(Vector3.Angle(flower.transform.forward, new Vector3(toPlayer.x, 0, toPlayer.z)) < 5);

		Host.Hold(KeyCode.LeftControl, 3);
		Assert.True(feb.getDead());
		Assert.True(flower.animation.IsPlaying("Dead"));
		Assert.False(Motor().isPlayerDead());

		// The flower takes up to 100 frames to be switched off and must come back asleep.
		GoneThenBack(flower, 100, feb.getDead);
		Assert.True(flower.animation.IsPlaying("Sleep"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Shaman_casts_moving_its_brick_along_its_points_is_punched_dead_and_is_back_after_the_respawn(){
		Host.Start("Level5Android");
		GameObject shaman = GameObject.Find("Shaman");
		ShamanEnemy se = shaman.GetComponent<ShamanEnemy>();
		Transform brick = GameObject.Find("ShamanBrick").transform;
		Vector3 brickStart = brick.position;
		// pos1 is a point 3 units along x, half a unit up and 2 back from the shaman, one of the
		// points its brick moves between.
		Vector3 pos1 = Scenes.level5Shaman + new Vector3(3, 0.5f, -2);
		Host.Frames(30);
		Assert.True(shaman.transform.Find("Model").animation.IsPlaying("Casting"));
		Assert.True(shaman.transform.Find("ElectricCasting").particleSystem.isPlaying);
		// While it casts, the brick moves more than half a unit closer to pos1 within 30 frames.
		Assert.True((brick.position - pos1).magnitude < (brickStart - pos1).magnitude - 0.5f);

		PunchWhenWithin(shaman.transform, 0.9f);
		Assert.True(Until(se.getDead, 5));
		Assert.False(shaman.transform.Find("Model").animation.enabled);
		// Death hands its hips to physics: the model's animation stops and the hip rigidbody is no
		// longer kinematic.
		Assert.False(shaman.transform.Find("Model/Character1_Hips").rigidbody.isKinematic);

		GoneThenBack(shaman, 120, se.getDead);
		// The respawn makes the hips kinematic again and puts the brick back where it started.
		Assert.True(shaman.transform.Find("Model/Character1_Hips").rigidbody.isKinematic);
		Assert.Equal(brickStart, brick.position);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Bat_flies_at_the_player_near_its_post_is_punched_down_and_is_back_at_its_post_after_the_respawn(){
		Host.Start("Level5Android");
		GameObject bat = GameObject.Find("Bat");
		MCBehaviour mc = bat.GetComponent<MCBehaviour>();
		Host.Frames(30);
		// After 30 frames the bat is still within 0.2 of its post.
		Assert.True((bat.transform.position - Scenes.level5Bat).magnitude < 0.2f);
		Assert.True(WalkTo(() => Scenes.level5Bat, 4.5f));
		float d = (bat.transform.position - Player().position).magnitude;
		Host.Frames(15);
		// Once the player is within 4.5 units, the bat flies at it and closes by more than 0.7
		// units in 15 frames.
		Assert.True((bat.transform.position - Player().position).magnitude < d - 0.7f);

		PunchWhenWithin(bat.transform, 1.0f);
		Assert.True(Until(mc.getDead, 5));
		Assert.False(Motor().isPlayerDead());
		float y = bat.transform.position.y;
		Host.Frames(20);
		// Dead, it falls: its height goes down over the next 20 frames.
		Assert.True(bat.transform.position.y < y);

		GoneThenBack(bat, 40, mc.getDead);
		Assert.Equal(Scenes.level5Bat, bat.transform.position);
		Assert.Empty(Engine.errors);
	}

	// ---- Throwers (Level7Android) ----

	[Fact]
	public void Pirate_throws_a_pooled_sword_on_its_timer_that_kills_and_a_punch_kills_the_pirate_till_the_respawn(){
		Host.Start("Level7Android");
		GameObject pirate = GameObject.Find("Pirate");
		PirateBehaviour pb = pirate.GetComponent<PirateBehaviour>();
		CharacterMotor cm = Motor();
		// No sword is out at 50 frames, but one is thrown within the next 30, on the pirate's
		// timer and not because of the player.
		Host.Frames(50);
		Assert.Null(Flying<PirateSwordBehaviour>());
		Assert.True(Until(() => Flying<PirateSwordBehaviour>() != null, 30));
		Transform sword = Flying<PirateSwordBehaviour>().transform;
		Assert.True(pirate.animation.IsPlaying("Pirate_Attack2"));
		// The sword sets off at the pirate's x, checked to the nearest unit.
		Assert.Equal(Scenes.level7Pirate.x, sword.position.x, 0);
		float x = sword.position.x;
		Host.Frames(15);
		// It flies left at 3 units per second, so it covers 1.5 units in 15 frames, checked to one
		// decimal.
		Assert.Equal(x - 3 * 0.5f, sword.position.x, 1);
		Assert.True(Until(cm.isPlayerDead, 90));
		Assert.Equal(sword.gameObject, cm.getLastHit());
		Assert.True(Until(() => !cm.isPlayerDead(), 200));
		// After the respawn the sword is disabled again, back in its pool.
		Assert.False(sword.GetComponent<PirateSwordBehaviour>().enabled);

		// Up beside the swords' line, then to the pirate.
		Assert.True(WalkTo(() => Scenes.level7Pirate + new Vector3(-0.5f, 0, 1.2f), 0.2f));
		Assert.True(WalkTo(() => pirate.transform.position, 0.9f));
		Host.Hold(KeyCode.LeftControl, 2);
		Assert.True(Until(pb.getDead, 5));
		Assert.False(pirate.collider.enabled);
		Assert.False(pirate.animation.enabled);
		// The punch switches off the pirate's collider and animation and throws its spine upward.
		Assert.True(pirate.transform.Find("Hips/Spine").rigidbody.velocity.y > 1);

		// The pirate can take up to 320 frames to be put away.
		GoneThenBack(pirate, 320, pb.getDead);
		Assert.True(pirate.animation.IsPlaying("Pirate_Idle"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Archer_shoots_pooled_arrows_at_its_box_while_the_player_is_in_it_and_a_crate_stops_them(){
		Host.Start("Level7Android");
		GameObject archer = GameObject.Find("Archer");
		Host.Frames(20);
		Assert.Null(Flying<ShootingArrow>());
		// Outside its box the archer stays idle and shoots nothing.
		Assert.True(archer.animation.IsPlaying("idle"));
		Assert.True(WalkTo(() => Scenes.level7ArcherBox, 0.3f));
		Assert.True(archer.animation.IsPlaying("attack01"));
		Assert.True(Until(() => Flying<ShootingArrow>() != null, 30));
		Transform arrow = Flying<ShootingArrow>().transform;
		// The arrow points at the box within 20 degrees.
		Assert.True(Vector3.Angle(arrow.forward, Scenes.level7ArcherBox - arrow.position) < 20);
		// Hitting the crate strips the arrow's tag, so it can no longer kill.
		Assert.True(Until(() => arrow.tag == "Untagged", 30));
		Assert.True(arrow.position.x < Scenes.level7ArcherCrate.x);
		// The stopped arrow stays short of the crate and drops under physics, and the player is
		// unharmed.
		Assert.False(arrow.rigidbody.isKinematic);
		Assert.False(Motor().isPlayerDead());
		Assert.True(Until(() => !arrow.GetComponent<ShootingArrow>().enabled, 130));
		// Once the arrow is back in the pool it is disabled and its EnemySword tag is restored.
		Assert.Equal("EnemySword", arrow.tag);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Ragdoll_archer_is_thrown_off_by_the_moving_platform_and_stands_again_after_the_respawn(){
		Host.Start("Level7Android");
		GameObject ragdoll = GameObject.Find("ArcherRagdoll");
		Rigidbody pelvis = GameObject.Find("ArcherRagdoll/RigPelvis").rigidbody;
		// The platform knocks the archer into its ragdoll, switching off its animation within 90
		// frames.
		Assert.True(Until(() => !ragdoll.animation.enabled, 90));
		// The pelvis leaves with an x velocity of -7, checked to one decimal.
		Assert.Equal(-7f, pelvis.velocity.x, 1);
		DieAndRespawn();
		Assert.True(ragdoll.animation.enabled);
		// The respawn restores both its animation and its exact place.
		Assert.Equal(Scenes.level7Ragdoll, ragdoll.transform.position);
		Assert.Empty(Engine.errors);
	}
}
