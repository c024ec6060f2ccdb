// Builder of LevelSelect: the hub of the four worlds (a portal per level with its panel, the world texts, the
// walls between worlds and the analytics) and the shop. Along x: the shop at -6, the spawn at 0, level n's portal at
// levelSelectPortalX(n) two units behind the path (z = 2), the wall before world w at 15 * (w - 1).
using UnityEngine;

public static partial class Scenes {
	public const float levelSelectShop = -6, levelSelectBonusPortal = -3, levelSelectPortalZ = 2;

	public static float levelSelectPortalX(int level){
		return 3 * level + 3 * ((level - 1) / 4);
	}

	// The whole scene. ShopBehaviour's anti-tamper check removes the player at its Start here.
	static void LevelSelect(){
		LevelSelectHub();
		Shop();
	}

	// Everything but the shop's script and its GUI (the shop building stands, named "Shop" as GUICamera finds it).
	public static void LevelSelectHub(){
		Level("LevelSelect");
		GameObject cam = Camera.main.gameObject;
		cam.AddComponent<SplineController>().enabled = false;
		cam.AddComponent<SplineInterpolator>().enabled = false;
		CameraRail(new Vector3(-12, 2.5f, -6), new Vector3(60, 2.5f, -6));
		Obj("Spawn");
		Obj("OpenScreenAudio").AddComponent<AudioSource>();
		Obj("NormalClick").AddComponent<AudioSource>();
		Obj("WrongClick").AddComponent<AudioSource>();
		Transform open = Obj("WorldOpenPositions").transform;
		for(int w = 1; w <= 4; w++){
			LevelPanel(w);
			GameObject[] texts = new GameObject[4];
			for(int i = 0; i < 4; i++){
				int n = 4 * (w - 1) + i + 1;
				Portal("Teleporter" + n, n, w, levelSelectPortalX(n));
				texts[i] = Obj("LevelText" + n);
				texts[i].transform.position = new Vector3(levelSelectPortalX(n), 2.5f, levelSelectPortalZ);
				texts[i].AddComponent<LevelTextBehaviour>();
			}
			GameObject area = Obj("WorldEntering" + w);
			area.transform.position = new Vector3(15 * w - 7.5f, 1, 0);
			area.AddComponent<BoxCollider>().size = new Vector3(15, 4, 10);
			area.collider.isTrigger = true;
			area.AddComponent<WorldEntering>().textLevels = texts;
			if(w == 1) continue;
			Obj("World" + w, open).transform.position = new Vector3(15 * (w - 1) - 5, 3, -5);
			GameObject wall = Obj("CompletedWall" + w);
			wall.transform.position = new Vector3(15 * (w - 1), 1, 0);
			wall.AddComponent<BoxCollider>().size = new Vector3(1, 4, 20);
			for(int side = 0; side < 2; side++){
				GameObject half = Obj(side == 0 ? "WallA" : "WallB", wall.transform);
				half.transform.localPosition = new Vector3(0, 0, side == 0 ? 2 : -2);
				half.AddComponent<ParticleSystem>().Play();
			}
		}
		Portal("TeleporterBonusLevel1", 17, 1, levelSelectBonusPortal);
		Obj("Areas").AddComponent<AreasBehaviour>();
		GoogleAnalyticsV3 tracker = Obj("GAv3").AddComponent<GoogleAnalyticsV3>();
		Obj("_ANALYTICS").AddComponent<AnalyticsLevelSelect>().googleAnalytics = tracker;

		GameObject shop = Obj("Shop");
		shop.transform.position = new Vector3(levelSelectShop, 1, levelSelectPortalZ);
		shop.AddComponent<BoxCollider>().isTrigger = true;
		shop.AddComponent<AudioSource>();
		Obj("ShopSign").transform.position = new Vector3(levelSelectShop, 1, 1);
		// The shop's flight: from CamShopSphere (ShopBehaviour puts it at the camera) to the last node, facing the shop.
		Transform flight = Obj("ShopFlight").transform;
		Obj("CamShopSphere", flight);
		Obj("ShopNode1", flight).transform.position = new Vector3(levelSelectShop + 2, 3, -3);
		Transform last = Obj("ShopNode2", flight).transform;
		last.position = new Vector3(levelSelectShop, 2, -1);
		last.LookAt(shop.transform.position);
	}

