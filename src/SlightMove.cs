/*
 * Runs an animated main menu for a touch device. Start looks up every menu element by its scene
 * name, scales fonts to the screen and hides all buttons. Update then grows the logo, lifts it and
 * slides the buttons back up before it accepts any touches. Touches are read by hand each frame: a
 * press shrinks the touched element on Began, the action fires on Ended, and then every button
 * scale is reset to a fixed size. The options panel and the yes/no dialog share this loop, gated
 * by the optionsEnabled and confirmDialog flags, and settings are written straight to PlayerPrefs.
 */
using UnityEngine;

public class SlightMove : MonoBehaviour {
	/// <summary>
	/// Which question the dialog is asking: 1 for resetting settings (set by wantResetSettings) or
	/// 2 for starting over (set by wantNewGame). It is read when Yes is released.
	/// </summary>
	private	int						confirmType;
	private GUITexture             	button1;
	private GUITexture             	button2;
	private GUITexture             	button3;
	private GUITexture             	button4;
	private GUITexture				button5;
	private GUITexture              button6;
	private GUITexture              button7;
	private GUIText               	button7Text;
	private GUIText              	button1Text;
	private GUIText               	button2Text;
	private GUIText               	button3Text;
	private GUIText               	button4Text;	
	private GUIText              	button5Text;
	private GUIText               	button6Text;
	private GUITexture              window;
	private GUIText               	resetSettings;
	private GUITexture             	resetButton;
	private GUIText               	resetText;
	private GUIText               	analytics;
	private GUIText               	pauseText;
	private GUIText               	screenText;
	private GUITexture             	backButton;
	private GUIText               	backText;
	private GUITexture             	tickEnable;
	private GUITexture             	tickDisable;
	private GUITexture             	tickShow;
	private GUITexture             	tickHide;
	private GUITexture             	tickLeft;
	private GUITexture             	tickRight;
	private GameObject			  	mmOptionMenu;
	private GUITexture              TickerEnable;
	private GUITexture             	TickerDisable;
	private GUITexture              TickerHide;
	private GUITexture             	TickerShow;
	private GUITexture              TickerLeft;
	private GUITexture              TickerRight;
	private GUIText             	tickTxtEnable;
	private GUIText              	tickTxtDisable;
	private GUIText              	tickTxtShow;
	private GUIText             	tickTxtHide;
	private GUIText              	tickTxtLeft;
	private GUIText               	tickTxtRight;
	/// <summary>
	/// True while the options panel is open; the back, reset and tick controls are hit-tested only
	/// while it is set.
	/// </summary>
	private bool					optionsEnabled;
	private GameObject				confirmationDialog;
	private TouchScreenKeyboard		TSK;
	private GUIText				  	questionText;
	/// <summary>
	/// While true, touches reach only the Yes and No buttons and every other control is ignored.
	/// </summary>
	private bool					confirmDialog;
	private GUITexture              confirmYesButton;
	private GUITexture             	confirmNoButton;
	private GUIText             	confirmYesText;
	private GUIText              	confirmNoText;
	/// <summary>
	/// Cached once in Start and used to keep button2 and button1Text hidden when there is no save.
	/// wantNewGame queries SavedGameData again instead of using this.
	/// </summary>
	private bool					hasSaveFile;
	private bool 					isCheating;
	private GameObject				analyticsObject;
	private bool 					firstTime = true;
	private GameObject 				logo;
	/// <summary>
	/// Intro stage: 0 while the logo grows, 1 while it rises, 2 once it sits at its final height.
	/// Touches are handled only at 2.
	/// </summary>
	private int						beginIsDone = 0;
	/// <summary>
	/// How far each button group has slid back up so far, in viewport units. It is set to 10 when a
	/// group arrives, which is above every extraMove value, so neither slide branch fires again.
	/// </summary>
	private	float					totalMoveButton1 = 0;
	private	float					totalMoveButton2 = 0;
	private	float					totalMoveButton3 = 0;
	private	float					totalMoveButton4 = 0;
	private	float					totalMoveButton5 = 0;
	private	float					totalMoveButton6 = 0;
	
