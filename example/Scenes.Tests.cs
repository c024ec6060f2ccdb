// Builders for the test scenes: the scripts no level holds, each with the objects its code looks up.
// NativeTest: the native plug-in's call (CallNativeCode) and the assembly loaded from a TextAsset (LoadAsm).
// DynamicLoadTest: DynamicLoadCamera on a level, with its sections. ScriptsTest: the small standalone scripts, and
// those that do nothing.
using System;
using System.IO;
using UnityEngine;

public static partial class Scenes {
	// LoadAsm's asset is TestScript's assembly, shipped beside the program as TestScript.bytes.
	static void NativeTest(){
		Obj("Native").AddComponent<CallNativeCode>();
		Obj("Loader").AddComponent<LoadAsm>().textAsm = new TextAsset(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "TestScript.bytes")));
	}

	// DynamicLoadCamera (its own camera draws all but layer 26; A, S and D switch) with three sections 3 units
	// apart along z; the player's body with AdjustDynamicLayer and DBGCOLLIDER move with the switch.
	static void DynamicLoadTest(){
		Level("DynamicLoadTest");
		GameObject.Find("Player/SK_Body").AddComponent<AdjustDynamicLayer>();
		Obj("DBGCOLLIDER");
		GameObject go = Obj("DynamicCamera");
		go.AddComponent<Camera>().farClipPlane = 30;
		DynamicLoadCamera dyn = go.AddComponent<DynamicLoadCamera>();
		dyn.cameraPositions = new Transform[3];
		for(int i = 0; i < 3; i++){
			dyn.cameraPositions[i] = Obj("Section" + i).transform;
			dyn.cameraPositions[i].position = new Vector3(0, 0, -3 * i);
		}
	}

	// StoryFade's FadeTexture, PlayerController's walker, MaterialChange's frog with three materials,
	// DynamicBatchingDetector on the main camera, and a cube with UVs for TestCode, TestCode2, TestGyro,
	// TestRot, CubeTEST and CheckAndroidDevice.
	static void ScriptsTest(){
		MainCamera();
		Texture("FadeTexture", 0.5f, 0.5f, 1, 1).enabled = false;
		Obj("Story").AddComponent<StoryFade>();
		GameObject walker = Obj("Walker");
		walker.AddComponent<CharacterController>().center = new Vector3(0, 1, 0);
		walker.AddComponent<PlayerController>();
		GameObject frog = Obj("Frog");
		frog.AddComponent<MeshRenderer>();
		MaterialChange mc = frog.AddComponent<MaterialChange>();
		mc.frog = frog;
		mc.mats = new[]{new Material(Shader.Find("Diffuse")), new Material(Shader.Find("Diffuse")), new Material(Shader.Find("Diffuse"))};
		Obj("Detector").AddComponent<DynamicBatchingDetector>();
		GameObject cube = Obj("Cube");
		cube.AddComponent<MeshFilter>().mesh.uv = new[]{new Vector2(0, 0), new Vector2(1, 0.5f)};
		cube.AddComponent<TestCode>();
		cube.AddComponent<TestCode2>();
		cube.AddComponent<TestGyro>();
		cube.AddComponent<TestRot>();
		cube.AddComponent<CubeTEST>();
		cube.AddComponent<CheckAndroidDevice>();
		// The scripts with no behaviour of their own, on the main camera as a level's camera would hold them.
		GameObject cam = Camera.main.gameObject;
		cam.AddComponent<FixedCameraMovement>();
		cam.AddComponent<EasyActivate>().checkpoints = new GameObject[0];
		cam.AddComponent<TimeRelicBehaviour>();
		cam.AddComponent<DMATest>();
		cam.AddComponent<TCPDebugger>();
	}
}
