/*
 * Runs a timed challenge mode on top of a level. Start removes the component unless the "gameMode"
 * preference is 2 and the level is not a boss level. Otherwise it hides the question UI, strips
 * crates, treasure, teleports and some other objects from the scene, and disables time
 * manipulators. Update shows a 3-2-1 countdown, then starts the timer, switches the player motor
 * into magic mode and fades out "Go!". FixedUpdate counts physics ticks, and decreaseTime can
 * pause that count. showQuestion shows a Yes/No prompt whose touches reload this level or open
 * level select, and resetObjectState returns everything to the countdown.
 */
using UnityEngine;
using System;

public class VinylMode : MonoBehaviour {
	
	private float allTime = 0;

	private CharacterMotor CM;
	private GUICamera GC;

	private Boolean startTime = false;
	private GameObject countDown;
	private GameObject timer;
	private GameObject questionWindow;
	private GameObject questionText;
	private GameObject YESButton;
	private GameObject NOButton;
	private GameObject YesText;
	private GameObject NoText;
	private float goAlpha = 1.0f;
	
	public Boolean useOriginal = false;
	public float pitchSong = 1.0f;
	private Boolean stopCounting = false;
	
	private int totalTime = 0;
	private bool isShowing = false;
	private GameObject vinylText;
	private GameObject allTimePlates;
	
	private float saveLoadedTime = 0;
	private float diffPitch;
	private int decTime = 0;
	private GameObject audioTheme;
	
	void Start() {
		
		// Outside mode 2, or on a boss level, the preference is forced back to 1. Destroy only
		// takes effect at the end of the frame, so enabled is also cleared to stop Update and
		// FixedUpdate from running on the half-initialised component.
		if (PlayerPrefs.GetInt("gameMode", 1) != 2 ||
			Application.loadedLevelName.StartsWith("Boss")) {
				PlayerPrefs.SetInt("gameMode", 1);
				Destroy(gameObject); enabled = false;
				return;
		}
		
		audioTheme = GameObject.Find("AudioTheme");
		
		diffPitch = pitchSong - 1.0f;
		
		
		
		// This audio source is the sound played while penalty ticks run down in FixedUpdate.
		audio.priority = 150;
		audio.volume = 0.6f;
		audio.pitch = 1.5f;
		
		questionWindow = GameObject.Find("questionWindow");
		questionText = GameObject.Find("questionText");
		
		// Font sizes scale with the shorter screen side, for example 720 px gives 720/27 = 26 here
		// (integer division) and 720/24.4 ≈ 29 for the Yes/No labels.
		questionText.guiText.fontSize = Mathf.Min(Screen.width, Screen.height) / 27;
		YESButton = GameObject.Find("YesButton");
		NOButton = GameObject.Find("NoButton");
		
		YesText = GameObject.Find("YesText");
		YesText.guiText.fontSize = (int) (Mathf.Min(Screen.width, Screen.height) / 24.4f);
		
		NoText = GameObject.Find("NoText");
		NoText.guiText.fontSize = (int) (Mathf.Min(Screen.width, Screen.height) / 24.4f);
		
		vinylText = GameObject.Find("vinylText");
		vinylText.guiText.fontSize = Mathf.Min(Screen.width, Screen.height) / 27;
		
		YESButton.SetActive(false);
		NOButton.SetActive(false);
		questionWindow.SetActive(false);
		questionText.SetActive(false);
		YesText.SetActive(false);
		NoText.SetActive(false);
		vinylText.SetActive(false);
		
		allTimePlates = GameObject.Find("VinylMode/AllTimePlates");
		
		countDown = GameObject.Find("VinylMode/CountDown");
		countDown.guiText.text = "3";
		countDown.guiText.enabled = true;
		countDown.guiText.fontSize = (int) (Mathf.Min(Screen.width, Screen.height) / 2.5f);
		
		timer = GameObject.Find("VinylMode/Timer");
		timer.guiText.enabled = false;
		timer.guiText.fontSize = Mathf.Min(Screen.width, Screen.height) / 18;
		
		CM = GameObject.FindWithTag("Player").GetComponent<CharacterMotor>();
		GC = GameObject.FindWithTag("MainCamera").GetComponent<GUICamera>();
		
		GameObject[] objs = (GameObject[]) FindObjectsOfType(typeof(GameObject));
		// Destroy is deferred, so objs[i] can still be queried by the later checks in the same
		// iteration.
		for (int i = 0; i < objs.Length; i++) {
			if (objs[i].activeSelf) {
				
				if (objs[i].CompareTag("CPCrate") ||
					objs[i].CompareTag("MagicCrate") ||
					objs[i].name.Equals("TeleportPlayer") ||
					(objs[i].layer == 9 && !objs[i].name.Contains("Clone")) ||
					objs[i].CompareTag("Treasure") || objs[i].CompareTag("PedalUpCrate"))
				Destroy(objs[i]);
			}
			
			
			
			// Outside Level7Android, bridges with setFixedControl are destroyed even if the object
			// is not active itself.
			if (Application.loadedLevelName != "Level7Android"){
				
				if(objs[i].GetComponent<MovingBridgeBehaviour>())
					if(objs[i].GetComponent<MovingBridgeBehaviour>().setFixedControl)
						Destroy(objs[i]);
			}
			
			if (objs[i].GetComponent<TimeManipulator>() != null)
				objs[i].GetComponent<TimeManipulator>().enabled = false;
			
		}
		
		GameObject lavas = GameObject.Find("LavaPlatforms");
		// The lava platforms are optional; without a "LavaPlatforms" object the lookup is skipped.
		if (lavas != null)
			lavas.GetComponent<LavaPlatformsBehaviour>().isVinylMode();
		
		goAlpha = 1.0f;
	}
	
