// What the test classes share: a scene started with settings made before it loads (or a builder of the test's
// own), frames until something holds, the way into Loading as the game's setLoadingScene calls take it, and
// the player walked by the stick.
using System;
using UnityEngine;
using Xunit;

static class Play {
	// Starts a scene as Host.Start does; set (PlayerPrefs) runs after the reset, before the scene loads, and
	// build, if given, builds that scene in place of the example's builder.
	public static void Start(string scene, Action set = null, Action build = null){
		Engine.sceneBuilder = s => { if(s == scene && build != null) build(); else Scenes.Build(s); };
		Engine.levels = Scenes.levels;
		Engine.Reset();
		if(set != null) set();
		Application.LoadLevel(scene);
		Engine.Frame();
	}

	// Frames until done holds (at most max); whether it does.
	public static bool Until(Func<bool> done, int max = 100){
		for(int i = 0; i < max && !done(); i++) Engine.Frame();
		return done();
	}

	public static void UntilScene(string scene){
		Assert.True(Until(() => Application.loadedLevelName == scene), "never reached " + scene);
	}

	// Leaves the scene for Loading: _LOADING filled and kept, Loading loaded.
	public static GameObject ToLoading(string levelName, int levelNum, int gameMode){
		GameObject kept = GameObject.Find("_LOADING");
		LoadingData data = kept.GetComponent<LoadingData>();
		data.levelName = levelName;
		data.levelNum = levelNum;
		data.gameMode = gameMode;
		UnityEngine.Object.DontDestroyOnLoad(kept);
		Application.LoadLevel("Loading");
		return kept;
	}

	public static Transform Player(){ return GameObject.FindWithTag("Player").transform; }

	public static CharacterMotor Motor(){ return Player().GetComponent<CharacterMotor>(); }

	// Dies and waits for the respawn at the last checkpoint.
	public static void DieAndRespawn(){
		CharacterMotor cm = Motor();
		cm.killPlayer();
		Assert.True(Until(() => !cm.isPlayerDead(), 200));
	}

	// The stick's axes towards a point, turned as the camera turns them; none when the player is there.
	public static void Steer(Vector3 target){
		Vector3 d = target - Player().position, f = Camera.main.transform.forward;
		d.y = f.y = 0;
		f.Normalize();
		d = d.magnitude < 0.05f ? Vector3.zero : d.normalized;
		Input.SetAxis("Horizontal", Vector3.Dot(d, Vector3.Cross(Vector3.up, f)));
		Input.SetAxis("Vertical", Vector3.Dot(d, f));
	}

	public static void Release(){
		Input.SetAxis("Horizontal", float.NaN);
		Input.SetAxis("Vertical", float.NaN);
	}

	// Steers the player until it is within dist of the target (true), or done() holds (true), or it dies or max
	// frames pass (false).
	public static bool WalkTo(Func<Vector3> target, float dist, int max = 300, Func<bool> done = null){
		Func<bool> there = () => {
			Vector3 d = target() - Player().position;
			d.y = 0;
			return d.magnitude < dist;
		};
		Func<bool> stop = () => done != null && done() || Motor().isPlayerDead() || there();
		try {
			for(int i = 0; i < max && !stop(); i++){
				Steer(target());
				Engine.Frame();
			}
			return done != null && done() || !Motor().isPlayerDead() && there();
		} finally {
			Release();
		}
	}

	public static bool WalkTo(Vector3 target, float dist, int max = 300, Func<bool> done = null){
		return WalkTo(() => target, dist, max, done);
	}
}
