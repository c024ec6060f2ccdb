// Builders for the scenes of the game's flow: each makes the objects that scene's scripts look up (by
// name, tag and component) and nothing more. They are no scenes and no art.
using UnityEngine;

public static partial class Scenes {
	// The build settings: index -> scene name, for LoadLevel by number.
	public static readonly string[] levels = {
		"Logo", "Loading", "ErrorScreen", "MainMenuAndroid", "TutorialScene", "TutorialQuestion", "Level1Android", "LevelSelect", "CreditsAndroid",
		"Level2Android", "Level3Android", "Level5Android", "Level6Android", "Level7Android", "Level8Android", "Level9Android", "Level11Android", "Level12Android",
		"Boss1Android", "Boss2Android", "Boss3Android", "Level10Android", "Level4Android", "Boss4Android", "BonusLevel1"
	};

	public static void Build(string name){
		switch(name){
		case "Logo": Logo(); break;
		case "Loading": Loading(); break;
		case "ErrorScreen": ErrorScreen(); break;
		case "CreditsAndroid": CreditsAndroid(); break;
		case "MainMenuAndroid": MainMenuAndroid(); break;
		case "Level1Android": Level1Android(); break;
		case "TutorialScene": TutorialScene(); break;
		case "TutorialQuestion": TutorialQuestion(); break;
		case "Level6Android": Level6Android(); break;
		case "Level12Android": Level12Android(); break;
		case "Level3Android": Level3Android(); break;
		case "Level2Android": Level2Android(); break;
		case "Level8Android": Level8Android(); break;
		case "Level5Android": Level5Android(); break;
		case "Level7Android": Level7Android(); break;
		case "Level9Android": Level9Android(); break;
		case "Level11Android": Level11Android(); break;
		case "LevelSelect": LevelSelect(); break;
		case "Boss1Android": Boss1Android(); break;
		case "Boss2Android": Boss2Android(); break;
		case "Boss3Android": Boss3Android(); break;
		case "Level10Android": Level10Android(); break;
		case "Level4Android": Level4Android(); break;
		case "Boss4Android": Boss4Android(); break;
		case "BonusLevel1": BonusLevel1(); break;
		case "NativeTest": NativeTest(); break;
		case "DynamicLoadTest": DynamicLoadTest(); break;
		case "ScriptsTest": ScriptsTest(); break;
		}
	}

	public static GameObject Obj(string name, Transform parent = null){
		GameObject go = new GameObject(name);
		if(parent != null) go.transform.parent = parent;
		return go;
	}

	// A GUIText at a viewport position.
	public static GUIText Text(string name, float x, float y, string text = "", Transform parent = null){
		GameObject go = Obj(name, parent);
		go.transform.position = new Vector3(x, y, 0);
		GUIText t = go.AddComponent<GUIText>();
		t.text = text;
		return t;
	}

	// A GUITexture centred at a viewport position, sized as a fraction of the screen.
	public static GUITexture Texture(string name, float x, float y, float width, float height, Transform parent = null){
		GameObject go = Obj(name, parent);
		go.transform.position = new Vector3(x, y, 0);
		go.transform.localScale = new Vector3(width, height, 1);
		return go.AddComponent<GUITexture>();
	}

	public static Camera MainCamera(){
		GameObject go = Obj("Main Camera");
		go.tag = "MainCamera";
		return go.AddComponent<Camera>();
	}
}
