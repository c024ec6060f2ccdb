/*
 * Drives the level info panel opened from the level select. showScreen fills in the title,
 * treasure count, clef and vinyl status from SavedGameData and the static level tables, then opens
 * the panel and freezes the player. Update reads touches each frame: it shrinks pressed buttons,
 * switches the selected medal between clef and vinyl (tracked in gm), and on release either closes
 * the panel through exitScreen or starts the level through playLevel. The static isShown flag
 * gates all touch handling and is cleared by both exits. The level tables share one index by level
 * number, with entry 0 as a placeholder.
 */
using System;
using System.Text;
using UnityEngine;

public class LevelInfoBehaviour : MonoBehaviour
{
	private PlatformInputController PIC;
	private CharacterMotor CM;
	private GameObject GUIObj;
	private GUIText GUILevelName;
	private GUIText GUITreasuresAmount;
	private GUITexture GUIPlay;
	private GUIText GUIPlayText;
	private GUIText GUIBackText;
	private GUIText GUIClefText;
	private GUIText GUIVinylText;
	private GUIText GUIInfoText;
	private GUIText GUITreasuresText;
	private GUITexture GUIBack;
	private GUITexture GUIVinyl;
	private GUITexture GUIClef;
	private GUITexture GUIBorderSelect;
	private Vector3 GUIBorderSelectOrigPos;
	private Vector3 GUIClefOrigPos;
	private Vector3 GUIClefTextOrigPos;
	private GUIText GUIVinylTime;
	/// <summary>
	/// True until the first Update, which hides the panel after Start has found its children;
	/// GameObject.Find only returns active objects, so they must still be active during Start.
	/// </summary>
	private bool firstTime = true;
	public Texture2D clefCompleted;
	public Texture2D vinylCompletedDeveloper;
	public Texture2D vinylCompletedBronze;
	public Texture2D vinylCompletedGold;
	public Texture2D clefEmpty;
	public Texture2D vinylEmpty;
	/// <summary>
	/// Level passed to the last showScreen call; Update and playLevel index the tables with it.
	/// </summary>
	private int currentLevelNumber;
	/// <summary>
	/// Set when any touch begins and cleared on a handled release, so a release only acts after a
	/// press has been seen.
	/// </summary>
	private bool hadBegan;
	private AudioSource openScreenAudio;
	/// <summary>
	/// Static status strings built in showScreen and swapped into GUIVinylTime when the vinyl or
	/// clef medal is selected.
	/// </summary>
	private static string VinylText;
	private static string clefText;
	private AudioSource wrongClick;
	private AudioSource normalClick;
	/// <summary>
	/// Selected medal, 1 for the clef and 2 for the vinyl; it becomes LoadingData.gameMode when the
	/// level starts.
	/// </summary>
	private int gm = 1;
	/// <summary>
	/// Shared by both time formatters, and each clears it before appending. It is created with
	/// capacity 8 and maximum capacity 10, which fits eight-character results like "00:14:30".
	/// </summary>
	private static StringBuilder sb = new StringBuilder(8, 10);
	/// <summary>
	/// Static so other code can read it through isScreenShown; showScreen sets it, and exitScreen
	/// or a Play release clears it.
	/// </summary>
	private static bool isShown = false;
	/// <summary>
	/// Per-level thresholds counted at 10 per second, as convertToTime reads them. Columns are
	/// bronze, golden and developer, each smaller than the last. All-zero rows sit at the
	/// placeholder and boss indexes.
	/// </summary>
	public static int[,] recordVinylTimes = new int[,]
	{
		{ 0, 0, 0 },
		{ 143, 109, 76 },
		{ 182, 140, 111 },
		{ 430, 371, 319 },
		{ 0, 0, 0 },
		{ 321, 259, 200 },
		{ 269, 218, 146 },
		{ 291, 216, 158 },
		{ 0, 0, 0 },
		{ 271, 231, 171 },
		{ 434, 392, 343 },
		{ 435, 404, 366 },
		{ 0, 0, 0 },
		{ 457, 433, 399 },
		{ 397, 354, 312 },
		{ 299, 268, 233 },
		{ 0, 0, 0 },
		{ 210, 180, 141 }
	};
	/// <summary>
	/// Scene name per level number; the Boss and Bonus prefixes choose the panel layout and which
	/// medals respond to touch.
	/// </summary>
	public static string[] levelScenes = new string[]
	{
		"Unknown",
		"Level10Android",
		"Level1Android",
		"Level2Android",
		"Boss2Android",
		"Level3Android",
		"Level6Android",
		"Level12Android",
		"Boss1Android",
		"Level5Android",
		"Level4Android",
		"Level7Android",
		"Boss4Android",
		"Level8Android",
		"Level9Android",
		"Level11Android",
		"Boss3Android",
		"BonusLevel1"
	};
	public static string[] levelNames = new string[]
	{
		"Unknown",
		"Bustin'   Boxes",
		"Verdant   Pathway",
		"Chase   of   Death ",
		"Woodwhacker",
		"Rainy   Ruins",
		"Shaman   Party!",
		"Toxic   Puddles",
		"Boa   Boa",
		"Whammi'   Wamming",
		"Pirates   Aboard!",
		"Archer   Assault",
		"Holi",
		"Volcanic   Fury",
		"Feeling   the   Heat",
		"The   Last   Fire",
		"Gorouch",
		"In  Dreams"
	};
	/// <summary>
	/// Treasure total per level, shown as the second number of the "x of y" text.
	/// </summary>
	public static int[] levelTreasures = new int[]
	{
		0,
		1,
		1,
		1,
		0,
		3,
		2,
		5,
		0,
		3,
		4,
		2,
		0,
		2,
		4,
		2,
		0,
		0
	};
	public static string[] bossDescriptions = new string[]
	{
		string.Empty,
		"Manipulative !",
		"Crazy  ,  but   dangerous!",
		"Always   lazy",
		"Extremely   violent !",
		string.Empty
	};
	/// <summary>
	/// Caches the player components, the panel's child elements found by path under this object's
	/// name, and the click sounds. It also scales fonts to the shorter screen side.
	/// </summary>
	private void Start()
	{
		this.PIC = GameObject.FindWithTag("Player").GetComponent<PlatformInputController>();
		this.CM = GameObject.FindWithTag("Player").GetComponent<CharacterMotor>();
		this.GUILevelName = GameObject.Find(base.gameObject.name + "/LevelName").guiText;
		this.GUIInfoText = GameObject.Find(base.gameObject.name + "/InfoText").guiText;
		this.GUITreasuresAmount = GameObject.Find(base.gameObject.name + "/TreasureAmount").guiText;
		this.GUIPlay = GameObject.Find(base.gameObject.name + "/Play").guiTexture;
		this.GUIBack = GameObject.Find(base.gameObject.name + "/Back").guiTexture;
		this.GUIPlayText = GameObject.Find(base.gameObject.name + "/PlayGUI").guiText;
		this.GUIBackText = GameObject.Find(base.gameObject.name + "/BackGUI").guiText;
		this.GUIBorderSelect = GameObject.Find(base.gameObject.name + "/BorderSelect").guiTexture;
		this.GUIClef = GameObject.Find(base.gameObject.name + "/ClefTex").guiTexture;
		this.GUIVinyl = GameObject.Find(base.gameObject.name + "/VinylTex").guiTexture;
		this.GUIVinylTime = GameObject.Find(base.gameObject.name + "/VinylTime").guiText;
		this.GUIVinylText = GameObject.Find(base.gameObject.name + "/VinylTitle").guiText;
		this.GUIClefText = GameObject.Find(base.gameObject.name + "/ClefTitle").guiText;
		this.GUITreasuresText = GameObject.Find(base.gameObject.name + "/TreasureTitle").guiText;
		// Fonts divide the shorter side; on a 1280x720 screen, 720 / 19 gives a size of 37.
		this.GUIVinylText.fontSize = (int)(Mathf.Min(Screen.width, Screen.height) / 19f);
		this.GUIClefText.fontSize = (int)(Mathf.Min(Screen.width, Screen.height) / 19f);
		this.GUITreasuresText.fontSize = (int)(Mathf.Min(Screen.width, Screen.height) / 19f);
		this.GUIVinylTime.fontSize = Mathf.Min(Screen.width, Screen.height) / 23;
		this.GUIObj = GameObject.Find("GUICamera");
		int amountFontSize = (int)(Mathf.Min(Screen.width, Screen.height) / 21f);
		int nameFontSize = (int)(Mathf.Min(Screen.width, Screen.height) / 19f);
		int buttonFontSize = (int)(Mathf.Min(Screen.width, Screen.height) / 18f);
		this.GUITreasuresAmount.fontSize = amountFontSize;
		this.GUILevelName.fontSize = nameFontSize;
		this.GUIPlayText.fontSize = buttonFontSize;
		this.GUIBackText.fontSize = buttonFontSize;
		this.GUIInfoText.fontSize = Mathf.Min(Screen.width, Screen.height) / 22;
		// Boss layouts move the clef elements, so their starting positions are kept for other
		// levels to restore.
		this.GUIClefOrigPos = this.GUIClef.transform.position;
		this.GUIClefTextOrigPos = this.GUIClefText.transform.position;
		this.GUIBorderSelectOrigPos = new Vector3(0.26f, 0.55f, 0.1f);
		this.wrongClick = GameObject.Find("WrongClick").audio;
		this.normalClick = GameObject.Find("NormalClick").audio;
		this.openScreenAudio = GameObject.Find("OpenScreenAudio").audio;
		// Click sounds ignore listener pause, so they still play when the audio listener is
		// paused.
		this.normalClick.audio.ignoreListenerPause = true;
		this.wrongClick.audio.ignoreListenerPause = true;
	}
	private void Update()
	{
		// SetActive(false) also stops this component, so Update does not run again until
		// showScreen reactivates the object.
		if (this.firstTime)
		{
			base.gameObject.SetActive(false);
		}
		this.firstTime = false;
		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			Vector2 touchPos = new Vector2(touch.position.x, touch.position.y);
			// Turns each button's viewport position and scale into a pixel rect centred on that
			// position; scale 0.2 on 1280x720 gives 256x144. The rect uses the current scale, so a
			// pressed button at 0.17 has a smaller hit area.
			Vector2 size = new Vector2(Screen.width * this.GUIPlay.transform.localScale.x, Screen.height * this.GUIPlay.transform.localScale.y);
			Rect playRect = new Rect(this.GUIPlay.transform.localPosition.x * Screen.width - size.x / 2f, this.GUIPlay.transform.localPosition.y * Screen.height - size.y / 2f, size.x, size.y);
			size = new Vector2(Screen.width * this.GUIBack.transform.localScale.x, Screen.height * this.GUIBack.transform.localScale.y);
			Rect backRect = new Rect(this.GUIBack.transform.localPosition.x * Screen.width - size.x / 2f, this.GUIBack.transform.localPosition.y * Screen.height - size.y / 2f, size.x, size.y);
			TouchPhase phase = touch.phase;
			if (phase == TouchPhase.Began)
			{
				this.hadBegan = true;
				if (LevelInfoBehaviour.isShown)
				{
					if (backRect.Contains(touchPos))
					{
						// 0.17 is the pressed look; any Ended touch restores 0.2.
						this.GUIBack.transform.localScale = new Vector3(0.17f, 0.17f, this.GUIBack.transform.localScale.z);
					}
					if (playRect.Contains(touchPos))
					{
						this.GUIPlay.transform.localScale = new Vector3(0.17f, 0.17f, this.GUIPlay.transform.localScale.z);
					}
					// Selecting the clef needs neither completion nor purchase, but boss and bonus
					// panels ignore it. The click sound plays only when the selection actually
					// changes.
					if (this.GUIClef.HitTest(touchPos) && !LevelInfoBehaviour.levelScenes[this.currentLevelNumber].StartsWith("Boss") && !LevelInfoBehaviour.levelScenes[this.currentLevelNumber].StartsWith("Bonus"))
					{
						this.GUIBorderSelect.transform.position = new Vector3(0.26f, 0.55f, 0.1f);
						this.GUIVinylTime.text = LevelInfoBehaviour.clefText;
						if (this.gm == 2)
						{
							this.normalClick.audio.Play();
						}
						this.gm = 1;
					}
					// The vinyl is selectable only on a completed non-boss level with item 1
					// bought; with item 1 but no completion, the wrong-click sound plays instead.
					if (this.GUIVinyl.HitTest(touchPos) && SavedGameData.hasCompletedLevel(this.currentLevelNumber) && SavedGameData.getBoughtItem(1) && !LevelInfoBehaviour.levelScenes[this.currentLevelNumber].StartsWith("Boss"))
					{
						this.GUIBorderSelect.transform.position = new Vector3(0.5f, 0.55f, 0.1f);
						this.GUIVinylTime.text = LevelInfoBehaviour.VinylText;
						if (this.gm == 1)
						{
							this.normalClick.audio.Play();
						}
						this.gm = 2;
					}
					else if (this.GUIVinyl.HitTest(touchPos) && SavedGameData.getBoughtItem(1) && !LevelInfoBehaviour.levelScenes[this.currentLevelNumber].StartsWith("Boss"))
					{
						this.wrongClick.Play();
					}
				}
			}
			else if (phase == TouchPhase.Ended)
			{
				// Scales are restored on every release, wherever the finger lifts.
				this.GUIBack.transform.localScale = new Vector3(0.2f, 0.2f, this.GUIBack.transform.localScale.z);
				this.GUIPlay.transform.localScale = new Vector3(0.2f, 0.2f, this.GUIPlay.transform.localScale.z);
				// Acts only if a press was seen since the last handled release; the flag is
				// cleared before the buttons are checked.
				if (LevelInfoBehaviour.isShown && this.hadBegan)
				{
					this.hadBegan = false;
					if (LevelInfoBehaviour.isShown && backRect.Contains(touchPos))
					{
						this.exitScreen();
						this.normalClick.audio.Play();
					}
					// Play is refused while GUIInfoText is enabled, which showScreen does for a
					// locked boss. isShown is cleared first, so any further touches do nothing.
					if (LevelInfoBehaviour.isShown && playRect.Contains(touchPos) && !this.GUIInfoText.enabled)
					{
						LevelInfoBehaviour.isShown = false;
						this.playLevel();
						this.normalClick.audio.Play();
					}
				}
			}
		}
	}
	/// <summary>
	/// Formats a time counted at 10 per second as MM:SS:T0 and returns "/" for -1. For 143: minutes
	/// 0, seconds 14, tenths 3, giving "00:14:30".
	/// </summary>
	public static string convertToTime(int tm)
	{
		if (tm == -1)
		{
			return "/";
		}
		LevelInfoBehaviour.sb.Length = 0;
		int minutes = tm / 600;
		int seconds = (tm - minutes * 600) / 10;
		int tenths = tm - minutes * 600 - seconds * 10;
		if (minutes == 0)
		{
			LevelInfoBehaviour.sb.Append("00");
		}
		else if (minutes == 1)
		{
			LevelInfoBehaviour.sb.Append("01");
		}
		else if (minutes == 2)
		{
			LevelInfoBehaviour.sb.Append("02");
		}
		else
		{
			LevelInfoBehaviour.sb.Append(minutes.ToString("D2"));
		}
		LevelInfoBehaviour.sb.Append(":");
		LevelInfoBehaviour.sb.Append(seconds.ToString("D2"));
		LevelInfoBehaviour.sb.Append(":");
		// The last field is the tenths digit followed by a 0. Only negative input other than -1
		// reaches the default case.
		switch (tenths)
		{
		case 0:
			LevelInfoBehaviour.sb.Append("00");
			break;
		case 1:
			LevelInfoBehaviour.sb.Append("10");
			break;
		case 2:
			LevelInfoBehaviour.sb.Append("20");
			break;
		case 3:
			LevelInfoBehaviour.sb.Append("30");
			break;
		case 4:
			LevelInfoBehaviour.sb.Append("40");
			break;
		case 5:
			LevelInfoBehaviour.sb.Append("50");
			break;
		case 6:
			LevelInfoBehaviour.sb.Append("60");
			break;
		case 7:
			LevelInfoBehaviour.sb.Append("70");
			break;
		case 8:
			LevelInfoBehaviour.sb.Append("80");
			break;
		case 9:
			LevelInfoBehaviour.sb.Append("90");
			break;
		default:
			LevelInfoBehaviour.sb.Append(tenths.ToString("D2"));
			break;
		}
		return LevelInfoBehaviour.sb.ToString();
	}
	/// <summary>
	/// Formats whole seconds as HH:MM:SS; 3725 gives 1 hour, 2 minutes and 5 seconds, which is
	/// "01:02:05".
	/// </summary>
	public static string convertToTime2(int tm)
	{
		if (tm == -1)
		{
			return "/";
		}
		LevelInfoBehaviour.sb.Length = 0;
		int hours = tm / 3600;
		int minutes = (tm - hours * 3600) / 60;
		int seconds = tm - hours * 3600 - minutes * 60;
		LevelInfoBehaviour.sb.Append(hours.ToString("D2"));
		LevelInfoBehaviour.sb.Append(":");
		LevelInfoBehaviour.sb.Append(minutes.ToString("D2"));
		LevelInfoBehaviour.sb.Append(":");
		LevelInfoBehaviour.sb.Append(seconds.ToString("D2"));
		return LevelInfoBehaviour.sb.ToString();
	}
	/// <summary>
	/// Checks the strictest threshold first, so the best rating reached wins. For level 1 (143,
	/// 109, 76), 100 is not below 76 but is below 109, so it gets 'G'. -1 and times at or above
	/// bronze give '/', as does any non-negative time on an all-zero row.
	/// </summary>
	public static char getVinylRating(int tm, int levelNumb)
	{
		if (tm == -1)
		{
			return '/';
		}
		if (tm < LevelInfoBehaviour.recordVinylTimes[levelNumb, 2])
		{
			return 'D';
		}
		if (tm < LevelInfoBehaviour.recordVinylTimes[levelNumb, 1])
		{
			return 'G';
		}
		if (tm < LevelInfoBehaviour.recordVinylTimes[levelNumb, 0])
		{
			return 'B';
		}
		return '/';
	}
	/// <summary>
	/// index picks the column: 0 bronze, 1 golden, 2 developer.
	/// </summary>
	public static int getRecordVinylTime(int index, int levelNumb)
	{
		return LevelInfoBehaviour.recordVinylTimes[levelNumb, index];
	}
	public static bool isScreenShown()
	{
		return LevelInfoBehaviour.isShown;
	}
	/// <summary>
	/// Fills and opens the panel for one level. It needs Start to have run, since it uses the
	/// cached elements, and it leaves the player frozen until exitScreen.
	/// </summary>
	public void showScreen(int levelNumber, int worldNumber)
	{
		this.openScreenAudio.Play();
		this.gm = 1;
		LevelInfoBehaviour.isShown = true;
		this.GUIBorderSelect.transform.position = new Vector3(0.26f, 0.55f, 0.1f);
		// Display numbers skip the boss slots: 1-3 as they are, 5-7 minus 1, 9-11 minus 2, later
		// ones minus 3, so 13 shows as Level 10. Levels 4, 8, 12 and 16 are titled Boss.
		if (levelNumber > 4 && levelNumber <= 7)
		{
			this.GUILevelName.text = "Level   " + (levelNumber - 1) + " :   " + LevelInfoBehaviour.levelNames[levelNumber];
		}
		else if (levelNumber == 8 || levelNumber == 4 || levelNumber == 16 || levelNumber == 12)
		{
			this.GUILevelName.text = "Boss   :   " + LevelInfoBehaviour.levelNames[levelNumber];
		}
		else if (levelNumber < 4)
		{
			this.GUILevelName.text = "Level   " + levelNumber + " :   " + LevelInfoBehaviour.levelNames[levelNumber];
		}
		else if (levelNumber > 8 && levelNumber < 12)
		{
			this.GUILevelName.text = "Level   " + (levelNumber - 2) + " :   " + LevelInfoBehaviour.levelNames[levelNumber];
		}
		else
		{
			this.GUILevelName.text = "Level   " + (levelNumber - 3) + " :   " + LevelInfoBehaviour.levelNames[levelNumber];
		}
		this.GUITreasuresAmount.text = SavedGameData.getFoundTreasures(levelNumber) + "  of   " + LevelInfoBehaviour.levelTreasures[levelNumber];
		this.GUIClef.enabled = true;
		this.GUIBorderSelect.enabled = true;
		this.GUIClefText.enabled = true;
		// Boss panels hide the vinyl and treasures and centre the clef. Bonus panels hide the clef
		// and preselect the vinyl by setting gm to 2. Other levels restore the stored positions
		// and show the vinyl only with item 1.
		if (LevelInfoBehaviour.levelScenes[levelNumber].StartsWith("Boss"))
		{
			if (Application.systemLanguage == SystemLanguage.Chinese)
			{
				UnityEngine.Object.Destroy(base.gameObject);
				UnityEngine.Object.Destroy(this);
			}
			this.GUIVinylText.enabled = false;
			this.GUIVinyl.enabled = false;
			this.GUIVinylTime.enabled = true;
			this.GUITreasuresAmount.enabled = false;
			this.GUITreasuresText.enabled = false;
			this.GUIClef.transform.position = new Vector3(0.5f, this.GUIClef.transform.position.y, this.GUIClef.transform.position.z);
			this.GUIClefText.transform.position = new Vector3(0.51f, this.GUIClefText.transform.position.y, this.GUIClefText.transform.position.z);
			this.GUIBorderSelect.transform.position = new Vector3(0.51f, this.GUIBorderSelect.transform.position.y, this.GUIBorderSelect.transform.position.z);
		}
		else if (LevelInfoBehaviour.levelScenes[levelNumber].StartsWith("Bonus"))
		{
			this.GUIClefText.enabled = false;
			this.GUIClef.enabled = false;
			this.GUIVinylTime.enabled = true;
			this.GUITreasuresAmount.enabled = false;
			this.GUITreasuresText.enabled = false;
			this.gm = 2;
			this.GUIBorderSelect.transform.position = new Vector3(0.5f, this.GUIBorderSelect.transform.position.y, this.GUIBorderSelect.transform.position.z);
		}
		else
		{
			if (SavedGameData.getBoughtItem(1))
			{
				this.GUIVinylText.enabled = true;
				this.GUIVinyl.enabled = true;
			}
			else
			{
				this.GUIVinylText.enabled = false;
				this.GUIVinyl.enabled = false;
			}
			this.GUIVinylTime.enabled = true;
			this.GUITreasuresAmount.enabled = true;
			this.GUITreasuresText.enabled = true;
			this.GUIClef.transform.position = this.GUIClefOrigPos;
			this.GUIClefText.transform.position = this.GUIClefTextOrigPos;
			this.GUIBorderSelect.transform.position = this.GUIBorderSelectOrigPos;
		}
		if (SavedGameData.hasCompletedLevel(levelNumber))
		{
			this.GUIClef.texture = this.clefCompleted;
		}
		else
		{
			this.GUIClef.texture = this.clefEmpty;
		}
		// 'D' means the developer time was beaten; the medal texture follows the rating whether or
		// not the vinyl is visible.
		char rating = LevelInfoBehaviour.getVinylRating(SavedGameData.getVinylTime(levelNumber), levelNumber);
		if (rating == 'B')
		{
			this.GUIVinyl.texture = this.vinylCompletedBronze;
		}
		else if (rating == 'G')
		{
			this.GUIVinyl.texture = this.vinylCompletedGold;
		}
		else if (rating == 'D')
		{
			this.GUIVinyl.texture = this.vinylCompletedDeveloper;
		}
		else
		{
			this.GUIVinylTime.text = "/";
			this.GUIVinyl.texture = this.vinylEmpty;
		}
		if (SavedGameData.getBoughtItem(1) || LevelInfoBehaviour.levelScenes[levelNumber].StartsWith("Bonus"))
		{
			// Rebuilt when item 1 is owned or for a bonus level, whose status line shows it
			// without item 1. Otherwise the static text from the previous panel remains.
			LevelInfoBehaviour.VinylText = string.Concat(new string[]
			{
				"Vinyl    Times\nBronze  :  ",
				LevelInfoBehaviour.convertToTime(LevelInfoBehaviour.getRecordVinylTime(0, levelNumber)),
				"\nGolden  :  ",
				LevelInfoBehaviour.convertToTime(LevelInfoBehaviour.getRecordVinylTime(1, levelNumber)),
				"\nDeveloper  :  ",
				LevelInfoBehaviour.convertToTime(LevelInfoBehaviour.getRecordVinylTime(2, levelNumber)),
				"\nYour time  :  ",
				LevelInfoBehaviour.convertToTime(SavedGameData.getVinylTime(levelNumber))
			});
			// -1 means no recorded time; otherwise the rating letter is appended, for example "
			// (G)".
			if (SavedGameData.getVinylTime(levelNumber) != -1)
			{
				LevelInfoBehaviour.VinylText = LevelInfoBehaviour.VinylText + " (" + LevelInfoBehaviour.getVinylRating(SavedGameData.getVinylTime(levelNumber), levelNumber) + ")";
			}
		}
		if (SavedGameData.hasCompletedLevel(levelNumber))
		{
			switch (SavedGameData.getDifficultyLevelCompleted(levelNumber))
			{
			case 0:
				LevelInfoBehaviour.clefText = "Completed on NORMAL";
				break;
			case 1:
				LevelInfoBehaviour.clefText = "Completed on HARD";
				break;
			case 2:
				LevelInfoBehaviour.clefText = "Completed on EASY";
				break;
			default:
				LevelInfoBehaviour.clefText = "Completed on CHEATERS MODE";
				break;
			}
			// The status line opens on the clef text to match gm 1, except on bonus panels, where
			// gm is 2 and the vinyl text shows.
			if (!LevelInfoBehaviour.levelScenes[levelNumber].StartsWith("Bonus"))
			{
				this.GUIVinylTime.text = LevelInfoBehaviour.clefText;
			}
			else
			{
				this.GUIVinylTime.text = LevelInfoBehaviour.VinylText;
			}
		}
		else
		{
			LevelInfoBehaviour.clefText = string.Empty;
			this.GUIVinylTime.text = string.Empty;
		}
		// A boss stays locked until the other three levels of its world are completed. The lock
		// enables GUIInfoText, which also blocks Play in Update, and hides the clef and the real
		// name.
		if (levelNumber == 4 && (!SavedGameData.hasCompletedLevel(1) || !SavedGameData.hasCompletedLevel(2) || !SavedGameData.hasCompletedLevel(3)))
		{
			this.GUIInfoText.guiText.enabled = true;
			this.GUIClef.enabled = false;
			this.GUIBorderSelect.enabled = false;
			this.GUIClefText.enabled = false;
			this.GUILevelName.text = "Boss  :   ???";
			this.GUIInfoText.guiText.text = "You first have to complete the other 3 levels of this world \nbefore you can fight this boss!";
		}
		else if (levelNumber == 8 && (!SavedGameData.hasCompletedLevel(5) || !SavedGameData.hasCompletedLevel(6) || !SavedGameData.hasCompletedLevel(7)))
		{
			this.GUIInfoText.guiText.enabled = true;
			this.GUIClef.enabled = false;
			this.GUIBorderSelect.enabled = false;
			this.GUIClefText.enabled = false;
			this.GUILevelName.text = "Boss  :   ???";
			this.GUIInfoText.guiText.text = "You first have to complete the other 3 levels of this world \nbefore you can fight this boss!";
		}
		else if (levelNumber == 12 && (!SavedGameData.hasCompletedLevel(9) || !SavedGameData.hasCompletedLevel(10) || !SavedGameData.hasCompletedLevel(11)))
		{
			this.GUIInfoText.guiText.enabled = true;
			this.GUIClef.enabled = false;
			this.GUIBorderSelect.enabled = false;
			this.GUIClefText.enabled = false;
			this.GUILevelName.text = "Boss  :   ???";
			this.GUIInfoText.guiText.text = "You first have to complete the other 3 levels of this world \nbefore you can \"fight\" this boss!";
		}
		else if (levelNumber == 16 && (!SavedGameData.hasCompletedLevel(13) || !SavedGameData.hasCompletedLevel(14) || !SavedGameData.hasCompletedLevel(15) || SavedGameData.getAllFoundTreasures() < 20))
		{
			this.GUIInfoText.guiText.enabled = true;
			this.GUIClef.enabled = false;
			this.GUIBorderSelect.enabled = false;
			this.GUIClefText.enabled = false;
			this.GUILevelName.text = "Boss  :   ???";
			if (SavedGameData.getAllFoundTreasures() < 20)
			{
				this.GUIInfoText.guiText.text = "You first need at least 20 treasures \nbefore you can fight this final boss!";
			}
			else
			{
				this.GUIInfoText.guiText.text = "You first have to complete the other 3 levels of this world first\nbefore you can fight this final boss!";
			}
		}
		else
		{
			this.GUIInfoText.guiText.enabled = false;
		}
		// Stored before activation so the next Update hit-tests against this level.
		this.currentLevelNumber = levelNumber;
		// Activating re-enables Update. The level select GUI is hidden, and the player's inputs
		// are reset and input and motor disabled while the panel is open.
		base.gameObject.SetActive(true);
		this.GUIObj.SetActive(false);
		this.PIC.resetInputs();
		this.CM.enabled = false;
		this.PIC.enabled = false;
	}
	/// <summary>
	/// Adds play time and saves the player and camera positions for the return to the level select.
	/// It then writes the scene name, gm and flags into LoadingData on _LOADING and keeps that
	/// object across scene loads.
	/// </summary>
	private void playLevel()
	{
		GameObject.FindWithTag("MainCamera").GetComponent<FadeScreenTexture>().setGrab(true);
		SavedGameData.increasePlayTime(Time.timeSinceLevelLoad);
		SavedGameData.setPlayerPositionInLevelSelect(GameObject.FindWithTag("Player").transform.position);
		SavedGameData.setCameraPositionInLevelSelect(GameObject.FindWithTag("MainCamera").transform.position);
		GameObject.Find("_LOADING").GetComponent<LoadingData>().levelName = LevelInfoBehaviour.levelScenes[this.currentLevelNumber];
		GameObject.Find("_LOADING").GetComponent<LoadingData>().levelNum = -1;
		GameObject.Find("_LOADING").GetComponent<LoadingData>().showAd = false;
		GameObject.Find("_LOADING").GetComponent<LoadingData>().gameMode = this.gm;
		UnityEngine.Object.DontDestroyOnLoad(GameObject.Find("_LOADING"));
	}
	/// <summary>
	/// Reverses showScreen: hides the panel, shows the level select GUI and re-enables player
	/// movement and input.
	/// </summary>
	private void exitScreen()
	{
		LevelInfoBehaviour.isShown = false;
		base.gameObject.SetActive(false);
		this.GUIObj.SetActive(true);
		this.CM.enabled = true;
		this.PIC.enabled = true;
	}
}