	void Start() {	
		PlayerPrefs.SetInt("reloadLevel", 0);
		analyticsObject = GameObject.Find("_ANALYTICS");
		button1 = GameObject.Find("Button1").guiTexture;
		button2 = GameObject.Find("Button2").guiTexture;
		button3 = GameObject.Find("Button3").guiTexture;
		button4 = GameObject.Find("Button4").guiTexture;
		button5 = GameObject.Find("Button5").guiTexture;
		button6 = GameObject.Find("Button6").guiTexture;
		button7 = GameObject.Find("Button7").guiTexture;
		button7Text = GameObject.Find("Button7Text").guiText;
		button1Text = GameObject.Find("Button1Text").guiText;
		button2Text = GameObject.Find("Button2Text").guiText;
		button3Text = GameObject.Find("Button3Text").guiText;
		button4Text = GameObject.Find("Button4Text").guiText;
		button5Text = GameObject.Find("Button5Text").guiText;
		button6Text = GameObject.Find("Button6Text").guiText;
		logo = GameObject.Find("Logo");

		// Font sizes follow the shorter screen side so text scales with resolution. For a 1280x720
		// screen, 720/24.4 gives 29 and 720/36 gives 20 after truncation.
		int sizeText = (int)(Mathf.Min(Screen.width, Screen.height) / 24.4f);
		int demoText = (int)(Mathf.Min(Screen.width, Screen.height) / 36.0f);
		GameObject.Find("DemoText").guiText.fontSize = demoText;
		GameObject.Find("DemoText").guiText.text = "Developed by ZenreZa Entertainment (v1.0.2)";
		button1Text.fontSize = sizeText;
		button2Text.fontSize = sizeText;
		button3Text.fontSize = sizeText;
		button4Text.fontSize = sizeText;
		button5Text.fontSize = sizeText;
		button6Text.fontSize = sizeText;
		window = GameObject.Find("Window").guiTexture;
		window.enabled = false;
		SavedGameData.checkForDemoFile();
		hasSaveFile = SavedGameData.doesSaveFileExists();
		// These hides are overridden by the blanket disable below. The hasSaveFile checks in
		// Update and hideOptionsMenu are what keep these two hidden when there is no save.
		if(!hasSaveFile) {
			button1Text.enabled = false;
			button2.enabled = false;
		}

		confirmationDialog = GameObject.Find("ConfirmationDialog");
		questionText = GameObject.Find("ConfirmationDialog/Question").guiText;
		confirmNoButton = GameObject.Find("ConfirmationDialog/NoButton").guiTexture;
		confirmYesButton = GameObject.Find("ConfirmationDialog/YesButton").guiTexture;
		confirmYesText = GameObject.Find("ConfirmationDialog/YesText").guiText;
		confirmNoText = GameObject.Find("ConfirmationDialog/NoText").guiText;
		// The dialog and the options panel are found while still active and only deactivated
		// afterwards, because GameObject.Find does not return inactive objects.
		confirmationDialog.SetActive(false);
		
		resetSettings = GameObject.Find("ResetSettings").guiText;
		resetButton = GameObject.Find("ResetButton").guiTexture;
		analytics = GameObject.Find("Analytics").guiText;
		pauseText = GameObject.Find("RemovePause").guiText;
		screenText = GameObject.Find("ScreenRotation").guiText;
		backButton = GameObject.Find("BackButton").guiTexture;
		backText = GameObject.Find("BackText").guiText;
		tickEnable = GameObject.Find("TickEnable").guiTexture;
		tickDisable = GameObject.Find("TickDisable").guiTexture;
		tickTxtEnable = GameObject.Find("TickTxtEnable").guiText;
		tickTxtDisable = GameObject.Find("TickTxtDisable").guiText;
		tickTxtShow = GameObject.Find("TickTxtShow").guiText;
		tickTxtHide = GameObject.Find("TickTxtHide").guiText;
		tickTxtLeft = GameObject.Find("TickTxtLeft").guiText;
		tickTxtRight = GameObject.Find("TickTxtRight").guiText;
		tickShow = GameObject.Find("TickShow").guiTexture;
		tickHide = GameObject.Find("TickHide").guiTexture;
		tickLeft = GameObject.Find("TickLeft").guiTexture;
		tickRight = GameObject.Find("TickRight").guiTexture;
		TickerEnable = GameObject.Find("TickerEnable").guiTexture;
		TickerDisable = GameObject.Find("TickerDisable").guiTexture;
		TickerShow = GameObject.Find("TickerShow").guiTexture;
		TickerHide = GameObject.Find("TickerHide").guiTexture;
		TickerLeft = GameObject.Find("TickerLeft").guiTexture;
		TickerRight = GameObject.Find("TickerRight").guiTexture;
		resetText = GameObject.Find("ResetText").guiText;
		
		mmOptionMenu = GameObject.Find("mmOptionMenu");
		mmOptionMenu.SetActive(false);
		
		// secondSize uses the same divisor as sizeText. On a 720 px short side this gives 29,
		// thirdSize gives 24 and fourthSize gives 22.
		int secondSize = (int)(Mathf.Min(Screen.width, Screen.height) / 24.4f);
		int thirdSize	= (int)(Mathf.Min(Screen.width, Screen.height) / 28.9f);
		int fourthSize	= (int)(Mathf.Min(Screen.width, Screen.height) / 32.0f);
		analytics.fontSize = secondSize;
		pauseText.fontSize = secondSize;
		resetSettings.fontSize = secondSize;
		screenText.fontSize = secondSize;
		tickTxtDisable.fontSize = secondSize;
		tickTxtEnable.fontSize = secondSize;
		tickTxtHide.fontSize = secondSize;
		tickTxtShow.fontSize = secondSize;
		tickTxtLeft.fontSize = secondSize;
		tickTxtRight.fontSize = secondSize;
		
		backText.fontSize = thirdSize;
		
		resetText.fontSize = fourthSize;
		
		confirmYesText.fontSize = secondSize;
		confirmNoText.fontSize = secondSize;
		questionText.fontSize = secondSize;
		
		// All buttons start hidden and the logo starts at viewport height 0.5; Update reveals the
		// buttons once the logo has finished growing.
		button1.enabled = false;
		button2.enabled = false;
		button3.enabled = false;
		button4.enabled = false;
		button5.enabled = false;
		button6.enabled = false;
		button7.enabled = false;
		button1Text.enabled = false;
		button2Text.enabled = false;
		button3Text.enabled = false;
		button4Text.enabled = false;
		button5Text.enabled = false;
		button6Text.enabled = false;
		button7Text.enabled = false;
		logo.transform.position = new Vector3(logo.transform.position.x, 0.5f, logo.transform.position.z);
		
		// The frame cap sets the typical Time.deltaTime (about 0.033 s) that drives the intro
		// animations.
		Application.targetFrameRate = 30;
		Screen.showCursor=false;
	}
	
