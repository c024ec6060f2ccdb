// The host's part: starts a scene, runs frames and turns commands into input, as the engine's player would.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Host {
	public static void Start(string scene){
		Engine.sceneBuilder = Scenes.Build;
		Engine.levels = Scenes.levels;
		Engine.Reset();
		Application.LoadLevel(scene);
		Engine.Frame();
	}

	public static void Frames(int n){
		for(int i = 0; i < n; i++) Engine.Frame();
	}

	// A touch that begins in one frame and ends in the next (screen pixels, origin bottom-left).
	public static void Tap(Vector2 position){
		Input.SetTouches(new Touch(0, position, TouchPhase.Began));
		Engine.Frame();
		Input.SetTouches(new Touch(0, position, TouchPhase.Ended));
		Engine.Frame();
		Input.SetTouches();
	}

	// Taps the centre of the GUI element of that name, else of the shown GUI text that reads so, else of
	// the OnGUI button with that text.
	public static bool Tap(string name){
		GameObject go = GameObject.Find(name);
		GUIElement element = go != null ? go.GetComponent<GUIElement>() : null;
		if(element == null)
			element = UnityEngine.Object.FindObjectsOfType(typeof(GUIText)).Cast<GUIText>().FirstOrDefault(t => t.enabled && Words(t.text) == Words(name));
		if(element != null){
			Rect r = element.GetScreenRect();
			Tap(new Vector2(r.x + r.width / 2, r.y + r.height / 2));
			return true;
		}
		GUI.Item button = GUI.items.LastOrDefault(i => i.kind == "Button" && i.text == name);
		if(button == null) return false;
		Tap(new Vector2(button.rect.x + button.rect.width / 2, Screen.height - button.rect.y - button.rect.height / 2));
		return true;
	}

	static string Words(string text){
		return string.Join(" ", (text ?? "").Split(new char[]{' ', '\n'}, StringSplitOptions.RemoveEmptyEntries));
	}

	public static void Hold(KeyCode key, int frames){
		Input.SetKey(key, true);
		Frames(frames);
		Input.SetKey(key, false);
	}

	// What the player would see: the scene, the enabled GUI texts and this frame's OnGUI texts.
	public static string Describe(){
		List<string> lines = new List<string>();
		lines.Add("scene: " + Application.loadedLevelName);
		foreach(GUIText t in UnityEngine.Object.FindObjectsOfType(typeof(GUIText)))
			if(t.enabled && !string.IsNullOrEmpty(t.text)) lines.Add("  " + t.name + ": " + t.text.Replace("\n", " "));
		foreach(GUI.Item i in GUI.items)
			if(!string.IsNullOrEmpty(i.text) && i.kind != "DrawTexture") lines.Add("  [" + i.kind + "] " + i.text.Replace("\n", " "));
		GameObject player = GameObject.FindWithTag("Player");
		CharacterMotor motor = player != null ? player.GetComponent<CharacterMotor>() : null;
		if(motor != null) lines.Add("  player: " + player.transform.position + "  notes: " + player.GetComponent<CollectingStuff>().getNotes() + "  lives: " + motor.getPlayerLifes());
		return string.Join(Environment.NewLine, lines);
	}
}
