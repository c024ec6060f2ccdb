/*
 * Shows tutorial text in a dialog with a typewriter effect while the game is paused.
 * setTriggerArea shows each area's line once, and startHelpText pauses through GUICamera. Update
 * reveals characters on real time and resumes the game after the player's dialog input.
 */
using UnityEngine;
using System.Text;

public class TutorialDialog : MonoBehaviour {
	private Rect dialogBackgroundRect;
	private Rect dialogTextRect;
	public Texture2D dialogBack;
	public StringBuilder helpText;
	public StringBuilder bufferHelpText;
	float timeAni = 0;
	int currLetter = 0;
	public Font usingFont;
	private CharacterMotor CM;
	private GUICamera GUICam;
	private bool doAnimation;
	public string[] helpLines;
	private bool[] gotHelp;
	private float timeBuffer = 0f;
	public float invSpeedText = 0.3f;
	private bool closeDialogBox;
	private GUIStyle tutStyle;

	// Use this for initialization
	void Start () {
		helpText = new StringBuilder();
		bufferHelpText = new StringBuilder();
		CM = GameObject.FindWithTag("Player").GetComponent<CharacterMotor>();
		GUICam = GameObject.FindWithTag("MainCamera").GetComponent<GUICamera>();
		// At 1920x1080 the box is at x 480, y 720, and is 960 wide by 360 tall: centred, filling
		// the lower third.
		dialogBackgroundRect = new Rect(Screen.width/2 - (Screen.width/4),
										Screen.height-(Screen.height/1.5f)/2,
										Screen.width/2,
										(Screen.height/1.5f)/2
										);
		// At 1920x1080 the text area is at x 555, y 750, and is 820 by 330.
		dialogTextRect = new Rect(Screen.width/2 - (Screen.width/4) + 75,
										Screen.height-(Screen.height/1.5f)/2 + 30,
										Screen.width/2 - 140,
										(Screen.height/1.5f)/2 - 30
										);
		GameObject.Find("Player").GetComponent<PlatformInputController>().initDialogbox(dialogBackgroundRect);
		// init der fancy Schrift
		tutStyle = new GUIStyle();
		tutStyle.font = usingFont;
		tutStyle.normal.textColor = Color.white;
		tutStyle.wordWrap = true;
		// Integer division; at 1920x1080 this gives 1080/28 = 38.
		tutStyle.fontSize = Mathf.Min(Screen.width,Screen.height)/28;
		
		gotHelp = new bool[helpLines.Length];
		for (int i=0;i<gotHelp.Length;i++) {
			gotHelp[i]=false;
		}
		
		Renderer[] rs = (Renderer[])GameObject.FindObjectsOfType(typeof(Renderer));
		for (int i=0;i<rs.Length;i++) {
			if (rs[i].gameObject.name == "MetalCratePref") {
				rs[i].lightmapIndex = -1;
				rs[i].lightmapTilingOffset = Vector4.zero;
			}
		}
	}
	
	/// <summary>
	/// Returns the real seconds since the last call or since startHelpText, then moves the baseline
	/// to now. Real time keeps counting whatever the time scale is.
	/// </summary>
	float getPastTime() {
	     float pastTime = Time.realtimeSinceStartup-timeBuffer;
	     setPastTime(Time.realtimeSinceStartup);
	     return pastTime;
	}
 
	void setPastTime(float t) {
	     timeBuffer = t;
	}
	
	// Update is called once per frame
	void Update () {
		// Reveals up to two characters each time more than invSpeedText real seconds have built
		// up. At 0.3 that is at most about 6.7 characters per second.
		if (!helpText.ToString().Equals( bufferHelpText.ToString() ) && doAnimation) {
			timeAni += getPastTime();	
			if (timeAni > invSpeedText ) {
				helpText.Append(bufferHelpText[currLetter]);
				if (bufferHelpText.Length > currLetter+1) {
					currLetter++;
					helpText.Append(bufferHelpText[currLetter]);
				}
				currLetter++;
				timeAni = 0;
			}
		}
		// Runs before the input check below, so the resume comes one Update after the input closes
		// the dialog.
		if (closeDialogBox) {
			GUICam.tryResumeGame();
			Debug.Log ("resuming !");
			closeDialogBox = false;
		}
		if (CM.inputDialog && doAnimation) {
			closeDialogBox = true;
			doAnimation = false;
		}
	}
	
	public void setTriggerArea(int numb) {
		// numb must be a valid index into helpLines.
		if (gotHelp[numb])
			return;
		startHelpText(helpLines[numb]);
		gotHelp[numb] = true;
	}
	
	void OnGUI() {
		if (!doAnimation)
			return;

		GUI.DrawTexture(dialogBackgroundRect,dialogBack,ScaleMode.StretchToFill,true,0);
		GUI.Label(dialogTextRect,helpText.ToString(),tutStyle);

	}
	
	void startHelpText(string help) {
		helpText.Remove(0,helpText.Length);
		bufferHelpText.Remove(0,bufferHelpText.Length);
		bufferHelpText.Append(help);
		timeAni = 0;
		currLetter = 0;
		doAnimation = true;
		// Resets the baseline so time spent before the dialog opened does not count toward the
		// first letters.
		setPastTime(Time.realtimeSinceStartup);
		GUICam.tryPauseGame();
	}
	
	
}