	/// <summary>
	/// Restores the pre-countdown state for a retry: alpha back to 1, counters cleared, time plates
	/// re-armed. countDown is reactivated because the fade deactivates it, and the timer because
	/// the question hides it.
	/// </summary>
	void resetObjectState() {
		goAlpha = 1.0f;
		timer.SetActive(true);
		timer.guiText.enabled = false;
		countDown.guiText.text = "3";
		countDown.guiText.enabled = true;
		countDown.SetActive(true);
		
		countDown.guiText.color = new Color(countDown.guiText.color.r, countDown.guiText.color.g, countDown.guiText.color.b, 1);
		allTime = 0;
		totalTime = 0;
		decTime = 0;
		startTime = false;
		stopCounting = false;
		isShowing = false;
		
		YESButton.SetActive(false);
		NOButton.SetActive(false);
		questionWindow.SetActive(false);
		questionText.SetActive(false);
		YesText.SetActive(false);
		vinylText.SetActive(false);
		NoText.SetActive(false);
		
		setTimePlatesActive();
		// Stops any penalty sound still playing from the previous run.
		audio.Stop();
	}
	
	/// <summary>
	/// Every child of AllTimePlates must carry a TimePlateBehaviour; each one is un-broken and
	/// reactivated so it can be triggered again.
	/// </summary>
	void setTimePlatesActive() {
		Transform platesTf = allTimePlates.transform;
		for (int i = 0; i < platesTf.childCount; i++) {
			platesTf.GetChild(i).GetComponent<TimePlateBehaviour>().alreadyBroken = false;
			platesTf.GetChild(i).gameObject.SetActive(true);
		}
	}
	
	public int getTotalTime() {
		// Scales ticks so the result does not depend on the physics step, e.g. 300 ticks at 0.03 s
		// gives round(100)/1 = 100, and 450 ticks at 0.02 s gives round(150)/1.5 = 100.
		return (int) (Mathf.Round(((float) totalTime / 30.0f) * 10) / (0.03f / Time.fixedDeltaTime));
	}
	
	/// <summary>
	/// Setting isShowing makes Update start hit-testing touches against the Yes/No buttons; the
	/// timer is hidden while the prompt is up.
	/// </summary>
	public void showQuestion(String txt) {
		isShowing = true;
		YESButton.SetActive(true);
		NOButton.SetActive(true);
		questionWindow.SetActive(true);
		questionText.SetActive(true);
		YesText.SetActive(true);
		NoText.SetActive(true);
		timer.SetActive(false);
		vinylText.SetActive(true);
		vinylText.guiText.text = txt;
	}
	