	/// <summary>
	/// Goes to level select with ads allowed and keeps the save.
	/// </summary>
	void continueGame() {
		audio.Play();
		setLoadingScene("LevelSelect", -1, true);
	}
	
	/// <summary>
	/// Deletes the save before loading the tutorial. wantNewGame asks for confirmation first
	/// whenever a save exists.
	/// </summary>
	void newGame() {
		audio.Play();
		SavedGameData.deleteSaveGame();
		PlayerPrefs.SetInt("typeInfo", 0);
		setLoadingScene("TutorialScene", -1, false);
	} 
	
	/// <summary>
	/// Opens the options panel over the menu and sets each tick pair from PlayerPrefs. Missing keys
	/// default to 1, 1 and 0, so after PlayerPrefs.DeleteAll the panel shows those defaults.
	/// </summary>
	void options() {
		
		analyticsObject.GetComponent<AnalyticsWrapper>().GA_OpenOptions();
		audio.Play();
		// Buttons 1 to 5 and 7 are hidden behind the options window, but button6 stays enabled and can
		// still be tapped.
		button1.enabled = false;
		button2.enabled = false;
		button3.enabled = false;
		button4.enabled = false;
		button5.enabled = false;
		button7.enabled = false;
		button1Text.enabled = false;
		button2Text.enabled = false;
		button3Text.enabled = false;
		button4Text.enabled = false;
		button5Text.enabled = false;
		button7Text.enabled = false;
		window.enabled = true;

		mmOptionMenu.SetActive(true);
		// Each setting is shown by enabling exactly one Ticker of its pair. The touch code relies
		// on this to know which side is currently selected.
		if(PlayerPrefs.GetInt("avoidDoubleTouching", 1) == 1) {
			TickerEnable.enabled = true;
			TickerDisable.enabled = false;
		} else {
			TickerEnable.enabled = false;
			TickerDisable.enabled = true;
		}
		
		if(PlayerPrefs.GetInt("showPauseButton", 1) == 1) {
			TickerShow.enabled = true;
			TickerHide.enabled = false;
		} else {
			TickerShow.enabled = false;
			TickerHide.enabled = true;			
		}
		if(PlayerPrefs.GetInt("screenOrientation", 0) == 0) {
			TickerLeft.enabled = true;
			TickerRight.enabled = false;
		} else {
			TickerLeft.enabled = false;
			TickerRight.enabled = true;			
		}
		optionsEnabled = true;
	}
	
