// Builder of the sandbox, on Level1Android: the level editor (SandboxCreator with SandboxEditor, its camera
// EditorCamera with SandboxCamera, the preview plane and the touch marker) and the loader of your own level
// (SandboxLoader with OwnLevelLoader), with the prefabs they place. The editor stays only with PlayerPrefs
// "useSandbox" set (the main menu's Sandbox button), the loader only with "useOwnLevel" (the editor's Play).
using UnityEngine;

public static partial class Scenes {
	public static void Sandbox(){
		Obj("AllDeadCrates");
		OwnLevelLoader loader = Obj("SandboxLoader").AddComponent<OwnLevelLoader>();
		loader.noteCrateObj = SandboxCrate("Crates");
		loader.deadCrateObj = SandboxCrate("DeadCrate");
		loader.magicCrateObj = SandboxCrate("MagicCrate");
		loader.metalCrateObj = SandboxCrate("MetalCrate");
		loader.CPCrateObj = SandboxCrate("CPCrate");
		loader.flowerObj = SandboxFlower(true);

		// The preview plane: one grid cell, on layer 20, which the placing rays skip and the tap on it does not.
		Transform creator = Obj("SandboxCreator").transform;
		GameObject plane = Obj("planeSelect", creator);
		plane.layer = 20;
		plane.transform.position = new Vector3(0.125f, 0.03f, 0.125f);
		plane.transform.localScale = new Vector3(0.25f, 0.01f, 0.25f);
		plane.AddComponent<BoxCollider>().isTrigger = true;
		plane.AddComponent<MeshRenderer>();
		Obj("Punt", creator);
		GameObject cam = Obj("EditorCamera", creator);
		// It looks down at the origin, where the player starts.
		cam.transform.position = new Vector3(0, 3, -4);
		cam.transform.LookAt(Vector3.zero);
		cam.AddComponent<Camera>();
		cam.AddComponent<SandboxCamera>().planeSelect = plane.transform;

		SandboxEditor editor = creator.gameObject.AddComponent<SandboxEditor>();
		editor.planeSelect = plane;
		editor.editorCamera = cam;
		editor.noteCrateObj = loader.noteCrateObj;
		editor.deadCrateObj = loader.deadCrateObj;
		editor.magicCrateObj = loader.magicCrateObj;
		editor.metalCrateObj = loader.metalCrateObj;
		editor.CPCrateObj = loader.CPCrateObj;
		editor.flowerEnemyObj = SandboxFlower(false);
		GameObject start = Obj("PlayerStart");
		start.tag = "Player";
		Capsule(start, 0.1f, 0.5f, false);
		editor.playerObj = Engine.Prefab(start);
		// The GUI's textures, each named after its field.
		foreach(System.Reflection.FieldInfo f in typeof(SandboxEditor).GetFields()){
			if(f.FieldType != typeof(Texture2D)) continue;
			Texture2D tex = new Texture2D(1, 1);
			tex.name = f.Name;
			f.SetValue(editor, tex);
		}
	}

	// A crate of the level's kind, one grid cell in size; every crate carries a body (the editor's float setting).
	static GameObject SandboxCrate(string tag){
		GameObject crate = Crate(tag, Vector3.zero);
		crate.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
		if(crate.rigidbody == null) crate.AddComponent<Rigidbody>().isKinematic = true;
		return Engine.Prefab(crate);
	}

	// The flower and the children FlowerEnemyBehaviour reads; the editor's copy keeps its script switched off.
	static GameObject SandboxFlower(bool active){
		GameObject flower = Obj("Flower");
		flower.tag = "EnemyFlower";
		flower.AddComponent<Animation>();
		Obj("ParticleSmoke", flower.transform).AddComponent<ParticleSystem>();
		Transform stem = Obj("Stem1", Obj("Stem", flower.transform).transform).transform;
		Transform head = Obj("Head1", Obj("Stem4", Obj("Stem3", Obj("Stem2", stem).transform).transform).transform).transform;
		foreach(Transform part in new[]{stem, head}){
			part.gameObject.tag = "EnemyFlower";
			part.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.25f, 0.2f);
		}
		head.localPosition = new Vector3(0, 0.3f, 0);
		Obj("Zzz", head).AddComponent<ParticleSystem>();
		flower.AddComponent<FlowerEnemyBehaviour>().enabled = active;
		return Engine.Prefab(flower);
	}
}
