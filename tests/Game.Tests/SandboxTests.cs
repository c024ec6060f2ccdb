// The sandbox (issue 6): the editor on Level1Android, opened from the main menu's Sandbox button, its tools and
// camera, the layout file it saves, and your own level that its Play loads.
#pragma warning disable SYSLIB0011
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;
using static Play;

public class SandboxTests : FreshPrefs {
	// The editor's tools: touch points (origin bottom-left) inside their GUI rects on the 800x480 screen.
	static readonly Vector2 boxMenu = new Vector2(50, 450), noteCrateTool = new Vector2(50, 390), deadCrateTool = new Vector2(50, 330),
		magicCrateTool = new Vector2(50, 270), metalCrateTool = new Vector2(50, 210), CPCrateTool = new Vector2(50, 150),
		enemyMenu = new Vector2(150, 450), flowerTool = new Vector2(150, 383), playerTool = new Vector2(150, 235),
		trashTool = new Vector2(483, 460), settingsTool = new Vector2(250, 450), selectTool = new Vector2(350, 450),
		floatBox = new Vector2(466, 200), backButton = new Vector2(750, 30), menu = new Vector2(750, 450),
		saveButton = new Vector2(743, 393), playButton = new Vector2(743, 333);

	static string SavePath { get { return Application.persistentDataPath + "/savedLevel.dat"; } }

	static void RunUntil(string scene){
		UntilScene(scene);
		Host.Frames(2);
	}

	// The main menu's Sandbox button, through Loading, to the editor on Level1Android.
	static void OpenEditor(){
		Host.Start("MainMenuAndroid");
		Host.Frames(70);
		Host.Tap("Button7");
		RunUntil("Level1Android");
	}

	// Level1Android started with the flag OwnLevelLoader reads, as the editor's Play leaves it.
	static void StartOwnLevel(){
		Start("Level1Android", () => PlayerPrefs.SetInt("useOwnLevel", 1));
		Engine.Frame();
	}

	static void Tap(Vector3 world){
		Vector3 p = Camera.main.WorldToViewportPoint(world);
		Host.Tap(new Vector2(p.x * Screen.width, p.y * Screen.height));
	}

	// The tool, then the ground (the preview moves to its cell), then the preview (the object goes there).
	static void Place(Vector2 tool, Vector3 ground){
		Host.Tap(tool);
		Tap(ground);
		Tap(GameObject.Find("planeSelect").transform.position);
	}

	static void Gesture(Vector2 from1, Vector2 from2, Vector2 to1, Vector2 to2){
		Input.SetTouches(new Touch(0, from1, TouchPhase.Began), new Touch(1, from2, TouchPhase.Began));
		Engine.Frame();
		Input.SetTouches(new Touch(0, to1, TouchPhase.Moved), new Touch(1, to2, TouchPhase.Moved));
		Engine.Frame();
		Input.SetTouches(new Touch(0, to1, TouchPhase.Ended), new Touch(1, to2, TouchPhase.Ended));
		Engine.Frame();
		Input.SetTouches();
	}

	// A touch that begins on one point of the world, moves to another and ends there.
	static void Drag(Vector3 from, Vector3 to){
		Vector3 a = Camera.main.WorldToViewportPoint(from), b = Camera.main.WorldToViewportPoint(to);
		Vector2 start = new Vector2(a.x * Screen.width, a.y * Screen.height), end = new Vector2(b.x * Screen.width, b.y * Screen.height);
		Input.SetTouches(new Touch(0, start, TouchPhase.Began));
		Engine.Frame();
		Input.SetTouches(new Touch(0, end, TouchPhase.Moved));
		Engine.Frame();
		Input.SetTouches(new Touch(0, end, TouchPhase.Ended));
		Engine.Frame();
		Input.SetTouches();
	}

	static List<SandboxEditor.generalObject> Records(){
		List<SandboxEditor.generalObject> records = new List<SandboxEditor.generalObject>();
		using(FileStream file = File.OpenRead(SavePath)){
			BinaryFormatter bf = new BinaryFormatter();
			while(file.Position < file.Length) records.Add((SandboxEditor.generalObject)bf.Deserialize(file));
		}
		return records;
	}

	static SandboxEditor.generalObject Record(int type, Vector3 position){
		SandboxEditor.generalObject r = new SandboxEditor.generalObject();
		r.type = type;
		r.position = new SandboxEditor.Vector3Own(position);
		r.rotation = new SandboxEditor.QuaternionOwn(Quaternion.identity);
		return r;
	}

	// A fresh file of these records, as the editor writes them.
	static void WriteLayout(params object[] records){
		File.Delete(SavePath);
		using(FileStream file = File.Create(SavePath)){
			BinaryFormatter bf = new BinaryFormatter();
			foreach(object r in records) bf.Serialize(file, r);
		}
	}

	static Vector3 Cell(Vector3 p){ return new Vector3(p.x, 0, p.z); }

	static GameObject Only(string tag){
		GameObject[] found = GameObject.FindGameObjectsWithTag(tag);
		Assert.Single(found);
		return found[0];
	}

