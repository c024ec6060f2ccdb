/*
 * Builds and drives an on-screen HUD and touch-control overlay made of GUITexture and GUIText
 * children of a "GUICamera" object, and also handles pausing and resuming. Start lays out pixel
 * rectangles from the screen size, with the touch-control rects read from PlayerPrefs through
 * loadRect when they were saved. repositionControls then hands the control rects to PIC and calls
 * setAllGUICamera, which turns every pixel rect into a viewport position and scale through
 * convertSizeGUI. Each Update polls pause input and the deferred tryPauseGame/tryResumeGame flags,
 * animates button presses and the slide-in counters, and refreshes lives, boss lives and the timer
 * in showGUIScreen. Pause state is kept in gamePaused together with Time.timeScale and
 * AudioListener.pause, which pauseTheGame and resumeGame always change together.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUICamera : MonoBehaviour
{
	private CharacterMotor CM;
	private PlatformInputController PIC;
	private CollectingStuff CF;
	
	private FixedCameraMovement FCM;
	
	private TimerKill TK;

	/// <summary>
	/// Set only by pauseTheGame and resumeGame, and each returns early when the flag already
	/// matches, so repeated calls neither replay the click sound nor overwrite mainAudioWasPlaying.
	/// </summary>
	public bool gamePaused = false;
	/// <summary>
	/// Both sources get ignoreListenerPause in Start so they can still be heard while
	/// AudioListener.pause is true during the pause menu.
	/// </summary>
	public AudioSource menuClick, menuCloseClick;
	/// <summary>
	/// Last notes count seen; Update rebuilds amountNotesStr only when the source value differs,
	/// instead of calling ToString every frame.
	/// </summary>
	private float oldAmountNotes;
	private float oldAmountPedalUps;
	private GameObject player;
	private float MVolume;
	private GameObject audioTheme;
	/// <summary>
	/// Font size for the two counter labels, the shorter screen side divided by 13.45: a 720 px
	/// short side gives (int)53.5 = 53.
	/// </summary>
	private int normalGUITextFontSize;
	/// <summary>
	/// Captured by pauseTheGame and read by resumeGame to decide whether the theme restarts.
	/// </summary>
	private bool mainAudioWasPlaying;
	private GameObject pauseGameGUI;
	private int bukuLivesFontSize;
	private int bossLivesFontSize;
	private int timerFontSize;
	
	public List<Texture2D> skillsTextures;
	
	public Texture2D joypadMove;
	/// <summary>
	/// Touch-control rects are in pixels with a top-left origin; convertSizeGUI converts them for
	/// display, and PIC receives them unconverted through initJoypad.
	/// </summary>
	public Rect joypadMoveRect = new Rect();
	public Rect joypadStickRect = new Rect();
	
	public Texture2D joypadJump;
	public Rect joypadJumpRect = new Rect();
	
	public Texture2D joypadAttack;
	public Rect joypadAttackRect = new Rect();

	public Rect throwPartnerRect = new Rect();
	public Rect pauseButtonRect = new Rect();
	public Texture2D throwPartnerTex;

	private ControllingStuff CS = null;
	
	
	private int currentColor;
	private bool toggleValue;
	private float sliderValue;
	
	public bool usingBossGUI = false;
	public int bossIndex = 0;
	private bool newMovementMode;

	/// <summary>
	/// Pixel rectangles with a top-left origin, built once in Start from Screen.width and
	/// Screen.height; the boss rects are only assigned when usingBossGUI is true.
	/// </summary>
	private Rect notesLabelRect,notesTextureRect,
	pedalUpLabelRect,pedalUpTextureRect,headTextureRect,firstLifeRect,
	secondLifeRect,thirdLifeRect, portraitBukuRect,bukuLivesRect,
	portraitBossRect,bossLivesRect,bossHeadTextureRect,timerRect,
	life1BossRect,life2BossRect,life3BossRect;

	public Texture2D noteGUI,clefLifeGUI,clefDeadGUI,headGUI,PUGUI;
	public Font hubFont;
	public Texture2D characterPortrait;

	/// <summary>
	/// Requests from tryResumeGame and tryPauseGame, consumed by the next Update; each flag is
	/// cleared before it is acted on, and Update returns right after.
	/// </summary>
	private bool shouldResumeGame = false,shouldPauseGame = false;
	
	GUITexture moveGUI,attackGUI,jumpGUI,stickGUI,throwGUI;
	GUIText notesLabelGUI;
	GUITexture notesGUI, pedalupGUI;
	GUIText pedalupLabelGUI,TimerGUI;
	
	GUITexture headBukuGUI, life1GUI, life2GUI, life3GUI, life1DeadGUI, 
	life2DeadGUI, life3DeadGUI, life1BossGUI, life2BossGUI, life3BossGUI, 
	life1DeadBossGUI, life2DeadBossGUI, life3DeadBossGUI,
	portraitBukuGUI, pauseGUI, portraitBossGUI;

	GUIText bossLivesGUI;
	GUITexture headBossGUI;
	public Texture2D bossHeadGUI,bossPortraitGUI,specLifeBossGUI,specDeadBossGUI;
	private Texture2D pauseButtonTex;
	
	GUIText bukuLivesGUI;

	/// <summary>
	/// When false, Update skips showGUIScreen, so the HUD keeps whatever enabled state it last had.
	/// </summary>
	public bool showGUI = true;
	
	public Color hubColor = new Color(0.98f, 0.51f, 0.00f);
	
	public Color menuSelectedColor = new Color(238, 118, 000);

	/// <summary>
	/// When false, Start deactivates the notes and pedal-up icons and labels entirely.
	/// </summary>
	public bool showCollects = true;

	/// <summary>
	/// When true, the notes counter shows SavedGameData's total, the pedal-up counter is
	/// deactivated, and both slide-in animations are refused.
	/// </summary>
	public bool showTotals;

	/// <summary>
	/// Resting viewport positions captured in Start before the counters are moved off screen to y =
	/// 1.3; the slide animations travel between 1.3 and these positions.
	/// </summary>
	private Vector3 normalNotesGUIPos, normalNotesLabelPos, normalPedalUpsGUIPos, normalPedalUpsLabelPos;
	private bool notesAreShowing, pedalupsAreShowing;
	/// <summary>
	/// Seconds a counter has rested at its normal position; once it exceeds 2 the counter slides
	/// back out.
	/// </summary>
	private float totalWaitTime, totalWaitTime2;
	/// <summary>
	/// Mirrors the showPauseButton preference and gates both touch hit-testing and re-enabling of
	/// the pause button.
	/// </summary>
	private bool showingPause;
	private GameObject countDownObject;

	private string bukuLivesLANG = "Buku";
	private string amountNotesStr = "0";
	private string amountPedalUpsStr = "0";

	/// <summary>
	/// Button scale from before its pressed shrink; Vector3.zero means the button is not currently
	/// shrunk, which lets Update shrink it once per press and restore it once on release.
	/// </summary>
	private Vector3 saveJumpSize = Vector3.zero;
	private Vector3 saveAttackSize = Vector3.zero;
	
	private GameObject bossObject;
	
	private ShopBehaviour SB;

	void Start()
	{	
		// Start assumes an object tagged Player with these components and an object named
		// Controller exist, since CS is used for every child lookup below.
		CM = GameObject.FindGameObjectWithTag ("Player").GetComponent<CharacterMotor> ();
		CF = GameObject.FindGameObjectWithTag("Player").GetComponent<CollectingStuff>();
		CS = GameObject.Find("Controller").GetComponent<ControllingStuff>();
		PIC = GameObject.FindWithTag("Player").GetComponent<PlatformInputController>();

		// TimerKill is optional: when it is absent TK stays null and showGUIScreen keeps the timer
		// text hidden.
		if(GameObject.FindGameObjectWithTag("Player").GetComponent<TimerKill>()){
			TK = GameObject.FindGameObjectWithTag("Player").GetComponent<TimerKill>();
		}

		// SB is only looked up in the level-select scene; elsewhere it stays null, which the pause
		// check in Update treats as no shop being open.
		if(Application.loadedLevelName == "LevelSelect"){
			SB = GameObject.Find("Shop").GetComponent<ShopBehaviour>();
		}
		
		player = GameObject.FindWithTag("Player");
		
		audioTheme = GameObject.Find("AudioTheme");

		pauseGameGUI = GameObject.Find("pauseGameGUI");

		countDownObject = GameObject.Find("CountDown");

		// Scaled to the shorter screen side with integer division: a 1080 px short side gives
		// 1080/35 = 30.
		bukuLivesFontSize = Mathf.Min(Screen.width,Screen.height)/35;

		timerFontSize = Mathf.Min(Screen.width,Screen.height)/30;
		
		//Change FontSize based on the size of the screen
		menuClick.ignoreListenerPause = true;
		menuCloseClick.ignoreListenerPause = true;

		normalGUITextFontSize = (int)(Mathf.Min(Screen.width,Screen.height)/13.45f);
		
		if(Application.systemLanguage == SystemLanguage.Chinese){
			player.GetComponent<CharacterMotor>().enabled = false;
			Destroy(pauseGameGUI);
		}
		
		//UNITY'S WAY
		notesLabelRect = new Rect(Screen.width - Screen.width/11,Screen.height/20,Screen.width,Screen.height);
		// Counter icons are anchored to the right edge: at 1920 px wide the notes icon starts at
		// 1920 - 384 = 1536 and is about 202 px wide, while the pedal-up icon starts at about 1920
		// - 686 = 1234.
		notesTextureRect = new Rect(Screen.width - Screen.width/5, Screen.height/40, (Screen.width/9.5f),(Screen.height/6.5f));
			
		pedalUpLabelRect = new Rect(Screen.width - Screen.width/4.3f , Screen.height/20,Screen.width,Screen.height);
		pedalUpTextureRect = new Rect(Screen.width - Screen.width/2.8f, Screen.height/40, (Screen.width/9.5f),(Screen.height/6.5f));

		headTextureRect = new Rect(Screen.width/27, Screen.height/22, Screen.width/13, Screen.height/5.7f);

		// Life icons step right by Screen.width/35 each: at 1920 wide, 192 plus 54, 108 and 162
		// gives x values of 246, 300 and 354 (both divisions are integer).
		firstLifeRect = new Rect(Screen.width/10 + 1*(Screen.width/35), Screen.height/8.5f, Screen.width/21, Screen.height/10);
		secondLifeRect = new Rect(Screen.width/10 + 2*(Screen.width/35), Screen.height/8.5f, Screen.width/21, Screen.height/10);
		thirdLifeRect = new Rect(Screen.width/10 + 3*(Screen.width/35), Screen.height/8.5f, Screen.width/21, Screen.height/10);

		portraitBukuRect = new Rect(Screen.width/57,Screen.height/40,Screen.width/3.7f,Screen.height/4.5f);
		bukuLivesRect = new Rect(Screen.width/5.5f,Screen.height/15,Screen.width/7.93f,Screen.height/5.38f);

		// The timer sits ten steps along the same row: 192 + 10*54 = 732 at 1920 wide.
		timerRect = new Rect(Screen.width/10 + 10*(Screen.width/35), Screen.height/12f, Screen.width/5, Screen.height/10);

		throwPartnerRect = new Rect(Screen.width - Screen.width/7, Screen.height - Screen.height/2.5f, Screen.width/8.26f,Screen.height/4.2f);

		// Centres the pause button horizontally: at 1920 wide its width is about 116.4, so x = 960
		// - 58.2 = 901.8 at the top edge.
		pauseButtonRect = new Rect(Screen.width/2 - (Screen.width/16.5f)/2, 0,Screen.width/16.5f,Screen.height/11.5f);
		
		// controlsLoad must run before repositionControls further down, which passes the rects it
		// fills to PIC.
		controlsLoad();
	
		//Other vars and Computations
		if(usingBossGUI){
			bossObject = GameObject.Find("Boss");

			// The negative width makes the rect extend leftwards from near the right edge, so
			// convertSizeGUI gives the boss portrait a negative x scale centred left of x.
			portraitBossRect = new Rect(Screen.width - Screen.width/57, Screen.height/40, -Screen.width/3.7f, Screen.height/4.5f);
			bossLivesRect = new Rect(Screen.width - Screen.width/7 - Screen.width/7.93f, Screen.height/20, Screen.width/7.93f, Screen.height/5.38f);
		
			// bossHeadTextureRect is left unassigned for any bossIndex outside 0 to 2.
			switch(bossIndex){
				case 0:
					bossHeadTextureRect = new Rect(Screen.width - Screen.width/35 - (Screen.width/11), Screen.height/20, Screen.width/11,Screen.height/6.5f);
					break;

				case 1:
					bossHeadTextureRect = new Rect(Screen.width - Screen.width/35 - (Screen.width/11), Screen.height/20, Screen.width/11,Screen.height/6.5f);
					break;

				case 2:
					bossHeadTextureRect = new Rect(Screen.width - Screen.width/35 - (Screen.width/11), Screen.height/20, Screen.width/11,Screen.height/6.5f);
					break;
			}

			// Boss life icons run right to left: at 1920 wide, with 91, 160 and 87 from the
			// integer divisions, life1 is at 1582, life2 at 1495 and life3 at 1408.
			life1BossRect = new Rect(Screen.width - Screen.width/21 - (Screen.width/12 + 1*(Screen.width/22)), Screen.height/8.5f, Screen.width/25, Screen.height/10);
			life2BossRect = new Rect(Screen.width - Screen.width/21 - (Screen.width/12 + 2*(Screen.width/22)), Screen.height/8.5f, Screen.width/25, Screen.height/10);
			life3BossRect = new Rect(Screen.width - Screen.width/21 - (Screen.width/12 + 3*(Screen.width/22)), Screen.height/8.5f, Screen.width/25, Screen.height/10);	
		}
		
		#region GUITextures load
		// Every HUD element is fetched by name under the GUICamera object through CS.getChildNum,
		// and .guiTexture or .guiText is read straight from the result, so each named child must
		// exist.
		GameObject GUILoadGO = GameObject.Find("GUICamera");

		moveGUI = CS.getChildNum(GUILoadGO.transform,"Move").guiTexture;
		stickGUI = CS.getChildNum(GUILoadGO.transform,"Stick").guiTexture;
		throwGUI = CS.getChildNum(GUILoadGO.transform,"Throw").guiTexture;
		// Starts hidden; showGUIScreen enables it only while basic controls are not shown.
		throwGUI.enabled = false;
		attackGUI = CS.getChildNum(GUILoadGO.transform,"Attack").guiTexture;
		jumpGUI = CS.getChildNum(GUILoadGO.transform,"Jump").guiTexture;
		notesGUI = CS.getChildNum(GUILoadGO.transform,"Notes").guiTexture;
		pedalupGUI = CS.getChildNum(GUILoadGO.transform,"PedalUp").guiTexture;
		notesLabelGUI = CS.getChildNum(GUILoadGO.transform,"NotesLabel").guiText;
		notesLabelGUI.fontSize = normalGUITextFontSize;
		notesLabelGUI.font = hubFont;
		pedalupLabelGUI = CS.getChildNum(GUILoadGO.transform,"PedalUpLabel").guiText;
		pedalupLabelGUI.fontSize = normalGUITextFontSize;
		pedalupLabelGUI.font = hubFont;
		pauseGUI = CS.getChildNum(GUILoadGO.transform,"Pause").guiTexture;
		
		life1GUI = CS.getChildNum(GUILoadGO.transform,"Life1").guiTexture;
		life2GUI = CS.getChildNum(GUILoadGO.transform,"Life2").guiTexture;
		life3GUI = CS.getChildNum(GUILoadGO.transform,"Life3").guiTexture;
		life1DeadGUI = CS.getChildNum(GUILoadGO.transform,"Life1Dead").guiTexture;
		life2DeadGUI = CS.getChildNum(GUILoadGO.transform,"Life2Dead").guiTexture;
		life3DeadGUI = CS.getChildNum(GUILoadGO.transform,"Life3Dead").guiTexture;
		
		// The timer label uses the same hub font but its own size, the short screen side divided
		// by 30.
		TimerGUI = CS.getChildNum(GUILoadGO.transform,"Timer").guiText;
		TimerGUI.fontSize = timerFontSize;
		TimerGUI.font = hubFont;
		
		//Others
		headBukuGUI = CS.getChildNum(GUILoadGO.transform,"HeadBuku").guiTexture;
		bukuLivesGUI = CS.getChildNum(GUILoadGO.transform,"BukuLives").guiText;
		portraitBukuGUI = CS.getChildNum(GUILoadGO.transform,"PortraitBuku").guiTexture;
		
		// Boss elements are only fetched when usingBossGUI is true; otherwise they stay null, and
		// every boss path below and in showGUIScreen checks the same flag.
		if(usingBossGUI){
			headBossGUI = CS.getChildNum(GUILoadGO.transform,"HeadBoss").guiTexture;
			bossLivesGUI = CS.getChildNum(GUILoadGO.transform,"BossLives").guiText;
			portraitBossGUI = CS.getChildNum(GUILoadGO.transform,"PortraitBoss").guiTexture;
		
			//Lives
			life1BossGUI = CS.getChildNum(GUILoadGO.transform,"Life1Boss").guiTexture;
			life2BossGUI = CS.getChildNum(GUILoadGO.transform,"Life2Boss").guiTexture;
			life3BossGUI = CS.getChildNum(GUILoadGO.transform,"Life3Boss").guiTexture;
			life1DeadBossGUI = CS.getChildNum(GUILoadGO.transform,"Life1DeadBoss").guiTexture;
			life2DeadBossGUI = CS.getChildNum(GUILoadGO.transform,"Life2DeadBoss").guiTexture;
			life3DeadBossGUI = CS.getChildNum(GUILoadGO.transform,"Life3DeadBoss").guiTexture;

			switch(bossIndex){
				case 0:
					bossLivesFontSize = Mathf.Min(Screen.width,Screen.height)/35;
					break;

				case 1:
					bossLivesFontSize = Mathf.Min(Screen.width,Screen.height)/35;
					break;

				case 2:
					bossLivesFontSize = Mathf.Min(Screen.width,Screen.height)/35;
					break;

			}
		}
		#endregion
		
		// Decides which stick rect showGUIScreen follows for the move sprite each frame.
		newMovementMode = CS.isNewMovementMode();
		
		// Needs the rects from controlsLoad and all the GUI handles loaded above, because it ends
		// in setAllGUICamera.
		repositionControls();
		
		//GUI for Shortened Version (3 lives-->2 lives)
		if(CM.getPlayModeDiff() == 1){			
			// Only the third icons are hidden here; showGUIScreen leaves them untouched in cases 0
			// to 3 whenever getPlayModeDiff() is 1, so they stay off.
			life3GUI.enabled = false;
			life3DeadGUI.enabled = false;
		}
		
		//Turn off the Notes and PedalUp from the GUI
		if(!showCollects){
			pedalupGUI.gameObject.SetActive(false);
			notesGUI.gameObject.SetActive(false);
			notesLabelGUI.gameObject.SetActive(false);
			pedalupLabelGUI.gameObject.SetActive(false);
		}
		
		//Remove Pedalups when showTotals is active
		if(showTotals){			
			pedalupLabelGUI.gameObject.SetActive(false);
			pedalupGUI.gameObject.SetActive(false);
		}
		
		//showPauseButton
		if(PlayerPrefs.GetInt("showPauseButton",1) == 0){
			showingPause = false;
			pauseGUI.enabled = false;
		}else{
			showingPause = true;
			
			if(Application.loadedLevelName == "Boss1Android"){
				pauseGUI.enabled = false;
			}else{
				pauseGUI.enabled = true;
			}
		}
		
		// The resting positions must be captured before the counters move to y = 1.3; each label
		// keeps its original vertical gap, so an icon resting at 0.9 with its label at 0.85 puts
		// the label at 1.25.
		normalNotesGUIPos = notesGUI.transform.position;
		normalNotesLabelPos = notesLabelGUI.transform.position;
		normalPedalUpsGUIPos = pedalupGUI.transform.position;
		normalPedalUpsLabelPos = pedalupLabelGUI.transform.position;
		
		notesGUI.transform.position = new Vector3(notesGUI.transform.position.x, 1.3f, notesGUI.transform.position.z);
		notesLabelGUI.transform.position = new Vector3(notesLabelGUI.transform.position.x,
			                                          notesGUI.transform.position.y - (normalNotesGUIPos.y - normalNotesLabelPos.y),
			                                          notesLabelGUI.transform.position.z);
		
		pedalupGUI.transform.position = new Vector3(pedalupGUI.transform.position.x, 1.3f, pedalupGUI.transform.position.z);
		pedalupLabelGUI.transform.position = new Vector3(pedalupLabelGUI.transform.position.x,
			                                           pedalupGUI.transform.position.y - (normalPedalUpsGUIPos.y - normalPedalUpsLabelPos.y),
			                                           pedalupLabelGUI.transform.position.z);
		
		//Finish Up
		Screen.showCursor = false;		
	}
	
	/// <summary>
	/// Restores the jump, attack and move-pad rects from PlayerPrefs, falling back to screen-scaled
	/// defaults, then derives the stick rect and move sensitivity from the move pad.
	/// </summary>
	public void controlsLoad(){
		float minSize = Mathf.Min(Screen.height,Screen.width);

		//JoyStick restore	
		joypadMoveRect = loadRect("joypadMoveRect", new Rect(Screen.width/11.5f,
		                                                     Screen.height - Screen.height/2f,
		                                                     minSize/3.22f,minSize/3.22f));

		// The stick is the move pad shrunk by 40% and re-centred: a 300 px pad gives a 180 px
		// stick offset by 60 px on each axis.
		joypadStickRect = joypadMoveRect;
		joypadStickRect.width = joypadStickRect.width - joypadStickRect.width/2.5f;
		joypadStickRect.height = joypadStickRect.height - joypadStickRect.height/2.5f;
		joypadStickRect.x += joypadMoveRect.width/2.5f/2;
		joypadStickRect.y += joypadMoveRect.height/2.5f/2;

		// The sensitivity scales with the pad width: 300 * 2.55 * 0.133 = 101.745, rounded to 102.
		int newValue = (int)Mathf.Round(joypadMoveRect.width*2.55f*0.133f);
		
		PIC.updateMoveSensitivity(newValue);
		
		//JoyStick restore	
		joypadJumpRect = loadRect("joypadJumpRect", new Rect(Screen.width - Screen.width/7,
		                                                     Screen.height - Screen.height/2.5f,
		                                                     Screen.width/8.26f,Screen.height/4.2f));
		
		//JoyStick restore	
		joypadAttackRect = loadRect("joypadAttackRect", new Rect(Screen.width - Screen.width/3.5f,
		                                                         Screen.height - Screen.height/2.5f,
		                                                         Screen.width/8.26f,Screen.height/4.2f));
	}
	
	/// <summary>
	/// Pushes every pixel rect onto its GUI element, also assigning textures and label text; the
	/// counter labels are reset to "0" here and showGUIScreen writes the real counts each frame.
	/// </summary>
	public void setAllGUICamera(){
		// Both joypad sprites take their rects from PIC so they match what PIC received in
		// initJoypad; the move sprite is also shifted by the current stickMove.
		convertSizeGUI(stickGUI,joypadMove,PIC.getJoypadMoveRect());
		convertSizeGUI(moveGUI,joypadMove,addVector2(PIC.getJoypadStickRect(), -(PIC.stickMove)));
		
		convertSizeGUI(attackGUI,joypadAttack,joypadAttackRect);
	
		convertSizeGUI(jumpGUI,joypadJump,joypadJumpRect);

		convertSizeGUI(notesGUI,noteGUI,notesTextureRect);

		convertSizeGUI(pedalupGUI,PUGUI,pedalUpTextureRect);

		convertSizeGUI(notesLabelGUI,"0",notesLabelRect);
		
		convertSizeGUI(pedalupLabelGUI,"0",pedalUpLabelRect);
		
		convertSizeGUI(life1GUI,clefLifeGUI,firstLifeRect);
		convertSizeGUI(life2GUI,clefLifeGUI,secondLifeRect);
		convertSizeGUI(life3GUI,clefLifeGUI,thirdLifeRect);
		
		convertSizeGUI(life1DeadGUI,clefDeadGUI,firstLifeRect);
		convertSizeGUI(life2DeadGUI,clefDeadGUI,secondLifeRect);
		convertSizeGUI(life3DeadGUI,clefDeadGUI,thirdLifeRect);
		
		convertSizeGUI(headBukuGUI,headGUI,headTextureRect);

		bukuLivesGUI.fontSize = bukuLivesFontSize;
		convertSizeGUI(bukuLivesGUI,bukuLivesLANG,bukuLivesRect);
	
		convertSizeGUI(portraitBukuGUI,characterPortrait,portraitBukuRect);

		convertSizeGUI(throwGUI,throwPartnerTex,throwPartnerRect);

		// Passes the pause element's own texture back, so only its position and scale change.
		convertSizeGUI(pauseGUI,(Texture2D)pauseGUI.texture,pauseButtonRect);
		
		// The boss label text depends on bossIndex; any other index leaves the text unchanged.
		if(usingBossGUI){
			bossLivesGUI.fontSize = bossLivesFontSize;
			
			convertSizeGUI(headBossGUI,bossHeadGUI,bossHeadTextureRect);	

			switch(bossIndex){
				case 0:
					convertSizeGUI(bossLivesGUI,"Boa Boa",bossLivesRect);
					break;

				case 1:
					convertSizeGUI(bossLivesGUI,"Woodwhacker",bossLivesRect);
					break;

				case 2:
					convertSizeGUI(bossLivesGUI,"Gorouch",bossLivesRect);
					break;

				default:
					break;
			}

			convertSizeGUI(portraitBossGUI,bossPortraitGUI,portraitBossRect);
			
			//Boss Life Stuff
			convertSizeGUI(life1BossGUI,specLifeBossGUI,life1BossRect);
			convertSizeGUI(life2BossGUI,specLifeBossGUI,life2BossRect);
			convertSizeGUI(life3BossGUI,specLifeBossGUI,life3BossRect);
			
			convertSizeGUI(life1DeadBossGUI,specDeadBossGUI,life1BossRect);
			convertSizeGUI(life2DeadBossGUI,specDeadBossGUI,life2BossRect);
			convertSizeGUI(life3DeadBossGUI,specDeadBossGUI,life3BossRect);	
		}
	}
	
	/// <summary>
	/// Clears the stick offset, hands the current rects to PIC, then lays the HUD out again, so
	/// input areas and visuals stay in step after any joypad rect changes.
	/// </summary>
	public void repositionControls(){
		PIC.stickMove = Vector2.zero;
		PIC.initJoypad(joypadStickRect,
		               joypadMoveRect,
		               joypadJumpRect,
		               joypadAttackRect,
		               headTextureRect,
		               pedalUpTextureRect,
		               throwPartnerRect);

		setAllGUICamera();
	}
	
	/// <summary>
	/// Stores a rect as four PlayerPrefs floats keyed "CTR" + name + x, y, w or h; loadRect and
	/// deleteRect use the same keys, so names must match those controlsLoad reads.
	/// </summary>
	public static void saveRect(Rect rt,string name)
	{
		PlayerPrefs.SetFloat("CTR" + name + "x", rt.x);
		PlayerPrefs.SetFloat("CTR" + name + "y", rt.y);
		PlayerPrefs.SetFloat("CTR" + name + "w", rt.width);
		PlayerPrefs.SetFloat("CTR" + name + "h", rt.height);
	}
	
	/// <summary>
	/// After these deletions, loadRect returns the default for this name.
	/// </summary>
	public static void deleteRect(string name){
		PlayerPrefs.DeleteKey("CTR" + name + "x");
		PlayerPrefs.DeleteKey("CTR" + name + "y");
		PlayerPrefs.DeleteKey("CTR" + name + "w");
		PlayerPrefs.DeleteKey("CTR" + name + "h");
	}
	
	// Loading works very similarly. But this time we pass in a "default" value for the rectangle that we will
	// return if nothing is found in the player preferences.
	public static Rect loadRect(string name, Rect def)
	{
		// An x value of -1 means nothing was saved for this name.
		Rect _rect = new Rect(-1,0,0,0);
		// Only the x key decides whether a save exists; a stored x of exactly -1 is treated the
		// same as no save and also yields the default.
		_rect.x = PlayerPrefs.GetFloat("CTR" + name + "x", -1);
		
		if(_rect.x == -1){
			return def;
		}
		// When x exists but y, w or h is missing, that field falls back to 0.
		_rect.y = PlayerPrefs.GetFloat("CTR" + name + "y", 0);
		_rect.width = PlayerPrefs.GetFloat("CTR" + name + "w", 0);
		_rect.height = PlayerPrefs.GetFloat("CTR" + name + "h", 0);
		return _rect;
	}
	
	/// <summary>
	/// Returns the vector from vect to the rect's centre: rect (0,0,100,50) with vect (20,5) gives
	/// (50,25) - (20,5) = (30,20).
	/// </summary>
	public static Vector2 subtractRect(Vector2 vect,Rect rect){
		Vector2 middle = new Vector2(rect.x + (rect.width/2f),rect.y+(rect.height/2f));
		return middle - vect;
	}
	
	/// <summary>
	/// Shifts the rect by minus vect and keeps its size; Rect is a struct, so the caller's rect is
	/// not changed.
	/// </summary>
	public static Rect subtractVectFromRect(Rect rect,Vector2 vect){		
		Rect middle = rect;
		middle.x -= vect.x;
		middle.y -= vect.y;
		return middle;
	}

	/// <summary>
	/// Maps a top-left-origin pixel rect into viewport space (0 to 1, origin bottom-left) by
	/// flipping y, placing the transform at the rect's centre and using the viewport size as
	/// localScale while keeping z.
	/// </summary>
	public static void convertSizeGUI(GUITexture gt, Texture2D tex, Rect placeRect,bool setTex = true){
		// With setTex false the current texture is kept, which showGUIScreen relies on when it
		// moves the move sprite.
		if(setTex){
			gt.texture = tex;
		}

		// On 1920x1080, rect (960,540,192,108) gives left 0.5, top 0.5, right 0.6 and bottom 0.4,
		// so the size is 0.1 by 0.1 and the position is (0.55, 0.45).
		float euclideLeftX = placeRect.x / (float)Screen.width;
		float euclideLeftY = 1f - placeRect.y / (float)Screen.height;

		float euclideRightX = (placeRect.x + placeRect.width) / (float)Screen.width;
		float euclideRightY = 1f - ((placeRect.y + placeRect.height) / (float)Screen.height);
		
		float sizeXwidth = euclideRightX - euclideLeftX;
		float sizeYheight = euclideLeftY - euclideRightY;

		gt.transform.position = new Vector3(euclideLeftX,euclideLeftY,gt.transform.position.z) + new Vector3(sizeXwidth/2f, -(sizeYheight/2f),0);

		gt.transform.localScale = new Vector3(sizeXwidth,sizeYheight,1);
	}

	/// <summary>
	/// Sets the text and puts the transform at the rect's top-left corner in viewport space; width
	/// and height are ignored, and the font size is set elsewhere.
	/// </summary>
	private void convertSizeGUI(GUIText gt, string textGUI, Rect placeRect){
		gt.text = textGUI;

		float euclideLeftX = placeRect.x / (float)Screen.width;
		float euclideLeftY = 1f - placeRect.y / (float)Screen.height;
		
		gt.transform.position = new Vector3(euclideLeftX,euclideLeftY,gt.transform.position.z);
	}
	
	void loadLanguageData(){	
	}
	
	/// <summary>
	/// Returns the first direct child whose name compares equal with string.Compare, so
	/// grandchildren are not searched; when none matches it logs an error and returns null.
	/// </summary>
	public Transform getChildNum(Transform root,string nameX){
		for(int i=0; i<root.childCount; i++){
			if(string.Compare(root.GetChild(i).name, nameX) == 0){
				return root.GetChild(i);
			}
		}
		
		Debug.LogError("GetChildNum: Child '"+nameX+"' not found.");
		return null;
	}
	
	public Rect getStickRect(){
		return joypadStickRect;
	}
	
	/// <summary>
	/// Undoes pauseTheGame and does nothing when the game is not paused.
	/// </summary>
	public void resumeGame(){
		if(!gamePaused){
			return;
		}
		
		// In the level-select scene an open shop is reopened and its GUI closed before play
		// continues.
		if(Application.loadedLevelName == "LevelSelect"){
			if(SB.isOpened()){
				SB.reOpenShop();
				SB.closeShopGUI();
			}
		}

		GameObject.FindWithTag("MainCamera").GetComponent<CameraFade>().enabled = true;

		gamePaused = false;
		
		menuCloseClick.Play();
		
		// The theme follows AudioListener.pause again once the pause is cleared below.
		audioTheme.audio.ignoreListenerPause = false;

		// The theme restarts if it was playing at pause time or if musicMute is 0 (a missing key
		// counts as 0); otherwise it is stopped.
		if(mainAudioWasPlaying || PlayerPrefs.GetInt("musicMute",0)==0){
			audioTheme.audio.Play();
		}else{
			audioTheme.audio.Stop();
		}

		AudioListener.pause = false;
		// timeScale is set to 1 whatever its value was before pausing.
		Time.timeScale = 1f;
		CM.gameObject.GetComponent<CharacterController>().enabled = true;
	}

	/// <summary>
	/// Only raises a flag; the resume and the menu close happen in the next Update.
	/// </summary>
	public void tryResumeGame(){
		shouldResumeGame = true;
	}

	/// <summary>
	/// Only raises a flag; the next Update calls pauseTheGame but, unlike the pause-button path,
	/// does not open the pause menu.
	/// </summary>
	public void tryPauseGame(){
		shouldPauseGame = true;
	}

	/// <summary>
	/// Freezes play by disabling the CharacterController, resetting velocity and inputs, disabling
	/// the camera fade, setting timeScale to 0 and pausing the listener; menuClick still sounds
	/// because it ignores listener pause.
	/// </summary>
	public void pauseTheGame(){
		if(gamePaused){
			return;
		}
	
		CM.gameObject.GetComponent<CharacterController>().enabled = false;

		CM.resetVelocityOfPlayer();

		player.GetComponent<PlatformInputController>().resetInputs();

		GameObject.FindWithTag("MainCamera").GetComponent<CameraFade>().enabled = false;

		gamePaused = true;
	
		Time.timeScale = 0f;

		// Recorded so resumeGame can decide whether to restart the theme.
		mainAudioWasPlaying = audioTheme.audio.isPlaying;

		AudioListener.pause = true;
		
		menuClick.Play();	
	}	

	/// <summary>
	/// Records whether showGUIScreen last enabled or disabled the control set, so the bulk switch
	/// runs once per transition rather than every frame.
	/// </summary>
	private bool alreadyControlsShown = false;
	/// <summary>
	/// Per frame: handles pause input first, then deferred requests, then button-press feedback,
	/// counter text and slide animations, and finally the HUD refresh; the pause paths return early
	/// and skip the rest.
	/// </summary>
	void Update () 
	{
		#region GUI Control Animations

		// Only the first touch counts, and only on the frame it ends; otherwise endedTouch stays
		// default and its (0,0) position is what HitTest receives.
		Touch endedTouch = default(Touch);
		if(Input.touchCount > 0){
			if(Input.GetTouch(0).phase == TouchPhase.Ended){
				endedTouch = Input.GetTouch(0);
			}
		}
		Vector2 touchPos = new Vector2(endedTouch.position.x,endedTouch.position.y);
		
		// Pausing needs the level unfinished, the player alive, no level info screen, no active
		// countdown object and no open shop, while resuming only needs the level unfinished.
		if(Input.GetButtonDown("Pause") || (pauseGUI.HitTest(touchPos)&&showingPause)){
			if(!gamePaused && !CM.isLevelFinished() && !CM.isPlayerDead() && !LevelInfoBehaviour.isScreenShown()){
				if(!countDownObject || !countDownObject.activeSelf){
					if(!SB || !SB.isOpened()){
						pauseTheGame();
					
						pauseGameGUI.GetComponent<PauseMenu>().openMenu();

						return;
					}	
				}
			}else if(gamePaused && !CM.isLevelFinished()){
				resumeGame();
				
				pauseGameGUI.GetComponent<PauseMenu>().closeMenu();

				return;
			}
		}
		
		if(shouldResumeGame){
			shouldResumeGame = false;

			pauseGameGUI.GetComponent<PauseMenu>().closeMenu();

			resumeGame();
			return;
		}

		if(shouldPauseGame){
			shouldPauseGame = false;

			pauseTheGame();

			return;
		}

		// While jump is held the button shrinks by 10% per axis, so scale (0.12,0.2) becomes
		// (0.108,0.18), and the saved scale is restored on release.
		if(CM.inputJump){
			if(saveJumpSize == Vector3.zero){
				saveJumpSize = jumpGUI.transform.localScale;
				jumpGUI.transform.localScale = saveJumpSize - new Vector3(saveJumpSize.x/10,saveJumpSize.y/10,0);
			}
		}else{
			if(saveJumpSize != Vector3.zero){
				jumpGUI.transform.localScale = saveJumpSize;
				saveJumpSize = Vector3.zero;
			}
		}

		if(CM.inputPunch){
			if(saveAttackSize == Vector3.zero){
				saveAttackSize = attackGUI.transform.localScale;
				attackGUI.transform.localScale = saveAttackSize - new Vector3(saveAttackSize.x/10,saveAttackSize.y/10,0);
			}
		}else{
			if(saveAttackSize != Vector3.zero){
				attackGUI.transform.localScale = saveAttackSize;
				saveAttackSize = Vector3.zero;
			}
		}
		
		// The notes text comes from CF's count during a level, or from the saved total when
		// showTotals is set.
		if(!showTotals){
			if(oldAmountNotes != CF.getNotes()){
				amountNotesStr = CF.getNotes().ToString();
				oldAmountNotes = CF.getNotes();
			}
		}else{
			if(oldAmountNotes != SavedGameData.getTotalCollectedNotes()){
				amountNotesStr = SavedGameData.getTotalCollectedNotes().ToString();
				oldAmountNotes = SavedGameData.getTotalCollectedNotes();
			}
		}
		
		// The counter drops at 0.8 units per second from 1.3 to its resting y, rests there for
		// just over 2 s, then rises at 0.3 per second and is disabled at 1.3: from 1.3 to 0.9 that
		// takes 0.5 s down and about 1.33 s up.
		if(notesAreShowing){
			notesGUI.enabled = true;
			notesLabelGUI.enabled = true;
			
			if(normalNotesGUIPos.y < notesGUI.transform.position.y){
				notesGUI.transform.position -= new Vector3(0,0.8f*Time.deltaTime,0);
				notesLabelGUI.transform.position -= new Vector3(0,0.8f*Time.deltaTime,0);
			}else{
				// Snapping to the rest positions on each resting frame removes any overshoot from
				// the last downward step.
				totalWaitTime += Time.deltaTime;
				
				notesGUI.transform.position = normalNotesGUIPos;
				notesLabelGUI.transform.position = normalNotesLabelPos;
				
				if(totalWaitTime > 2f){
					totalWaitTime = 0f;
					notesAreShowing = false;
				}
			}
		}else{
			if(notesGUI.transform.position.y < 1.3f){
				notesGUI.transform.position += new Vector3(0,0.3f*Time.deltaTime,0);
				notesLabelGUI.transform.position += new Vector3(0,0.3f*Time.deltaTime,0);
			}else{
				notesGUI.enabled = false;
				notesLabelGUI.enabled = false;
				
				// Clamps to 1.3 and restores the label's original gap below the icon so the next
				// slide-in starts from the same place.
				notesGUI.transform.position = new Vector3(notesGUI.transform.position.x, 1.3f, notesGUI.transform.position.z);
				notesLabelGUI.transform.position = new Vector3(notesLabelGUI.transform.position.x,
					                                          notesGUI.transform.position.y - (normalNotesGUIPos.y - normalNotesLabelPos.y),
					                                          notesLabelGUI.transform.position.z);
			}
		}
		
		// Same slide cycle as the notes counter, with its own rest timer.
		if(pedalupsAreShowing){
			pedalupGUI.enabled = true;
			pedalupLabelGUI.enabled = true;
			
			if(normalPedalUpsGUIPos.y < pedalupGUI.transform.position.y){
				pedalupGUI.transform.position -= new Vector3(0,0.8f*Time.deltaTime,0);
				pedalupLabelGUI.transform.position -= new Vector3(0,0.8f*Time.deltaTime,0);
			}else{
				totalWaitTime2 += Time.deltaTime;
				
				pedalupGUI.transform.position = normalPedalUpsGUIPos;
				pedalupLabelGUI.transform.position = normalPedalUpsLabelPos;
				
				if(totalWaitTime2 > 2f){
					totalWaitTime2 = 0f;
					pedalupsAreShowing = false;
				}
			}
		}else{
			if(pedalupGUI.transform.position.y < 1.3f){
				pedalupGUI.transform.position += new Vector3(0,0.3f*Time.deltaTime,0);
				pedalupLabelGUI.transform.position += new Vector3(0,0.3f*Time.deltaTime,0);
			}else{
				pedalupGUI.enabled = false;
				pedalupLabelGUI.enabled = false;
				
				pedalupGUI.transform.position = new Vector3(pedalupGUI.transform.position.x, 1.3f, pedalupGUI.transform.position.z); 
				pedalupLabelGUI.transform.position = new Vector3(pedalupLabelGUI.transform.position.x,
					                                           pedalupGUI.transform.position.y - (normalPedalUpsGUIPos.y - normalPedalUpsLabelPos.y),
					                                           pedalupLabelGUI.transform.position.z);
			}
		}
		
		// A change in the pedal-up count starts its slide-in; notes are not triggered here and
		// rely on showNotesAnimation being called.
		if(!showTotals){
			if(oldAmountPedalUps != CM.getPedalUps()){
				showPedalupsAnimation();
				
				amountPedalUpsStr = CM.getPedalUps().ToString();
				oldAmountPedalUps = CM.getPedalUps();
			}
		}
		#endregion
		
		// The HUD stops refreshing once the level is finished or showGUI is false.
		if(!CM.isLevelFinished() && showGUI){
			showGUIScreen();
		}
	}

	public void setNewMovementMode(bool set){
		newMovementMode = set;
	}
	
	/// <summary>
	/// Resets the rest timer, so a call while the counter is already showing keeps it on screen for
	/// another 2 s.
	/// </summary>
	public void showNotesAnimation(){
		if(showTotals){
			return;
		}
		
		notesAreShowing = true;
		totalWaitTime = 0f;
	}
	
	public void showPedalupsAnimation(){
		if(showTotals){
			return;
		}
		
		pedalupsAreShowing = true;
		totalWaitTime2 = 0f;
	}
	
	/// <summary>
	/// Hides or shows the control set, moves the move sprite, writes counter text and updates life
	/// icons, boss lives and the timer.
	/// </summary>
	private void showGUIScreen(){
		// With basic controls hidden, the touch controls and notes counter go off and the throw
		// button comes on, and the method returns before lives, boss lives and the timer are
		// updated.
		if(!CM.getShowBasicControls()){
			alreadyControlsShown = false;

			attackGUI.enabled = false;
			jumpGUI.enabled = false;
			moveGUI.enabled = false;
			stickGUI.enabled = false;
			notesGUI.enabled = false;
			notesLabelGUI.enabled = false;
			
			throwGUI.enabled = true;

			return;
		}else{
			throwGUI.enabled = false;
		}

		// In new movement mode both sprites follow PIC's current rects; otherwise the move sprite
		// follows the stored stick rect shifted by minus stickMove, so (10,-5) moves it by (-10,5)
		// pixels.
		if(newMovementMode){
			convertSizeGUI(stickGUI,joypadMove,PIC.getJoypadMoveRect());
			convertSizeGUI(moveGUI,joypadMove,addVector2(PIC.getJoypadStickRect(), -(PIC.stickMove)),false);
		}else{
			convertSizeGUI(moveGUI,joypadMove,addVector2(joypadStickRect,-(PIC.stickMove)),false);
		}

		notesLabelGUI.guiText.text = amountNotesStr;
		pedalupLabelGUI.guiText.text = amountPedalUpsStr;

		// Switches the control set only on a change of paused state: it is enabled once after
		// unpausing and disabled once on pausing.
		if(!gamePaused && !alreadyControlsShown){
			alreadyControlsShown = true;

			attackGUI.enabled = true;
			jumpGUI.enabled = true;
			moveGUI.enabled = true;
			stickGUI.enabled = true;
			notesGUI.enabled = true;
			pedalupGUI.enabled = true;
			notesLabelGUI.enabled = true;
			pedalupLabelGUI.enabled = true;
			bukuLivesGUI.enabled = true;
			headBukuGUI.enabled = true;
			if(showingPause && Application.loadedLevelName != "Boss1Android"){
				pauseGUI.enabled = true;
			}
			portraitBukuGUI.enabled = true;
		}else if(gamePaused && alreadyControlsShown){
			alreadyControlsShown = false;
			
			attackGUI.enabled = false;
			jumpGUI.enabled = false;
			moveGUI.enabled = false;
			stickGUI.enabled = false;
			notesGUI.enabled = false;
			pedalupGUI.enabled = false;
			notesLabelGUI.enabled = false;
			pedalupLabelGUI.enabled = false;
			bukuLivesGUI.enabled = false;
			headBukuGUI.enabled = false;
			pauseGUI.enabled = false;
			portraitBukuGUI.enabled = false;
		}

		if(CM.isLevelFinished()){
			pedalupLabelGUI.enabled = false;
			pedalupGUI.enabled = false;
		}
		
		//Lives
		int lifeNow = CM.getPlayerLifes();
		
		// A count n shows n live icons and the rest dead, and the third slot is skipped when
		// getPlayModeDiff() is 1; counts outside 0 to 3 fall to the default, which only turns dead
		// icons on.
		switch(lifeNow){
		case 0:
			life1GUI.enabled = false;
			life1DeadGUI.enabled = true;
			life2GUI.enabled = false;
			life2DeadGUI.enabled = true;
			if(CM.getPlayModeDiff() != 1){
				life3GUI.enabled = false;
				life3DeadGUI.enabled = true;
			}
			break;
		case 1:
			life1GUI.enabled = true;
			life1DeadGUI.enabled = false;
			life2GUI.enabled = false;
			life2DeadGUI.enabled = true;
			if(CM.getPlayModeDiff() != 1){
				life3GUI.enabled = false;
				life3DeadGUI.enabled = true;
			}
			break;
		case 2:
			life1GUI.enabled = true;
			life1DeadGUI.enabled = false;
			life2GUI.enabled = true;
			life2DeadGUI.enabled = false;
			if(CM.getPlayModeDiff() != 1){
				life3GUI.enabled = false;
				life3DeadGUI.enabled = true;
			}
			break;
		case 3:
			life1GUI.enabled = true;
			life1DeadGUI.enabled = false;
			life2GUI.enabled = true;
			life2DeadGUI.enabled = false;
			if(CM.getPlayModeDiff() != 1){
				life3GUI.enabled = true;
				life3DeadGUI.enabled = false;
			}
			break;
		default:
			life3DeadGUI.enabled = true;
			life2DeadGUI.enabled = true;
			life1DeadGUI.enabled = true;
			break;
		}
		
		if(usingBossGUI){
			int bossLifeNow = 0;

			// Each bossIndex reads lives from a different component; an index outside 0 to 2
			// leaves the count at 0, which shows every boss icon dead, and counts outside 0 to 3
			// leave the icons unchanged.
			switch(bossIndex){
				case 0:	
					bossLifeNow = bossObject.GetComponent<Boss1Behaviour>().getLives();
					break;

				case 1:
					bossLifeNow = bossObject.GetComponent<Boss2Behaviour>().getLives();
					break;

				case 2:
					bossLifeNow = bossObject.GetComponent<GorouchBehaviour>().getLives();
					break;
			}
			
			switch(bossLifeNow){
			case 0:
				life1BossGUI.enabled = false;
				life1DeadBossGUI.enabled = true;
				life2BossGUI.enabled = false;
				life2DeadBossGUI.enabled = true;
				life3BossGUI.enabled = false;
				life3DeadBossGUI.enabled = true;
				break;
			case 1:
				life1BossGUI.enabled = true;
				life1DeadBossGUI.enabled = false;
				life2BossGUI.enabled = false;
				life2DeadBossGUI.enabled = true;
				life3BossGUI.enabled = false;
				life3DeadBossGUI.enabled = true;
				break;
			case 2:
				life1BossGUI.enabled = true;
				life1DeadBossGUI.enabled = false;
				life2BossGUI.enabled = true;
				life2DeadBossGUI.enabled = false;
				life3BossGUI.enabled = false;
				life3DeadBossGUI.enabled = true;
				break;
			case 3:
				life1BossGUI.enabled = true;
				life1DeadBossGUI.enabled = false;
				life2BossGUI.enabled = true;
				life2DeadBossGUI.enabled = false;
				life3BossGUI.enabled = true;
				life3DeadBossGUI.enabled = false;
				break;
			}
			
		}

		// Shows the remaining time rounded to whole seconds: a maximum of 60 with 12.4 elapsed
		// gives Mathf.Round(47.6) = 48; with no TK the text is hidden.
		if(TK && TK.running()){
			convertSizeGUI(TimerGUI,Mathf.Round(TK.getMaxElapsed()-TK.getCurrentElapsed()).ToString()+"  seconds  left.",timerRect);
			TimerGUI.enabled = true;
		}else{
			TimerGUI.enabled = false;
		}
	}
	
	/// <summary>
	/// Rejects level numbers outside 0 to levelCount - 1 before changing anything; otherwise it
	/// fills the _LOADING object's LoadingData, stores two flags in PlayerPrefs, keeps _LOADING
	/// across scene loads and calls setGrab(true) on the main camera's FadeScreenTexture.
	/// </summary>
	public void setLoadingScene(string name, int num, string info = "",bool showAds = false,bool useOwn = false,bool sandbox = false){
		
		if(num < 0){ 
			return;
		}
		else if(num > Application.levelCount-1){
			return;
		}
		
		GameObject.Find("_LOADING").GetComponent<LoadingData>().levelName = name;
		GameObject.Find("_LOADING").GetComponent<LoadingData>().levelNum = num;
		GameObject.Find("_LOADING").GetComponent<LoadingData>().showAd = showAds;
		PlayerPrefs.SetInt("useOwnLevel", useOwn ? 1 : 0);
		PlayerPrefs.SetInt("useSandbox", sandbox ? 1 : 0);
		DontDestroyOnLoad(GameObject.Find("_LOADING"));
		
		GameObject.FindWithTag("MainCamera").GetComponent<FadeScreenTexture>().setGrab(true);
	}
	
	/// <summary>
	/// Offsets a copy of the rect, since Rect is a struct, and leaves its size unchanged.
	/// </summary>
	public static Rect addVector2(Rect orig,Vector2 move){
		orig.x += move.x;
		orig.y += move.y;
		
		return orig;
	}
}