	static void Portal(string name, int level, int world, float x){
		GameObject portal = Obj(name);
		portal.transform.position = new Vector3(x, 1, levelSelectPortalZ);
		portal.AddComponent<BoxCollider>().isTrigger = true;
		TeleporterSelect t = portal.AddComponent<TeleporterSelect>();
		t.levelNumber = level;
		t.worldNumber = world;
	}

	static Texture2D Named(string name){
		Texture2D t = new Texture2D(1, 1);
		t.name = name;
		return t;
	}

	// A world's level panel (LevelInfoBehaviour finds its parts under its own name; it hides itself at first).
	static void LevelPanel(int world){
		GameObject panel = Obj("LevelInfo" + world);
		Transform p = panel.transform;
		Text("LevelName", 0.2f, 0.9f, "", p);
		Text("InfoText", 0.15f, 0.5f, "", p);
		Text("TreasureTitle", 0.62f, 0.7f, "Treasures", p);
		Text("TreasureAmount", 0.65f, 0.6f, "", p);
		Texture("ClefTex", 0.26f, 0.55f, 0.15f, 0.2f, p);
		Text("ClefTitle", 0.22f, 0.7f, "Clef", p);
		Texture("VinylTex", 0.5f, 0.55f, 0.15f, 0.2f, p);
		Text("VinylTitle", 0.46f, 0.7f, "Vinyl", p);
		Texture("BorderSelect", 0.26f, 0.55f, 0.17f, 0.22f, p);
		Text("VinylTime", 0.15f, 0.4f, "", p);
		Texture("Play", 0.75f, 0.15f, 0.2f, 0.2f, p);
		Text("PlayGUI", 0.71f, 0.17f, "PLAY", p);
		Texture("Back", 0.25f, 0.15f, 0.2f, 0.2f, p);
		Text("BackGUI", 0.21f, 0.17f, "BACK", p);
		LevelInfoBehaviour info = panel.AddComponent<LevelInfoBehaviour>();
		info.clefCompleted = Named("ClefCompleted");
		info.clefEmpty = Named("ClefEmpty");
		info.vinylEmpty = Named("VinylEmpty");
		info.vinylCompletedBronze = Named("VinylBronze");
		info.vinylCompletedGold = Named("VinylGold");
		info.vinylCompletedDeveloper = Named("VinylDeveloper");
	}

	// ShopBehaviour on the shop, with its GUI (rows of items 1-4) and its confirmation dialog.
	static void Shop(){
		Transform gui = Obj("ShopGUI").transform;
		Text("OwnNotes", 0.05f, 0.95f, "", gui);
		Text("OwnTreasures", 0.5f, 0.95f, "", gui);
		Text("PriceText", 0.55f, 0.85f, "Price", gui);
		Text("RequiredText", 0.7f, 0.85f, "Treasures", gui);
		Text("InfoItemText", 0.05f, 0.7f, "", gui);
		Texture("QuitButtonBack", 0.5f, 0.1f, 0.25f, 0.2f, gui);
		Text("QuitButton", 0.46f, 0.12f, "QUIT", gui);
		for(int i = 1; i <= 4; i++){
			float y = 0.9f - 0.15f * i;
			Texture("BuyButton" + i + "Back", 0.9f, y, 0.12f, 0.12f, gui);
			Text("BuyButton" + i, 0.86f, y + 0.02f, "BUY", gui);
			Text("Description" + i, 0.05f, y + 0.02f, "", gui);
			Text("Price" + i, 0.55f, y + 0.02f, "", gui);
			Text("Required" + i, 0.7f, y + 0.02f, "", gui);
			Texture("Info" + i, 0.45f, y, 0.05f, 0.08f, gui);
		}
		Transform dialog = Obj("ConfirmationDialog").transform;
		Text("Question", 0.2f, 0.7f, "", dialog);
		Texture("YesButton", 0.35f, 0.35f, 0.25f, 0.22f, dialog);
		Texture("NoButton", 0.65f, 0.35f, 0.25f, 0.22f, dialog);
		Text("YesText", 0.32f, 0.37f, "YES", dialog);
		Text("NoText", 0.62f, 0.37f, "NO", dialog);
		GameObject.Find("Shop").AddComponent<ShopBehaviour>();
	}
}
