// Builders for the menu scenes: the logo intro, the main menu, the loading screen, the error screen and the credits.
using UnityEngine;

public static partial class Scenes {
	// AnimationLogo runs the character from the right towards the camera, which looks at the stage.
	static void Logo(){
		GameObject cam = MainCamera().gameObject;
		cam.transform.position = new Vector3(0, 1, -8);
		GameObject buku = Obj("Buku");
		buku.transform.position = new Vector3(6, 0, 0);
		buku.transform.rotation = Quaternion.Euler(0, -90, 0);
		buku.AddComponent<Animation>();
		Obj("SK_Body", buku.transform).AddComponent<SkinnedMeshRenderer>();
		buku.AddComponent<AnimationLogo>();
	}

	// _LOADING comes from the scene before; "TestTex" too where that scene grabbed the screen.
	static void Loading(){
		MainCamera();
		Obj("TexCamera").AddComponent<Camera>();
		Texture("Progress", 0.5f, 0.2f, 0.7f, 0.08f);
		Text("LoadingText", 0.05f, 0.95f, "Loading ...");
		Text("hintText", 0.05f, 0.5f);
		Text("continueText", 0.05f, 0.4f);
		Text("instructionsText", 0.05f, 0.3f);
		Texture2D bar = new Texture2D(1, 1);
		bar.name = "ProgressBar";
		Obj("LoadingScene").AddComponent<LoadingScene>().progressBar = bar;
	}

	static void ErrorScreen(){
		Obj("_LOADING").AddComponent<LoadingData>();
		Text("Message", 0.05f, 0.8f);
		Texture("Button1", 0.5f, 0.2f, 0.3f, 0.12f);
		Obj("ErrorScreen").AddComponent<ErrorShowing>();
	}

	static void CreditsAndroid(){
		Obj("_LOADING").AddComponent<LoadingData>();
		Obj("Music").AddComponent<AudioSource>().Play();
		Text("ContinueGUI", 0.6f, 0.1f, "Touch   the   screen   to   continue").enabled = false;
		Text("Credits", 0.1f, 0f).gameObject.AddComponent<CreditList>();
	}

	// SlightMove's menu: the buttons rest at these places and scales (it resets the scales on every
	// release); button1 starts a new game, 2 continues, 3 quits, 4 opens the options, 5 the credits,
	// 6 the paid version, 7 the sandbox editor. Each button's label is the one that moves with it.
	static void MainMenuAndroid(){
		Obj("_LOADING").AddComponent<LoadingData>();
		GoogleAnalyticsV3 tracker = Obj("GAv3").AddComponent<GoogleAnalyticsV3>();
		Obj("_ANALYTICS").AddComponent<AnalyticsWrapper>().googleAnalytics = tracker;
		Obj("AudioTheme").AddComponent<AudioSource>();
		Texture("Logo", 0.5f, 0.5f, 0.1f, 0.064f);
		Text("DemoText", 0.01f, 0.05f);
		Texture("Window", 0.5f, 0.5f, 0.9f, 0.9f);
		MenuButton(1, 0.2f, 0.45f, 0.28f, 0.2f, 2, "New   game");
		MenuButton(2, 0.5f, 0.45f, 0.28f, 0.2f, 1, "Continue");
		MenuButton(4, 0.8f, 0.45f, 0.28f, 0.2f, 4, "Options");
		MenuButton(5, 0.2f, 0.2f, 0.28f, 0.2f, 3, "Credits");
		MenuButton(3, 0.5f, 0.2f, 0.28f, 0.2f, 5, "Quit");
		MenuButton(6, 0.9f, 0.12f, 0.10f, 0.13f, 6, "Full   version");
		MenuButton(7, 0.75f, 0.2f, 0.2f, 0.14f, 7, "Sandbox");

		Transform options = Obj("mmOptionMenu").transform;
		Text("Analytics", 0.1f, 0.75f, "Avoid   double   touching", options);
		Tick("Enable", 0.55f, 0.72f, options);
		Tick("Disable", 0.75f, 0.72f, options);
		Text("RemovePause", 0.1f, 0.6f, "Pause   button", options);
		Tick("Show", 0.55f, 0.57f, options);
		Tick("Hide", 0.75f, 0.57f, options);
		Text("ScreenRotation", 0.1f, 0.45f, "Screen   rotation", options);
		Tick("Left", 0.55f, 0.42f, options);
		Tick("Right", 0.75f, 0.42f, options);
		Text("ResetSettings", 0.1f, 0.3f, "Reset   settings", options);
		Texture("ResetButton", 0.7f, 0.27f, 0.13f, 0.11f, options).gameObject.AddComponent<AudioSource>();
		Text("ResetText", 0.66f, 0.29f, "Reset", options);
		Texture("BackButton", 0.5f, 0.1f, 0.22f, 0.17f, options);
		Text("BackText", 0.46f, 0.12f, "Back", options);

		Transform dialog = Obj("ConfirmationDialog").transform;
		Text("Question", 0.2f, 0.7f, "", dialog);
		Texture("YesButton", 0.35f, 0.3f, 0.25f, 0.22f, dialog);
		Text("YesText", 0.32f, 0.32f, "Yes", dialog);
		Texture("NoButton", 0.65f, 0.3f, 0.25f, 0.22f, dialog);
		Text("NoText", 0.62f, 0.32f, "No", dialog);

		GameObject menu = Obj("MainMenu");
		menu.AddComponent<AudioSource>();
		menu.AddComponent<SlightMove>();
	}

	static void MenuButton(int n, float x, float y, float width, float height, int label, string text){
		Texture("Button" + n, x, y, width, height);
		Text("Button" + label + "Text", x - width / 2 + 0.02f, y + 0.03f, text);
	}

	// An option's box, its tick mark on it and its word beside it.
	static void Tick(string option, float x, float y, Transform parent){
		Texture("Tick" + option, x, y, 0.05f, 0.08f, parent);
		Texture("Ticker" + option, x, y, 0.05f, 0.08f, parent);
		Text("TickTxt" + option, x + 0.04f, y + 0.02f, option, parent);
	}
}
