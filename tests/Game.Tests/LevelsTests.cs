/*
 * Drives whole levels frame by frame through Host, Engine and the statically imported Play
 * helpers: a walk to each level's crystal, a bomb falling on a crate, a bobbing note group and a
 * help area. Tests move the player with WalkTo or wait with Until and Host.Frames, and end by
 * requiring Engine.errors to be empty; progress lives in the shared static SavedGameData.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

// The levels of example/Scenes.Levels.cs, as the example builds them.
public class LevelsTests : FreshPrefs, IDisposable {
	// The save file and the analytics queue are left to no other test.
	public void Dispose(){
		// xUnit makes a new instance for each test and calls Dispose after it, so this runs once
		// per test in the class.
		SavedGameData.deleteSaveGame();
		SavedGameData.analyticsPackets.Clear();
	}

	[Fact]
	public void Each_new_level_is_walked_to_its_crystal_and_back_in_LevelSelect_through_Loading_records_it_completed(){
		foreach(string scene in new[]{"Level10Android", "Level4Android", "Boss4Android", "BonusLevel1"}){
			// Each scene starts from a deleted and reloaded save, the same state for every turn of
			// the loop.
			SavedGameData.deleteSaveGame();
			SavedGameData.loadSavedGame();
			Host.Start(scene);
			Engine.Frame();
			// The predicate ends the walk once the scene changes; the scene name is the failure
			// message so a failing turn names its level.
			Assert.True(WalkTo(new Vector3(Scenes.levelsCrystal, 0, 0), 0.1f, 300, () => Application.loadedLevelName != scene), scene);
			Assert.Equal("Loading", Application.loadedLevelName);
			UntilScene("LevelSelect");
			SavedGameData.loadSavedGame();
			// A level's number is its index in LevelInfoBehaviour.levelScenes, checked after the
			// save has been read again.
			Assert.True(SavedGameData.hasCompletedLevel(Array.IndexOf(LevelInfoBehaviour.levelScenes, scene)), scene);
			Assert.Empty(Engine.errors);
		}
	}

	[Fact]
	public void The_bomb_breaks_the_dead_crate_it_falls_on_and_is_put_back_to_fall_again_on_respawn(){
		Host.Start("Level10Android");
		GameObject crate = GameObject.Find("DeadCrate");
		Transform boom = GameObject.Find("BangBoom").transform;
		Assert.True(Until(() => !crate.activeSelf, 30));
		Assert.True(boom.position.y < Scenes.level10BangBoom.y - 1);

		DieAndRespawn();
		Assert.Equal(Scenes.level10BangBoom, boom.position);
		Assert.True(crate.activeSelf);
		Assert.True(Until(() => !crate.activeSelf, 30));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void The_note_group_bobs_and_turns_its_notes_together_with_their_own_scripts_off_counts_them_taken_and_puts_them_back_on_respawn(){
		Host.Start("Level10Android");
		Transform[] notes = GameObject.Find("NotesSystem").transform.Cast<Transform>().ToArray();
		Quaternion start = notes[0].rotation;
		Host.Frames(20);
		Assert.True(notes[0].position.y > 0.52f);
		Assert.NotEqual(start, notes[0].rotation);
		foreach(Transform note in notes){
			// Each note's own script is off, yet all share one height and one rotation, so the
			// group alone moves them.
			Assert.False(note.GetComponent<MusicNoteBehaviour>().enabled);
			Assert.Equal(notes[0].position.y, note.position.y);
			Assert.Equal(notes[0].rotation, note.rotation);
		}
		CollectingStuff CF = Player().GetComponent<CollectingStuff>();
		Assert.True(WalkTo(new Vector3(Scenes.level10NoteGroup - 1, 0, 0), 0.1f));
		Host.Frames(40);
		int before = CF.getNotes();
		Assert.True(WalkTo(new Vector3(Scenes.level10NoteGroup + 2.5f, 0, 0), 0.1f));
		Host.Frames(40);
		Assert.Equal(before + 4, CF.getNotes());
		Assert.Equal((before + 4).ToString(), GameObject.Find("GUICamera/NotesLabel").guiText.text);

		DieAndRespawn();
		Host.Frames(5);
		Assert.Equal(0, CF.getNotes());
		for(int i = 0; i < notes.Length; i++){
			Assert.True(notes[i].gameObject.activeSelf && notes[i].collider.enabled);
			// Note i returns to the group's x plus 0.5 times i, within three decimals: note 2 sits
			// at level10NoteGroup + 1.
			Assert.Equal(Scenes.level10NoteGroup + 0.5f * i, notes[i].position.x, 3);
			Assert.InRange(notes[i].position.y, 0.44f, 0.56f);
		}
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void The_help_area_notes_the_player_while_it_is_inside(){
		Host.Start("Boss4Android");
		TriggerGodHelp help = GameObject.Find("GodHelp").GetComponent<TriggerGodHelp>();
		Engine.Frame();
		Assert.False(help.getTriggered());
		Assert.True(WalkTo(Scenes.boss4GodHelp, 0.1f));
		Assert.True(help.getTriggered());
		Assert.Equal(Player().gameObject, help.getTriggeredObject());
		// Leaving the area clears both the flag and the object it held.
		Assert.True(WalkTo(Scenes.boss4GodHelp + new Vector3(2, 0, 0), 0.1f));
		Assert.False(help.getTriggered());
		Assert.Null(help.getTriggeredObject());
		Assert.Empty(Engine.errors);
	}
}