	void credits() {
		audio.Play();
		// Sets LevelSelectReturn to 0 before the credits scene is loaded.
		PlayerPrefs.SetInt("LevelSelectReturn", 0);
		setLoadingScene("CreditsAndroid", -1, false);
	}
	
	void quitGame() {
		audio.Play();
		Application.Quit();
	}
	
	/// <summary>
	/// Reverses options(): it restores the main buttons, again leaving button2 and button1Text
	/// hidden without a save, and reports the return to analytics. It does not apply the
	/// orientation setting; the back-button handler calls changeScreenOrientation right after it.
	/// </summary>
	void hideOptionsMenu() {
		mmOptionMenu.SetActive(false);
		audio.Play();
		button1.enabled = true;
		if(hasSaveFile)	button2.enabled = true;
		button3.enabled = true;
		button4.enabled = true;
		button5.enabled = true;
		button7.enabled = true;
		if(hasSaveFile) button1Text.enabled = true;
		button2Text.enabled = true;
		button3Text.enabled = true;
		button4Text.enabled = true;
		button5Text.enabled = true;
		button7Text.enabled = true;
		window.enabled = false;
		optionsEnabled = false;
		analyticsObject.GetComponent<AnalyticsWrapper>().GA_returnMainMenu();
	}

		/// <summary>
		/// Runs the intro in three stages kept in beginIsDone and returns early until stage 2, so
		/// touch handling never runs during the logo animation.
		/// </summary>
		void Update() {
		if(firstTime) {
			// Starts the theme on the first frame only; firstTime keeps it from restarting every
			// frame.
			GameObject.Find("AudioTheme").audio.Play();
			firstTime = false;
		}
		// Distances, in viewport units, that each button group is pushed down when revealed and
		// then slides back up. They are redeclared every frame and must match in both uses.
		float extraMove1 = 1.0f;
		float extraMove2 = 0.8f;
		float extraMove3 = 1.2f;
		float extraMove4 = 1.3f;
		float extraMove5 = 1.3f;
		float extraMove6 = 1.0f;
		// The logo's x scale grows at 0.7 per second, and y grows by the same step times 0.45/0.7,
		// which keeps the 0.7:0.45 ratio it snaps to. At 30 fps one step is about 0.023 in x.
		if(logo.transform.localScale.x < 0.7f && beginIsDone == 0){
			float increase = Time.deltaTime * 0.7f;
			logo.transform.localScale = new Vector3(logo.transform.localScale.x + increase, logo.transform.localScale.y + ((increase/0.70f)*0.45f), logo.transform.localScale.z);
		}
		else if(beginIsDone == 0){
			logo.transform.localScale = new Vector3(0.7f, 0.45f, logo.transform.localScale.z);
			beginIsDone = 1;
			button1.enabled = true;
			if(hasSaveFile)	button2.enabled = true;
			button3.enabled = true;
			button4.enabled = true;
			button5.enabled = true;
			button6.enabled = true;
			button7.enabled = true;
			if(hasSaveFile) button1Text.enabled = true;
			button2Text.enabled = true;
			button3Text.enabled = true;
			button4Text.enabled = true;
			button5Text.enabled = true;
			button6Text.enabled = true;
			button7Text.enabled = true;
			button1.transform.position += new Vector3(0, -extraMove1, 0);
			button2Text.transform.position += new Vector3(0, -extraMove1, 0);
			button2.transform.position += new Vector3(0, -extraMove2, 0);
			button1Text.transform.position += new Vector3(0, -extraMove2, 0);
			button3.transform.position += new Vector3(0, -extraMove3, 0);
			button5Text.transform.position += new Vector3(0, -extraMove3, 0);
			button4.transform.position += new Vector3(0, -extraMove4, 0);
			button4Text.transform.position += new Vector3(0, -extraMove4, 0);
			button5.transform.position += new Vector3(0, -extraMove5, 0);
			button3Text.transform.position += new Vector3(0, -extraMove5, 0);
			button6.transform.position += new Vector3(0, -extraMove6, 0);
			button6Text.transform.position += new Vector3(0, -extraMove6, 0);
		}
		// Update the buttons
		if(beginIsDone == 1 || beginIsDone == 2) {
			float moveVelocity = 1.3f; 
			float actualMove = Time.deltaTime * moveVelocity;
			if(totalMoveButton1 < extraMove1  && totalMoveButton1+actualMove >= extraMove1 ){
				button1.transform.position += new Vector3(0, -totalMoveButton1+extraMove1, 0);
				button2Text.transform.position += new Vector3(0, -totalMoveButton1+extraMove1, 0);
				totalMoveButton1 = 10.0f;
			}
			else if(totalMoveButton1 < extraMove1) {
				button1.transform.position += new Vector3(0, actualMove, 0);
				button2Text.transform.position += new Vector3(0, actualMove, 0);
				totalMoveButton1 += actualMove;
			}
			if(totalMoveButton2 < extraMove2  && totalMoveButton2+actualMove >= extraMove2 ){
				button2.transform.position += new Vector3(0, -totalMoveButton2+extraMove2, 0);
				button1Text.transform.position += new Vector3(0, -totalMoveButton2+extraMove2, 0);
				totalMoveButton2 = 10.0f;
			}
			else if(totalMoveButton2 < extraMove2) {
				button2.transform.position += new Vector3(0, actualMove, 0);
				button1Text.transform.position += new Vector3(0, actualMove, 0);
				totalMoveButton2 += actualMove;
			}
			if(totalMoveButton3 < extraMove3  && totalMoveButton3+actualMove >= extraMove3 ){
				button3.transform.position += new Vector3(0, -totalMoveButton3+extraMove3, 0);
				button5Text.transform.position += new Vector3(0, -totalMoveButton3+extraMove3, 0);
				totalMoveButton3 = 10.0f;
			}
			else if(totalMoveButton3 < extraMove3) {
				button3.transform.position += new Vector3(0, actualMove, 0);
				button5Text.transform.position += new Vector3(0, actualMove, 0);
				totalMoveButton3 += actualMove;
			}
			if(totalMoveButton4 < extraMove4  && totalMoveButton4+actualMove >= extraMove4 ){
				button4.transform.position += new Vector3(0, -totalMoveButton4+extraMove4, 0);
				button4Text.transform.position += new Vector3(0, -totalMoveButton4+extraMove4, 0);
				totalMoveButton4 = 10.0f;
			}
			else if(totalMoveButton4 < extraMove4) {
				button4.transform.position += new Vector3(0, actualMove, 0);
				button4Text.transform.position += new Vector3(0, actualMove, 0);
				totalMoveButton4 += actualMove;
			}
			if(totalMoveButton5 < extraMove5  && totalMoveButton5+actualMove >= extraMove5 ){
				button5.transform.position += new Vector3(0, -totalMoveButton5+extraMove5, 0);
				button3Text.transform.position += new Vector3(0, -totalMoveButton5+extraMove5, 0);
				totalMoveButton5 = 10.0f;
			}
			else if(totalMoveButton5 < extraMove5) {
				button5.transform.position += new Vector3(0, actualMove, 0);
				button3Text.transform.position += new Vector3(0, actualMove, 0);
				totalMoveButton5 += actualMove;
			}
			if(totalMoveButton6 < extraMove6  && totalMoveButton6+actualMove >= extraMove6 ){
				button6.transform.position += new Vector3(0, -totalMoveButton6+extraMove6, 0);
				button6Text.transform.position += new Vector3(0, -totalMoveButton6+extraMove6, 0);
				totalMoveButton6 = 10.0f;
			}
			else if(totalMoveButton6 < extraMove6) {
				button6.transform.position += new Vector3(0, actualMove, 0);
				button6Text.transform.position += new Vector3(0, actualMove, 0);
				totalMoveButton6 += actualMove;
			}
		}

		// The logo rises from 0.5 to 0.767 at 0.7 units per second, which takes about 0.38 s, and
		// then stage 2 begins. Button groups need up to 1.3/1.3 = 1 s to slide, so they may still
		// be moving when touches start being accepted.
		if(logo.transform.position.y < 0.767f && beginIsDone == 1){
			logo.transform.position += new Vector3(0, Time.deltaTime * 0.7f, 0);
		}
		else if(beginIsDone == 1){
			beginIsDone = 2;
			logo.transform.position = new Vector3(logo.transform.position.x, 0.767f, logo.transform.position.z);
		}
		if(beginIsDone != 2) {
			return;
		}
		// Each touch is handled on its own. Began only gives press feedback, and an action fires
		// on Ended if the finger is still over the element.
		for (var i = 0; i < Input.touchCount; ++i) {
			Touch touch = Input.GetTouch(i);
			Vector2 touchPos = new Vector2(touch.position.x, touch.position.y);
			
			switch (touch.phase) {
			case TouchPhase.Began:
				// The main-button checks form one else-if chain, so only the first hit element in
				// this order shrinks. Disabled buttons are skipped through their enabled flag,
				// which is how buttons hidden behind the options panel stop reacting.
				if(!confirmDialog) {
					if(button1.enabled && button1.HitTest(touchPos)) {
						button1.transform.localScale = new Vector3(button1.transform.localScale.x - 0.05f, button1.transform.localScale.y - 0.05f, button1.transform.localScale.z);	
					} else if(button2.enabled && button2.HitTest(touchPos)) {
						button2.transform.localScale = new Vector3(button2.transform.localScale.x - 0.05f, button2.transform.localScale.y - 0.05f, button2.transform.localScale.z);	
					} else if(button3.enabled && button3.HitTest(touchPos)) {
						button3.transform.localScale = new Vector3(button3.transform.localScale.x - 0.05f, button3.transform.localScale.y - 0.05f, button3.transform.localScale.z);	
					} else if(button4.enabled && button4.HitTest(touchPos)) {
						button4.transform.localScale = new Vector3(button4.transform.localScale.x - 0.05f, button4.transform.localScale.y - 0.05f, button4.transform.localScale.z);	
					} else if(button5.enabled && button5.HitTest(touchPos)) {
						button5.transform.localScale = new Vector3(button5.transform.localScale.x - 0.05f, button5.transform.localScale.y - 0.05f, button5.transform.localScale.z);	
					} else if(button6.enabled && button6.HitTest(touchPos)) {
						button6.transform.localScale = new Vector3(button6.transform.localScale.x - 0.02f, button6.transform.localScale.y - 0.02f, button6.transform.localScale.z);	
					}
					if(optionsEnabled) {
						if(backButton.HitTest(touchPos)) {
							backButton.transform.localScale = new Vector3(backButton.transform.localScale.x - 0.04f, backButton.transform.localScale.y - 0.04f, backButton.transform.localScale.z);	
						} else if(resetButton.HitTest(touchPos)) {
							resetButton.transform.localScale = new Vector3(resetButton.transform.localScale.x - 0.03f, resetButton.transform.localScale.y - 0.03f, resetButton.transform.localScale.z);	
						}
					}		
					if(optionsEnabled) {
						// Each option is a radio-style pair. Tapping the unselected side (its box
						// or its label) flips both Tickers and writes 1 or 0 to PlayerPrefs, while
						// tapping the side already selected does nothing because of the enabled
						// check. Unlike buttons, tick changes take effect on Began.
						if((tickEnable.HitTest(touchPos) || tickTxtEnable.HitTest(touchPos)) && !TickerEnable.enabled) {
							TickerEnable.enabled = !TickerEnable.enabled;
							TickerDisable.enabled = !TickerDisable.enabled;
							PlayerPrefs.SetInt("avoidDoubleTouching", 1);
						} else if((tickDisable.HitTest(touchPos) || tickTxtDisable.HitTest(touchPos)) && !TickerDisable.enabled) {
							TickerEnable.enabled = !TickerEnable.enabled;
							TickerDisable.enabled = !TickerDisable.enabled;
							PlayerPrefs.SetInt("avoidDoubleTouching", 0);
						} else if((tickShow.HitTest(touchPos) || tickTxtShow.HitTest(touchPos)) && !TickerShow.enabled) {
							TickerShow.enabled = !TickerShow.enabled;
							TickerHide.enabled = !TickerHide.enabled;
							PlayerPrefs.SetInt("showPauseButton", 1);
						} else if((tickHide.HitTest(touchPos) || tickTxtHide.HitTest(touchPos)) && !TickerHide.enabled) {
							TickerHide.enabled = !TickerHide.enabled;
							TickerShow.enabled = !TickerShow.enabled;
							PlayerPrefs.SetInt("showPauseButton", 0);
						} else if((tickLeft.HitTest(touchPos) || tickTxtLeft.HitTest(touchPos)) && !TickerLeft.enabled) {
							TickerLeft.enabled = !TickerLeft.enabled;
							TickerRight.enabled = !TickerRight.enabled;
							PlayerPrefs.SetInt("screenOrientation", 0);
						} else if((tickRight.HitTest(touchPos) || tickTxtRight.HitTest(touchPos)) && !TickerRight.enabled) {
							TickerLeft.enabled = !TickerLeft.enabled;
							TickerRight.enabled = !TickerRight.enabled;
							PlayerPrefs.SetInt("screenOrientation", 1);
						}
					}
				}else {
					// While the dialog is open, only Yes and No give press feedback.
					if(confirmYesButton.HitTest(touchPos)) {
						confirmYesButton.transform.localScale = new Vector3(confirmYesButton.transform.localScale.x - 0.05f, confirmYesButton.transform.localScale.y - 0.05f, confirmYesButton.transform.localScale.z);	
					} else if(confirmNoButton.HitTest(touchPos)) {
						confirmNoButton.transform.localScale = new Vector3(confirmNoButton.transform.localScale.x - 0.05f, confirmNoButton.transform.localScale.y - 0.05f, confirmNoButton.transform.localScale.z);	
					}
				}
				break;
			case TouchPhase.Ended:
				if(!confirmDialog) {
					// This is the same chain as on Began, with button7 added here only, so button7
					// gets no press shrink. It loads the level scene with useSandbox set.
					if(button1.enabled && button1.HitTest(touchPos)) {
						wantNewGame();
					} else if(button2.enabled && button2.HitTest(touchPos)) {
						continueGame();
					} else if(button3.enabled && button3.HitTest(touchPos)) {
						quitGame();
					} else if(button4.enabled && button4.HitTest(touchPos)) {
						options();
					} else if(button5.enabled && button5.HitTest(touchPos)) {
						credits();
					} else if(button6.enabled && button6.HitTest(touchPos)) {
						Application.OpenURL("market://details?id=com.ZenreZaEntertainment.THOB.paid");
					} else if(button7.enabled && button7.HitTest(touchPos)) {
						setLoadingScene("Level1Android", -1, false, true);
					} 
					// Back closes the panel and then applies the saved orientation. Reset only
					// opens the confirmation dialog; nothing is cleared until Yes is released.
					if(optionsEnabled) {
						if(backButton.HitTest(touchPos)) {
							hideOptionsMenu();
							changeScreenOrientation();
						} else if(resetButton.HitTest(touchPos)) {
							audio.Play();
							wantResetSettings();
						}
					}
				}else {
					if(confirmYesButton.HitTest(touchPos)) {
						// Case 1 wipes all PlayerPrefs, including the three options, closes the
						// dialog and calls options() again so the ticks show the defaults; that
						// call raises the options analytics event and click sound again. Case 2
						// runs newGame, which deletes the save and replaces the scene.
						switch (confirmType) {
						case 1:
							resetButton.audio.Play();
							PlayerPrefs.DeleteAll();
							confirmDialog = false;
							confirmationDialog.SetActive(false);
							options();
							break;
						case 2:
							audio.Play();
							newGame();
							break;
						}
					} else if(confirmNoButton.HitTest(touchPos)) {
						audio.Play();
						confirmDialog = false;
						confirmationDialog.SetActive(false);
					}	
				}
				// Every Ended touch restores all press-shrunk elements to fixed rest scales,
				// whatever was touched, so a press that slides off its button still springs back.
				// If an element's size is changed in the scene, these values must change too.
				button1.transform.localScale = new Vector3(0.28f, 0.2f, button1.transform.localScale.z);	
				button2.transform.localScale = new Vector3(0.28f, 0.2f, button2.transform.localScale.z);	
				button3.transform.localScale = new Vector3(0.28f, 0.2f, button3.transform.localScale.z);	
				button4.transform.localScale = new Vector3(0.28f, 0.2f, button4.transform.localScale.z);	
				button5.transform.localScale = new Vector3(0.28f, 0.2f, button5.transform.localScale.z);
				button6.transform.localScale = new Vector3(0.10f, 0.13f, button6.transform.localScale.z);	
				backButton.transform.localScale = new Vector3(0.22f, 0.17f, backButton.transform.localScale.z);	
				resetButton.transform.localScale = new Vector3(0.13f, 0.11f, resetButton.transform.localScale.z);	
				confirmYesButton.transform.localScale = new Vector3(0.25f, 0.22f, confirmYesButton.transform.localScale.z);	
				confirmNoButton.transform.localScale = new Vector3(0.25f, 0.22f, confirmNoButton.transform.localScale.z);	
				break;
			}
		}
	}
	