	// The file's codes are not the menu's numbers: Crates 1, DeadCrate 2, CPCrate 3, MetalCrate 4, MagicCrate 5, the
	// player's start 6, flower 7.
	[Fact]
	public void The_Sandbox_button_opens_the_editor_its_tools_place_on_the_grid_Save_codes_each_kind_and_Play_brings_each_back(){
		OpenEditor();
		Assert.Empty(GameObject.FindGameObjectsWithTag("Crates"));
		Assert.Equal("EditorCamera", Camera.main.name);
		Host.Tap(boxMenu);
		Vector2[] tools = {noteCrateTool, deadCrateTool, magicCrateTool, metalCrateTool, CPCrateTool};
		string[] tags = {"Crates", "DeadCrate", "MagicCrate", "MetalCrate", "CPCrate"};
		int[] codes = {1, 2, 5, 4, 3};
		for(int i = 0; i < tools.Length; i++) Place(tools[i], new Vector3(i * 0.5f - 0.9f, 0, 0.6f));
		Host.Tap(enemyMenu);
		Place(flowerTool, new Vector3(0.6f, 0, -0.4f));
		Place(playerTool, new Vector3(-0.4f, 0, 0.1f));
		for(int i = 0; i < tools.Length; i++) Assert.Equal(new Vector3(i * 0.5f - 0.875f, 0, 0.625f), Cell(Only(tags[i]).transform.position));
		Assert.Equal(new Vector3(-0.375f, 0, 0.125f), Cell(Only("Player").transform.position));

		Host.Tap(menu);
		Host.Tap(saveButton);
		List<SandboxEditor.generalObject> records = Records();
		Assert.Equal(8, records.Count);
		Assert.Equal(new[]{1, 2, 3, 4, 5, 6, 7}, records.Take(7).Select(r => r.type).OrderBy(t => t));
		Assert.Equal(-2, records[7].type);
		for(int i = 0; i < tools.Length; i++){
			SandboxEditor.Vector3Own p = records.First(r => r.type == codes[i]).position;
			Assert.Equal(Only(tags[i]).transform.position, new Vector3(p.x, p.y, p.z));
		}

		Host.Tap(playButton);
		Assert.Equal("Loading", Application.loadedLevelName);
		RunUntil("Level1Android");
		Assert.Null(GameObject.Find("SandboxCreator"));
		for(int i = 0; i < tools.Length; i++) Assert.Equal(new Vector3(i * 0.5f - 0.875f, 0, 0.625f), Cell(Only(tags[i]).transform.position));
		Assert.Equal("AllDeadCrates", Only("DeadCrate").transform.parent.name);
		FlowerEnemyBehaviour flower = (FlowerEnemyBehaviour)Object.FindObjectsOfType(typeof(FlowerEnemyBehaviour)).Single();
		Assert.True(flower.enabled);
		Assert.Equal(new Vector3(0.625f, 0, -0.375f), Cell(flower.transform.position));
		GameObject player = Only("Player");
		Assert.NotNull(player.GetComponent<CharacterMotor>());
		Assert.Equal(new Vector3(-0.375f, 0, 0.125f), Cell(player.transform.position));
		Assert.Equal("Main Camera", Camera.main.name);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void The_select_tool_and_its_float_setting_change_a_crate_and_the_trash_tool_removes_it(){
		OpenEditor();
		Host.Tap(boxMenu);
		Place(noteCrateTool, new Vector3(0.6f, 0, 0.4f));
		GameObject crate = Only("Crates");
		Assert.False(crate.rigidbody.isKinematic);
		Host.Tap(selectTool);
		Tap(crate.transform.position - new Vector3(0, 0, 0.125f));
		Host.Tap(settingsTool);
		Assert.Contains(GUI.items, i => i.kind == "Label" && i.text == "Can float ?");
		Host.Tap(floatBox);
		Host.Tap(backButton);
		Assert.True(crate.rigidbody.isKinematic);
		Assert.DoesNotContain(GUI.items, i => i.kind == "Label");

		Host.Tap(trashTool);
		Tap(crate.transform.position + new Vector3(0, 0.125f, 0));
		Assert.True(crate);
		Tap(GameObject.Find("planeSelect").transform.position);
		Assert.False(crate);
		Assert.Empty(Engine.errors);
	}

	// The trash tool's drag from the preview (left on the last crate placed) over a row of crates takes each crate.
	[Fact]
	public void Dragging_the_trash_tool_from_the_preview_over_crates_removes_each_one(){
		OpenEditor();
		Host.Tap(boxMenu);
		for(int i = 0; i < 3; i++) Place(noteCrateTool, new Vector3(i * 0.25f + 0.1f, 0, 0.6f));
		Assert.Equal(3, GameObject.FindGameObjectsWithTag("Crates").Length);
		Host.Tap(trashTool);
		Drag(GameObject.Find("planeSelect").transform.position, new Vector3(0.125f, 0.25f, 0.625f));
		Assert.Empty(GameObject.FindGameObjectsWithTag("Crates"));
		Assert.Empty(Engine.errors);
	}

	// A pinch (the fingers' spread changes) moves the camera along its view; a twist orbits it around the preview.
	[Fact]
	public void Two_touches_pinch_the_camera_closer_and_twist_it_round_the_preview(){
		OpenEditor();
		Transform cam = Camera.main.transform;
		Vector3 before = cam.position;
		Gesture(new Vector2(300, 240), new Vector2(500, 240), new Vector2(250, 240), new Vector2(550, 240));
		Assert.True(Vector3.Dot(cam.position - before, cam.forward) > 0.2f);

		before = cam.position;
		Vector3 forward = cam.forward;
		Gesture(new Vector2(300, 240), new Vector2(500, 240), new Vector2(301.5f, 222.6f), new Vector2(498.5f, 257.4f));
		Assert.True(Vector3.Angle(forward, cam.forward) > 5);
		Assert.Equal(before.y, cam.position.y, 3);
		Assert.Empty(Engine.errors);
	}

	// The first finger sets the preview 4.9 from the camera, 3.9 of it in depth; the other one's 37 pixels of spread
	// ask the camera to come to 1.2 from it, still beyond the zoom's limit of 1.
	[Fact]
	public void A_pinch_short_of_the_zoom_limit_counted_in_depth_too_brings_the_camera_closer(){
		OpenEditor();
		Vector3 before = Camera.main.transform.position;
		Gesture(new Vector2(400, 240), new Vector2(700, 240), new Vector2(400, 240), new Vector2(737, 240));
		Vector3 preview = GameObject.Find("planeSelect").transform.position;
		Assert.True(Vector3.Distance(before, preview) - Vector3.Distance(Camera.main.transform.position, preview) > 0.1f);
		Assert.Empty(Engine.errors);
	}

	// Without its flag the editor removes itself and the level keeps its crates; the menu's other buttons clear the flag.
	[Fact]
	public void Without_the_flag_the_level_is_the_stock_one_and_the_menus_other_paths_clear_the_flag(){
		Host.Start("Level1Android");
		Host.Frames(1);
		Assert.Null(GameObject.Find("SandboxCreator"));
		Assert.Null(GameObject.Find("SandboxLoader"));
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("Crates").Length);
		Assert.Equal("Main Camera", Camera.main.name);

		OpenEditor();
		Input.SetButton("Pause", true);
		Engine.Frame();
		Input.SetButton("Pause", false);
		RunUntil("MainMenuAndroid");
		Assert.Equal(1, PlayerPrefs.GetInt("useSandbox"));
		Host.Frames(70);
		Host.Tap("Button5");
		Assert.Equal(0, PlayerPrefs.GetInt("useSandbox"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void In_your_own_level_a_game_over_reloads_it_with_the_layout_and_the_level_end_clears_the_flag(){
		Vector3 crate = new Vector3(2.125f, 0.125f, 0.125f);
		WriteLayout(Record(1, crate), Record(-2, Vector3.zero));
		StartOwnLevel();
		for(int i = 0; i < 3; i++){
			Only("Player").GetComponent<CharacterMotor>().killPlayer();
			for(int f = 0; f < 75 && Application.loadedLevelName == "Level1Android"; f++) Engine.Frame();
		}
		RunUntil("Level1Android");
		Assert.Equal(Cell(crate), Cell(Only("Crates").transform.position));
		GameObject player = Only("Player");
		CharacterMotor CM = player.GetComponent<CharacterMotor>();
		Assert.Equal(3, CM.getPlayerLifes());
		player.transform.position = new Vector3(Scenes.level1Crystal - 1.2f, 0, 0);
		player.transform.rotation = Quaternion.LookRotation(Vector3.right);
		Host.Hold(KeyCode.RightArrow, 8);
		Assert.True(CM.isLevelFinished());
		Assert.Equal(0, PlayerPrefs.GetInt("useOwnLevel"));
		Assert.Empty(Engine.errors);
	}

	// OwnLevelLoader reads records till the end record; a foreign type or the file's end stops it there.
	[Fact]
	public void A_layout_with_a_foreign_type_or_without_its_end_record_is_loaded_up_to_the_break(){
		Vector3 crate = new Vector3(1.125f, 0.125f, 0.125f);
		WriteLayout(Record(4, crate), new System.Collections.ArrayList(), Record(1, crate * 2), Record(-2, Vector3.zero));
		StartOwnLevel();
		Assert.Contains(Engine.errors, e => e is SerializationException && e.Message.Contains("Type not allowed"));
		Assert.Equal(Cell(crate), Cell(Only("MetalCrate").transform.position));
		Assert.Empty(GameObject.FindGameObjectsWithTag("Crates"));

		WriteLayout(Record(1, crate));
		StartOwnLevel();
		Assert.Single(Engine.errors);
		Assert.IsType<SerializationException>(Engine.errors[0]);
		Assert.Equal(Cell(crate), Cell(Only("Crates").transform.position));
	}
}
