/*
 * Shows a loading screen while the next level loads in the background. Start copies the level and
 * options from the LoadingData on "_LOADING", destroys that object and starts LoadAsyncLevel,
 * which holds back scene activation. Update first runs an optional camera slide-in. After that it
 * follows load progress, which OnGUI draws as a bar, and lets the scene activate once loading
 * reaches its held point.
 */
using UnityEngine;
using System.Collections;

public class LoadingScene : MonoBehaviour{
	
	private int levelNumber;
	private string levelName;
	private bool showAd;
	private AsyncOperation AO;
	private bool isDoneLoading;
	private bool setText;
	private GameObject continueText;
	private bool isShowed;
	private float currentWaitTime;
	private float AOProgress;
	private GameObject prog;
	public Texture2D progressBar;
	private float timeWaitForAd;
	private int gameMode = 1; // Default.

	private Camera texCam;
	private Camera mainCam;
	private bool fadingScreen;
	
	void Start () {
		currentWaitTime = 0;

		GameObject loadTemp = GameObject.Find("Progress");

		currentWaitTime = 0;
		
		GameObject hintTemp = GameObject.Find("hintText");
		// Font size scales with the shorter screen side, e.g. 1080/30 gives 36 on a 1920x1080
		// screen.
		hintTemp.guiText.fontSize = Mathf.Min(Screen.width,Screen.height)/30;
		hintTemp.guiText.text = HintsList.getHint(-1);
		
		GameObject lData = GameObject.Find("_LOADING");

		levelNumber = lData.GetComponent<LoadingData>().levelNum;
		levelName 	= lData.GetComponent<LoadingData>().levelName;
		showAd 		= lData.GetComponent<LoadingData>().showAd;		
		gameMode	= lData.GetComponent<LoadingData>().gameMode;
		// Saved to PlayerPrefs so the mode stays available after the LoadingData object is
		// destroyed below.
		PlayerPrefs.SetInt("gameMode", gameMode);

		// CAMERA TRANSITION.
		GameObject fadingInTex = GameObject.Find("TestTex");

		if (fadingInTex){
			fadingInTex.guiTexture.enabled = true;
		}

		Destroy(lData);
		
		isShowed = false;
		
		continueText = GameObject.Find("continueText");
		continueText.guiText.fontSize = Mathf.Min(Screen.width,Screen.height)/30;
		continueText.guiText.enabled = false;
		
		GameObject.Find("instructionsText").guiText.text = string.Empty;
		GameObject.Find("instructionsText").guiText.fontSize = Mathf.Min(Screen.width,Screen.height)/29;	
		GameObject.Find("LoadingText").guiText.fontSize = Mathf.Min(Screen.width,Screen.height)/12;
		// With an ad pending, background loading runs at Normal priority; otherwise it runs at
		// Low.
		if(showAd){
			Application.backgroundLoadingPriority = ThreadPriority.Normal;
		}
		else{
			Application.backgroundLoadingPriority = ThreadPriority.Low;
		}
		// The coroutine runs up to its first yield inside StartCoroutine, so AO is already set
		// when Update first reads it.
		StartCoroutine(LoadAsyncLevel());
		
		isDoneLoading = false;
		setText = false;

		if (fadingInTex){
			texCam = GameObject.Find("TexCamera").camera;
			mainCam = GameObject.FindWithTag("MainCamera").camera;
			// Collapses the main camera to zero width at the right edge; Update widens it back to
			// full screen.
			mainCam.rect = new Rect(1f, 0f, 0f, 1f);

			fadingScreen = true;
		}
		Application.targetFrameRate = 30;
	}
	
	void OnGUI(){
		// Integer division: on 1920x1080 this is 1, so the bar is AOProgress pixels wide, about
		// 900 while held and 1000 once done.
		float proportionalWidth = Screen.width / Screen.height;
		float widthProg = AOProgress * proportionalWidth;
		GUI.DrawTexture(new Rect(Screen.width/6.5f, Screen.height - Screen.height/4.1f, widthProg, Screen.height/13), progressBar);
	}

	void OnEnable(){
	}

	void OnDisable(){
	
	}
	
	// Update is called once per frame
	void Update () {

		// CAMERA screen fade IN.
		if (fadingScreen){
			// Each second moves about one unit of screen width from the texture camera to the main
			// camera; the load checks below wait until this ends.
			Rect tempTexRect = texCam.rect;

			tempTexRect.width -= Time.deltaTime;

			texCam.rect = tempTexRect;

			Rect tempMainRect = mainCam.rect;
			tempMainRect.x -= Time.deltaTime;
			tempMainRect.width += Time.deltaTime;

			mainCam.rect = tempMainRect;

			// Once the texture camera's width passes zero, it is switched off, the main camera
			// gets the whole screen and TestTex is removed.
			if (tempTexRect.width < 0f){
				texCam.enabled = false;
				mainCam.rect = new Rect(0f, 0f, 1f, 1f);

				fadingScreen = false; // Stop doing this.

				Destroy(GameObject.Find("TestTex"));
			}
			return;
		}

		isShowed = true;
		// Progress stops at 0.9 while activation is held back, so the bar width stays near 900
		// pixels until loading is done and the bar is drawn full at 1000.
		AOProgress = AO.progress*1000;
		if(AO.progress >= 0.9f){
			isDoneLoading = true;
		}

		// setText makes the message appear only once.
		if(isDoneLoading && !setText){
			setText = true;
			continueText.guiText.enabled = true;
			continueText.guiText.text = "Waking   up   Buku  !   Please   wait   a   couple   of   seconds  ...";
		}
		// These won't happen until the level is actually loaded
		if(isDoneLoading){
			AOProgress = 1000;
			if(showAd && !isShowed && AdBuddizBinding.IsReadyToShowAd()){
				isShowed = true;
				AdBuddizBinding.ShowAd();
				currentWaitTime = 0.5f;	
			}
			isShowed = true;
			// With showAd, activation waits for currentWaitTime to count down to zero; without it,
			// activation is allowed on this frame. timeScale is reset to 1 first.
			if(!showAd || isShowed || !AdBuddizBinding.IsReadyToShowAd()){
				// Wait for stupid adbuddiz to be fair
				if(showAd){
					currentWaitTime -= Time.deltaTime;
					if(currentWaitTime <= 0){
						Time.timeScale = 1;
						AO.allowSceneActivation = true;
					}
				}
				else{
					Time.timeScale = 1;
					AO.allowSceneActivation = true;
				}
			}
			
		} 
	}
	
	// We load the level async
	IEnumerator LoadAsyncLevel(){
		// A levelNumber of -1 selects loading by name instead of by build index.
		if(levelNumber == -1){
			AO = Application.LoadLevelAsync(levelName);
		}
		else{
			AO = Application.LoadLevelAsync(levelNumber);	
		}
		// Holding activation keeps this scene up until Update sets allowSceneActivation.
		AO.allowSceneActivation = false;
		yield return AO;
	}
}