	/// <summary>
	/// Stores the target in LoadingData on "_LOADING", keeps that object alive across the scene
	/// change, and loads the "Loading" scene; the audio listener is unpaused first.
	/// </summary>
	private void setLoadingScene(String name, int num, int gm) {
		AudioListener.pause = false;
		GameObject.Find("_LOADING").GetComponent<LoadingData>().levelName = name;
		GameObject.Find("_LOADING").GetComponent<LoadingData>().levelNum = num;
		GameObject.Find("_LOADING").GetComponent<LoadingData>().showAd = false;
		GameObject.Find("_LOADING").GetComponent<LoadingData>().gameMode = gm;
		DontDestroyOnLoad(GameObject.Find("_LOADING"));
		Application.LoadLevel("Loading");
	}
	
	public void decreaseTime(int p) {
		// Converts p into penalty ticks at the current physics step, e.g. p = 1 gives 30 ticks at
		// 0.03 s or 45 at 0.02 s, which getTotalTime would both count as 10.
		decTime += (int) (p * (0.03f / Time.fixedDeltaTime) * 30);
	}
	
	void FixedUpdate() {
		// Counting starts only after the countdown ends and stops while the camera reports a
		// pause. Each step either uses up one penalty tick, with the timer red and the sound on,
		// or adds one tick to totalTime.
		if (startTime && !GC.gamePaused) {
			if (decTime > 0) {
				decTime--;
				timer.guiText.color = Color.red;
				if (!audio.isPlaying)
					audio.Play();
			} else {
				totalTime++;
				timer.guiText.color = Color.white;
				if (audio.isPlaying)
					audio.Stop();
			}
			timer.guiText.text = LevelInfoBehaviour.convertToTime(getTotalTime());
		}
	}
	
	void Update() {
		// The timer text is hidden but FixedUpdate keeps writing into it.
		if (CM.isLevelFinished()) {
			timer.guiText.enabled = false;
		}

		if (isShowing) {
			for (int i = 0, count = Input.touchCount; i < count; i++) {
				Touch t = Input.GetTouch(i);
				Vector3 pos = new Vector3(t.position.x, t.position.y, 0);
				
				switch (t.phase) {
				case TouchPhase.Began:
					if (YESButton.guiTexture.HitTest(pos)){						
						// An empty name with the current level index and mode 2 retries this level
						// in the same mode; No goes to level select in mode 1.
						setLoadingScene(string.Empty, Application.loadedLevel, 2);
					} else if (NOButton.guiTexture.HitTest(pos)){
						setLoadingScene("LevelSelect", -1, 1);
					}
					break;
				}
			}
		}
		
		// The touch handling above still runs after the countdown has finished.
		if (stopCounting)
			return;
		
		if (!startTime) {
			CM.canControl = false;
		}
		
		allTime = allTime + Time.deltaTime;
		
		// With allTime at 2.4 both checks pass and the later one wins, so the text shows "1".
		if (allTime > 1.0f)
			countDown.guiText.text = "2";
		
		if (allTime > 2.0f)
			countDown.guiText.text = "1";
		
		if (allTime > 3.0f) {
			// goAlpha only drops below 1.0 further down, so this runs once, on the first frame past 3 s.
			if (goAlpha == 1.0f) {
				timer.guiText.enabled = true;
				CM.setMagicMode(true, useOriginal, pitchSong);
				CM.setMagicModeTime(9999999f);
			}
			
			countDown.guiText.text = "Go!";
			countDown.guiText.color = new Color(countDown.guiText.color.r, countDown.guiText.color.g, countDown.guiText.color.b, goAlpha);
			// Alpha falls by one per second, so "Go!" fades in about a second; startTime stays
			// true afterwards.
			goAlpha = goAlpha - Time.deltaTime;
			
			startTime = true;
			CM.canControl = true;
			
			if (goAlpha <= 0.0f) {
				stopCounting = true;
				countDown.SetActive(false);
			}
		}
	}
}