	/// <summary>
	/// Opens the dialog for a settings reset. The wipe itself happens only when Yes is released
	/// with confirmType 1.
	/// </summary>
	public void wantResetSettings() {
		confirmationDialog.SetActive(true);
		confirmDialog = true;
		confirmType = 1;
		questionText.text = "Are   you   sure   you   want   to  \nreset   your   personal   settings?";
	}
	
	/// <summary>
	/// Starts directly when there is no save. Otherwise it asks first and leaves newGame to the Yes
	/// handler with confirmType 2, querying SavedGameData again rather than using the cached
	/// hasSaveFile.
	/// </summary>
	public void wantNewGame() {
		if(!(SavedGameData.doesSaveFileExists())) {
			newGame();
		}else {
			confirmationDialog.SetActive(true);
			confirmDialog = true;
			confirmType = 2;
			questionText.text = "Are   you   sure   you   want   to  \nerase   your   previous   save   file   and  \nstart   a   new   one  ?";
		}
	}
	
	/// <summary>
	/// Maps the stored setting to a landscape side: 0 or a missing key gives LandscapeLeft, and any
	/// other value gives LandscapeRight.
	/// </summary>
	void changeScreenOrientation() {
		if(PlayerPrefs.GetInt("screenOrientation", 0) == 0) {
			Screen.orientation = ScreenOrientation.LandscapeLeft;
		} else{
			Screen.orientation = ScreenOrientation.LandscapeRight;
		}
	}
	
	/// <summary>
	/// Writes the target scene, level number and ad flag onto the LoadingData of _LOADING, stores
	/// sandbox use in PlayerPrefs, and marks _LOADING to survive scene loads before opening the
	/// Loading scene, so those values reach that scene. Each call looks _LOADING up anew; num
	/// defaults to -1, and every caller here passes -1.
	/// </summary>
	void setLoadingScene(string name, int num = -1, bool showAds = false, bool sandboxUse = false) {
		GameObject.Find("_LOADING").GetComponent<LoadingData>().levelName = name;
		GameObject.Find("_LOADING").GetComponent<LoadingData>().levelNum = num;
		GameObject.Find("_LOADING").GetComponent<LoadingData>().showAd = showAds;
		PlayerPrefs.SetInt("useSandbox", sandboxUse ? 1 : 0);
		DontDestroyOnLoad(GameObject.Find("_LOADING"));
		Application.LoadLevel("Loading");	
	}	
}
