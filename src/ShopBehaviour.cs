/*
 * Runs an in-world shop where the player spends collected notes on four unlockable items, each
 * also gated by a count of found treasures. Entering the trigger calls openShop, which takes
 * control from the player and hands the camera to a spline. Once SplineInterpolator reports its
 * back loop, Update shows the GUI and pauses the game. Touches then give press feedback when they
 * begin and act when they end: a buy button opens a yes/no dialog whose Yes writes the purchase to
 * SavedGameData, an info icon swaps the list for item text, and quit either returns from that text
 * or asks GUICamera to resume. Four parallel arrays indexed 0 to 3 hold each item's data, while
 * buttons and their handlers number items 1 to 4.
 */
using UnityEngine;

public class ShopBehaviour : MonoBehaviour {
private GameObject player;
private GameObject CAM;
private GameObject camShopSphere;
private GameObject shopGUI;
private GameObject notesCollected;
private GameObject treasuresCollected;
/// <summary>
/// Set by openShop when the player walks in and cleared by closeShopGUI; it stays true while the
/// camera is still travelling, before any GUI is shown.
/// </summary>
public bool shopOpened = false;
/// <summary>
/// Becomes true only once showShopGUI runs, so Update's touch handling is skipped during the camera
/// travel.
/// </summary>
public bool guiOpened = false;
private GUIText button1GUI;
private GUIText button2GUI;
private GUIText button3GUI;
private GUIText button4GUI;
private GUIText quitGUI;
private GUITexture button1BackGUI;
private GUITexture button2BackGUI;
private GUITexture button3BackGUI;
private GUITexture button4BackGUI;
private GUITexture quitBackGUI;
private GUIText price1Text;
private GUIText price2Text;
private GUIText price3Text;
private GUIText price4Text;
private GUIText required1Text;
private GUIText required2Text;
private GUIText required3Text;
private GUIText required4Text;
private GUIText description1Text;
private GUIText description2Text;
private GUIText description3Text;
private GUIText description4Text;
private GUITexture info1;
private GUITexture info2;
private GUITexture info3;
private GUITexture info4;
private GUIText requiredText;
private GUIText priceText;
private GUIText ownNotes;
private GUIText ownTreasures;

/// <summary>
/// While true, touches are tested only against the Yes and No buttons and the item buttons are
/// ignored.
/// </summary>
private bool confirmDialog = false;
private GameObject confirmationDialog;
private GUITexture confirmYesButton;
private GUITexture confirmNoButton;
private GUIText confirmYesText;
private GUIText confirmNoText;
private GUIText questionText;
private GUIText infoText;
/// <summary>
/// Starts true so the first trigger entry can open the shop; it is cleared on opening and set again
/// only when the player leaves the trigger, so standing inside after closing does not reopen it.
/// </summary>
public bool alreadyOut = true;
/// <summary>
/// Holds the 0-based item index chosen in buttonPressed, which the Yes handler uses to mark the
/// purchase and look up its price. It is assigned in the same step that sets confirmDialog, so the
/// initial -1 is not read through Yes.
/// </summary>
private int confirmType = -1;
private GameObject shopSign;
private GameObject bonusLevelTele;
private GameObject normalClick;
private GameObject wrongClick;

/// <summary>
/// These four arrays are parallel: index i of each describes the same item, and the code reads
/// indices 0 to 3 through four fixed sets of widgets, so all four must keep exactly four entries in
/// matching order.
/// </summary>
private string[] descriptionItem = new string[]{"Unlock Pedal-Up attack", "Unlock Vinyl mode", "Free Pedal-Up each level.", "???"};
private string[] infoItemString = new string[]{"If you have collected a Pedal-Up, \nyou can use it to perform a Pedal-Up attack.\nTo initiate this attack: " +
	"\n1. Hold the Jump and Attack buttons simultaneously for 2 seconds. \n2. Move the blue target with your finger to where you want to shoot. \n3. Tap the throw button (+) to throw the dynamite. " +
	"\n4. Finally, hold the Jump and Attack buttons simultaneously \nto let the dynamite explode!", "If you select a level, you can now tap on the Vinyl mode \nto play the level against the clock.\nA Bronze time is enough to win the Vinyl. " +
	"\nHowever, you need a GOLDEN time in each level to complete the game for 100%.\n Please keep in mind that you can play the Vinyl mode \nonly if you have completed the level at least once before." +	
	"\nTIP: Yellow, blue and red clocks are respectively worth 1, 2 and 3 seconds.","Get a free Pedal-Up at the beginning of each level.", "You have unlocked a bonus level.\nThe portal to this level is located to the right of the shop."};
/// <summary>
/// An item is affordable only when found treasures reach its required count and collected notes
/// reach its price; for example, item 0 needs 13 treasures and 500 notes.
/// </summary>
private int[] requiredTreasuresItem = new int[]{13, 2, 18, 27};
private int[] priceNotesItem = new int[]{500, 300, 1000, 1500};
/// <summary>
/// Lets Update read saved progress once, on the first frame, to set the sign and teleporter
/// visibility.
/// </summary>
private bool firstTime = true;

void Start () {
	// When the platform can check the build and reports it as not genuine, the player object is
	// destroyed.
	if (Application.genuineCheckAvailable && !Application.genuine) {
		Destroy (GameObject.FindWithTag ("Player"));
	}
	player = GameObject.FindWithTag("Player");
	CAM = GameObject.FindWithTag("MainCamera");
	camShopSphere = GameObject.Find("CamShopSphere");
	shopGUI = GameObject.Find("ShopGUI");
	notesCollected = GameObject.Find("OwnNotes");
	treasuresCollected = GameObject.Find("OwnTreasures");
	button1GUI = GameObject.Find("BuyButton1").guiText;
	button2GUI = GameObject.Find("BuyButton2").guiText;
	button3GUI = GameObject.Find("BuyButton3").guiText;
	button4GUI = GameObject.Find("BuyButton4").guiText;
	infoText = GameObject.Find("InfoItemText").guiText;
	// Font sizes scale with the shorter screen side. For example, at 1280x720 the base is 720:
	// 720/30.5 gives 23 for the buy buttons, 720/22.2 gives 32 for info and prices, and 720/24.4
	// gives 29 for the dialog.
	int buttonSize = (int)(Mathf.Min(Screen.width, Screen.height)/30.5f);
	button1GUI.fontSize = buttonSize;
	button2GUI.fontSize = buttonSize;
	button3GUI.fontSize = buttonSize;
	button4GUI.fontSize = buttonSize;
	quitGUI = GameObject.Find("QuitButton").guiText;
	int infoSize = (int)(Mathf.Min(Screen.width, Screen.height)/22.2f);
	quitGUI.fontSize = infoSize;
	infoText.fontSize = infoSize;
	bonusLevelTele = GameObject.Find("TeleporterBonusLevel1");

	confirmationDialog = GameObject.Find("ConfirmationDialog");
	questionText = GameObject.Find("ConfirmationDialog/Question").guiText;
	confirmNoButton = GameObject.Find("ConfirmationDialog/NoButton").guiTexture;
	confirmYesButton = GameObject.Find("ConfirmationDialog/YesButton").guiTexture;
	confirmYesText = GameObject.Find("ConfirmationDialog/YesText").guiText;
	confirmNoText = GameObject.Find("ConfirmationDialog/NoText").guiText;
	int yesNoSize = (int)(Mathf.Min(Screen.width, Screen.height)/24.4f);
	confirmYesText.fontSize = yesNoSize;
	confirmNoText.fontSize = yesNoSize;
	questionText.fontSize = yesNoSize;
	// The dialog and the whole shop GUI are found first and deactivated afterwards, because
	// GameObject.Find does not return inactive objects.
	confirmationDialog.SetActive(false);
	quitBackGUI = GameObject.Find("QuitButtonBack").guiTexture;
	ownNotes = GameObject.Find("OwnNotes").guiText;
	ownTreasures = GameObject.Find("OwnTreasures").guiText;
	priceText = GameObject.Find("PriceText").guiText;
	requiredText = GameObject.Find("RequiredText").guiText;
	button1BackGUI = GameObject.Find("BuyButton1Back").guiTexture;
	button2BackGUI = GameObject.Find("BuyButton2Back").guiTexture;
	button3BackGUI = GameObject.Find("BuyButton3Back").guiTexture;
	button4BackGUI = GameObject.Find("BuyButton4Back").guiTexture;
	price1Text = GameObject.Find("Price1").guiText;
	price2Text = GameObject.Find("Price2").guiText;
	price3Text = GameObject.Find("Price3").guiText;
	price4Text = GameObject.Find("Price4").guiText;
	price1Text.fontSize = infoSize;
	price2Text.fontSize = infoSize;
	price3Text.fontSize = infoSize;
	price4Text.fontSize = infoSize;
	required1Text = GameObject.Find("Required1").guiText;
	required2Text = GameObject.Find("Required2").guiText;
	required3Text = GameObject.Find("Required3").guiText;
	required4Text = GameObject.Find("Required4").guiText;
	required1Text.fontSize = infoSize;
	required2Text.fontSize = infoSize;
	required3Text.fontSize = infoSize;
	required4Text.fontSize = infoSize;
	description1Text = GameObject.Find("Description1").guiText;
	description2Text = GameObject.Find("Description2").guiText;
	description3Text = GameObject.Find("Description3").guiText;
	description4Text = GameObject.Find("Description4").guiText;
	description1Text.fontSize = infoSize;
	description2Text.fontSize = infoSize;
	description3Text.fontSize = infoSize;
	description4Text.fontSize = infoSize;
	info1 = GameObject.Find("Info1").guiTexture;
	info2 = GameObject.Find("Info2").guiTexture;
	info3 = GameObject.Find("Info3").guiTexture;
	info4 = GameObject.Find("Info4").guiTexture;
	normalClick = GameObject.Find("NormalClick");
	wrongClick = GameObject.Find("WrongClick");
	GameObject.Find("RequiredText").guiText.fontSize = infoSize;
	GameObject.Find("PriceText").guiText.fontSize = infoSize;
	notesCollected.guiText.fontSize = infoSize;
	treasuresCollected.guiText.fontSize = infoSize;
	infoText.enabled = false;
		
	shopSign = GameObject.Find ("ShopSign");
	
	// Hidden here so the GUI appears only through showShopGUI.
	shopGUI.SetActive(false);
}

/// <summary>
/// Restores the item list after an info page: the quit label returns to QUIT and the info text is
/// hidden.
/// </summary>
public void reOpenShop(){
	quitGUI.text = "QUIT";
	setAllTextShop (true);
	infoText.enabled = false;
}

void Update () {
	// On the first frame, completing level 1 removes the sign, and the bonus teleporter stays
	// hidden until item index 3 has been bought.
	if (firstTime) {
		if (SavedGameData.hasCompletedLevel(1)) {
			shopSign.SetActive (false);
		}
		if (!SavedGameData.getBoughtItem(3)) {
			bonusLevelTele.SetActive (false);
		}
		firstTime = false;
	}
	// While the sign is active, the shop does nothing: Update and both trigger handlers return
	// early.
	if (shopSign.activeInHierarchy) {
		return;
	}
	// Clearing the back-loop flag right after showing the GUI makes this branch run once per
	// visit.
	if (shopOpened && !guiOpened && CAM.GetComponent<SplineInterpolator>().getBackLoop ()) {
		showShopGUI();
		CAM.GetComponent<SplineInterpolator>().setBackLoop (false);
	}

	if (shopOpened && guiOpened) {
		// Every active touch is handled in this frame, so two fingers can each trigger an action.
		for(int i = 0; i < Input.touchCount; i++) {
			Touch touch = Input.GetTouch(i);
			Vector3 touchPos = new Vector3 (touch.position.x, touch.position.y, 0f);
			switch(touch.phase) {
				case TouchPhase.Began:
					// On touch begin, the first button hit shrinks slightly as press feedback, and
					// the action waits for release.
					if(!confirmDialog) {
						if (button1BackGUI.enabled && button1BackGUI.HitTest(touchPos)) {
							button1BackGUI.transform.localScale = new Vector3 (button1BackGUI.transform.localScale.x- 0.02f, button1BackGUI.transform.localScale.y - 0.02f, button1BackGUI.transform.localScale.z);
						} else if (button2BackGUI.enabled && button2BackGUI.HitTest(touchPos)) {
							button2BackGUI.transform.localScale = new Vector3 (button2BackGUI.transform.localScale.x- 0.02f, button2BackGUI.transform.localScale.y - 0.02f, button2BackGUI.transform.localScale.z);
						} else if (button3BackGUI.enabled && button3BackGUI.HitTest(touchPos)) {
							button3BackGUI.transform.localScale = new Vector3 (button3BackGUI.transform.localScale.x- 0.02f, button3BackGUI.transform.localScale.y - 0.02f, button3BackGUI.transform.localScale.z);
						} else if (button4BackGUI.enabled && button4BackGUI.HitTest(touchPos)) {
							button4BackGUI.transform.localScale = new Vector3 (button4BackGUI.transform.localScale.x- 0.02f, button4BackGUI.transform.localScale.y - 0.02f, button4BackGUI.transform.localScale.z);
						} else if(quitBackGUI.enabled && quitBackGUI.HitTest(touchPos)) {
							quitBackGUI.transform.localScale = new Vector3 (quitBackGUI.transform.localScale.x - 0.05f, quitBackGUI.transform.localScale.y - 0.05f, quitBackGUI.transform.localScale.z);
						}
					} else {
						if(confirmYesButton.HitTest(touchPos)) {
							confirmYesButton.transform.localScale = new Vector3 (confirmYesButton.transform.localScale.x - 0.05f, confirmYesButton.transform.localScale.y - 0.05f, confirmYesButton.transform.localScale.z);							
						} else if(confirmNoButton.HitTest(touchPos)) {
							confirmNoButton.transform.localScale = new Vector3 (confirmNoButton.transform.localScale.x - 0.05f, confirmNoButton.transform.localScale.y - 0.05f, confirmNoButton.transform.localScale.z);							
						}
					}
				break;
				
				// A cancelled touch is handled like an ended one, so it still fires the button
				// under it.
				case TouchPhase.Canceled:
				case TouchPhase.Ended:
					if(!confirmDialog) {
						if (button1BackGUI.enabled && button1BackGUI.HitTest(touchPos)) {
							buttonPressed(1);
						} else if (button2BackGUI.enabled && button2BackGUI.HitTest(touchPos)) {
							buttonPressed(2);
						} else if (button3BackGUI.enabled && button3BackGUI.HitTest(touchPos)) {
							buttonPressed(3);
						} else if (button4BackGUI.enabled && button4BackGUI.HitTest(touchPos)) {
							buttonPressed(4);
						} else if(quitBackGUI.enabled && quitBackGUI.HitTest(touchPos) && !infoText.enabled) {
							CAM.GetComponent<GUICamera>().tryResumeGame();
						} else if(quitBackGUI.enabled && quitBackGUI.HitTest(touchPos) && infoText.enabled) {
							reOpenShop();
							normalClick.audio.Play();
						} else if (info1.enabled && info1.HitTest(touchPos)) {
							getInfoOfItem(1);
						} else if (info2.enabled && info2.HitTest(touchPos)) {
							getInfoOfItem(2);
						} else if (info3.enabled && info3.HitTest(touchPos)) {
							getInfoOfItem(3);
						} else if (info4.enabled && info4.HitTest(touchPos)) {
							getInfoOfItem(4);
						}
					} else {
						if(confirmYesButton.HitTest(touchPos)) {
							// The purchase takes effect by marking the item bought and adding the
							// negated price; for example, confirming item 0 takes 500 notes.
							SavedGameData.setBoughtItem(confirmType, true);
							SavedGameData.addCollectedNotes(-priceNotesItem[confirmType]);
							// Lets this source play even while the audio listener is paused, which
							// matters because the shop runs with the game paused.
							audio.ignoreListenerPause = true;
							audio.Play();
							confirmDialog = false;
							confirmationDialog.SetActive(false);
							// Saving before refreshing means the refresh reads the new bought
							// state and note total.
							SavedGameData.saveLevelData();
							getShopData();
							setAllTextShop(true);
						} else if(confirmNoButton.HitTest(touchPos)) {
							confirmDialog = false;
							normalClick.audio.Play();
							confirmationDialog.SetActive(false);
						} 
					}
					// Every release, on a button or not, snaps all buttons back to fixed scales,
					// which undoes the shrink from touch begin. These constants must match the
					// buttons' resting sizes in the scene.
					button1BackGUI.transform.localScale = new Vector3 (0.12f, 0.12f, button1BackGUI.transform.localScale.z);
					button2BackGUI.transform.localScale = new Vector3 (0.12f, 0.12f, button2BackGUI.transform.localScale.z);
					button3BackGUI.transform.localScale = new Vector3 (0.12f, 0.12f, button3BackGUI.transform.localScale.z);
					button4BackGUI.transform.localScale = new Vector3 (0.12f, 0.12f, button4BackGUI.transform.localScale.z);
					quitBackGUI.transform.localScale = new Vector3 (0.25f, 0.2f, quitBackGUI.transform.localScale.z);
					confirmYesButton.transform.localScale = new Vector3 (0.25f,0.22f, confirmYesButton.transform.localScale.z);
					confirmNoButton.transform.localScale = new Vector3 (0.25f, 0.22f, confirmNoButton.transform.localScale.z);
				break;
			}
		}
	}

}

/// <summary>
/// Shows or hides the item list. With set false, every widget is hidden. With set true, buy backs
/// return only for unbought items and info icons only for bought ones.
/// </summary>
void setAllTextShop(bool set){
	int notes = SavedGameData.getTotalCollectedNotes();
	int treasures = SavedGameData.getAllFoundTreasures();
	// Only the set-true case is gated: a bought item's back stays disabled, while set false hides
	// every back regardless.
	if ((set && !SavedGameData.getBoughtItem(0)) || !set) {
		button1BackGUI.enabled = set;
	}
	if (!SavedGameData.getBoughtItem (0)) {
		// Unaffordable items are dimmed: the back gets alpha 0.2 and the label alpha 0.6. For
		// example, with 400 notes and 20 treasures, item 0 (500 notes) is dimmed, but item 1 (300
		// notes, 2 treasures) is not.
		if (priceNotesItem[0] > notes || requiredTreasuresItem [0] > treasures) {	
				button1BackGUI.color = new Color(button1BackGUI.color.r, button1BackGUI.color.g, button1BackGUI.color.b, 0.2f);
				button1GUI.color = new Color(button1GUI.color.r, button1GUI.color.g, button1GUI.color.b, 0.6f);
			}
	}
	if ((set && !SavedGameData.getBoughtItem(1)) || !set) {
		button2BackGUI.enabled = set;
	}
	if (!SavedGameData.getBoughtItem (1)) {
		if (priceNotesItem[1] > notes || requiredTreasuresItem [1] > treasures) {
				button2BackGUI.color = new Color(button2BackGUI.color.r, button2BackGUI.color.g, button2BackGUI.color.b, 0.2f);
				button2GUI.color = new Color(button2GUI.color.r, button2GUI.color.g, button2GUI.color.b, 0.6f);
			}
	}
	if ((set && !SavedGameData.getBoughtItem(2)) || !set) {
		button3BackGUI.enabled = set;
	}
	// Item index 2 also depends on item 0. It is dimmed while item 0 is unbought, or while it is
	// itself unbought and unaffordable, and otherwise restored to alpha 0.5 and 1. This is the
	// only item whose alpha is set in both branches.
	if (!SavedGameData.getBoughtItem (0) || ((SavedGameData.getBoughtItem (2) == false) && (priceNotesItem[2] > notes || requiredTreasuresItem [2] > treasures))) {
		button3BackGUI.color = new Color(button3BackGUI.color.r, button3BackGUI.color.g, button3BackGUI.color.b, 0.2f);
		button3GUI.color = new Color(button3GUI.color.r, button3GUI.color.g, button3GUI.color.b, 0.6f);
	} else {
		button3BackGUI.color = new Color(button3BackGUI.color.r, button3BackGUI.color.g, button3BackGUI.color.b, 0.50f);
		button3GUI.color = new Color(button3GUI.color.r, button3GUI.color.g, button3GUI.color.b, 1f);
	}
	if ((set && !SavedGameData.getBoughtItem(3)) || !set) {
		button4BackGUI.enabled = set;
	}
	if (!SavedGameData.getBoughtItem (3)) {
		if (priceNotesItem[3] > notes || requiredTreasuresItem [3] > treasures) {
				button4BackGUI.color = new Color(button4BackGUI.color.r, button4BackGUI.color.g, button4BackGUI.color.b, 0.2f);
				button4GUI.color = new Color(button4GUI.color.r, button4GUI.color.g, button4GUI.color.b, 0.6f);
			}
	}
	button1GUI.enabled = set;
	button2GUI.enabled = set;
	button3GUI.enabled = set;
	button4GUI.enabled = set;
	price1Text.enabled = set;
	price2Text.enabled = set;
	price3Text.enabled = set;
	price4Text.enabled = set;
	required1Text.enabled = set;
	required2Text.enabled = set;
	required3Text.enabled = set;
	required4Text.enabled = set;
	description1Text.enabled = set;
	description2Text.enabled = set;
	description3Text.enabled = set;
	description4Text.enabled = set;
	if (set) {
		info1.enabled = SavedGameData.getBoughtItem(0);
		info2.enabled = SavedGameData.getBoughtItem(1);
		info3.enabled = SavedGameData.getBoughtItem(2);
		info4.enabled = SavedGameData.getBoughtItem(3);
	} else {	
		info1.enabled = set;
		info2.enabled = set;
		info3.enabled = set;
		info4.enabled = set;
	}
	requiredText.enabled = set;
	priceText.enabled = set;
	ownNotes.enabled = set;
	ownTreasures.enabled = set;
}

/// <summary>
/// Takes a 1-based item number, switches the quit label to BACK, hides the list and shows a single
/// text in its place.
/// </summary>
void getInfoOfItem(int index){
	normalClick.audio.Play();
	quitGUI.text = "BACK";
	// Bought items show their entry from infoItemString; unbought items show a notice instead, and
	// item index 2 also explains that it requires item 0.
	if (SavedGameData.getBoughtItem (index - 1)) {
		infoText.text = infoItemString[index-1];
		infoText.enabled = true;
		setAllTextShop(false);
	} else {
		setAllTextShop(false);
		if ((index - 1) == 2) {
			infoText.text = "This info is only available if you buy the item. \nAlso, you can only buy this item if you have already bought \n the 'Unlock Pedal-Up attack' item.";
		} else {
			infoText.text = "This info is only available if you buy the item.";
		}
		infoText.enabled = true;
	}	
}

/// <summary>
/// Takes a 1-based button number. A buy is offered only for an unbought item whose note price and
/// treasure requirement are met; otherwise the wrong-click sound plays and nothing else changes.
/// </summary>
void buttonPressed(int index){
	int notes = SavedGameData.getTotalCollectedNotes();
	int treasures = SavedGameData.getAllFoundTreasures();
	switch(index){
	case 1:
		if(!SavedGameData.getBoughtItem(0) && treasures >= requiredTreasuresItem[0] && notes >= priceNotesItem[0]) {
			normalClick.audio.Play();
			confirmationDialog.SetActive(true);
			confirmDialog = true;
			// The price is built into the question text, so it always matches priceNotesItem.
			questionText.text = "Are   you   sure   that   you   want   to  \nbuy   this   item   for   " + priceNotesItem[0] + "   notes ?";
			confirmType = 0;
		} else {
			wrongClick.audio.Play ();
		}
		break;
	case 2:
		if(!SavedGameData.getBoughtItem(1) && treasures >= requiredTreasuresItem[1] && notes >= priceNotesItem[1]) {
			normalClick.audio.Play();
			confirmationDialog.SetActive(true);
			confirmDialog = true;
			questionText.text = "Are   you   sure   that   you   want   to  \nbuy   this   item   for   " + priceNotesItem[1] + "   notes ?";
			confirmType = 1;
		} else {
			wrongClick.audio.Play ();
		}
		break;
	case 3:
		// Besides the usual checks, item index 2 can be offered only after item 0 has been bought.
		if(!SavedGameData.getBoughtItem(2) && treasures >= requiredTreasuresItem[2] && notes >= priceNotesItem[2] && SavedGameData.getBoughtItem(0)) {
			normalClick.audio.Play();
			confirmationDialog.SetActive(true);
			confirmDialog = true;
			questionText.text = "Are   you   sure   that   you   want   to  \nbuy   this   item   for   " + priceNotesItem[2] + "   notes ?";
			confirmType = 2;
		} else {
			wrongClick.audio.Play ();
		}
		break;
	case 4:
		if(!SavedGameData.getBoughtItem(3) && treasures >= requiredTreasuresItem[3] && notes >= priceNotesItem[3]) {
			normalClick.audio.Play();
			confirmationDialog.SetActive(true);
			confirmDialog = true;
			questionText.text = "Are   you   sure   that   you   want   to  \nbuy   this   item   for   " + priceNotesItem[3] + "   notes ?";
			confirmType = 3;
		} else {
			wrongClick.audio.Play ();
		}
		break;
	}
}

/// <summary>
/// The shop opens only for the player, only when it is not already open, and only after the player
/// has left the trigger since the last opening.
/// </summary>
void OnTriggerEnter (Collider coll) {
	if (shopSign.activeInHierarchy) {
		return;
	}
	if(coll.gameObject == player && !shopOpened && alreadyOut) {
		openShop();
		alreadyOut = false;
	} 

}

/// <summary>
/// Re-arms alreadyOut so the next entry can open the shop again.
/// </summary>
void OnTriggerExit (Collider coll) {
	if (shopSign.activeInHierarchy) {
		return;
	}
	if(coll.gameObject == player) {
		alreadyOut = true;
	}
}

/// <summary>
/// Called from Update once the camera spline reports its back loop. It pauses the game, stops both
/// spline components so the camera holds its position, and always starts with the confirmation
/// dialog closed.
/// </summary>
private void showShopGUI () {
	guiOpened = true;
	CAM.GetComponent<GUICamera>().pauseTheGame();
	CAM.GetComponent<SplineController>().enabled = false;
	CAM.GetComponent<SplineInterpolator>().enabled = false;
	shopGUI.SetActive(true);
	confirmDialog = false;
	confirmationDialog.SetActive(false);
}

/// <summary>
/// Undoes openShop: it restores the rail camera and player control, resets both open flags so the
/// trigger can reopen the shop, and saves progress.
/// </summary>
public void closeShopGUI() {
	shopGUI.SetActive (false);
	CAM.GetComponent<RailCamera>().enabled = true;
	player.GetComponent<CharacterMotor>().canControl = true;
	confirmDialog = false;
	confirmationDialog.SetActive(false);
	shopOpened = false;
	guiOpened = false;
	SavedGameData.saveLevelData();
}

/// <summary>
/// Starts a visit. It fills the shop data first, then takes control from the player and switches
/// the camera from its rail to the spline components that Update waits on.
/// </summary>
private void openShop() {
	shopOpened = true;
	getShopData();
	// The spline sphere is moved to the camera's current position, presumably so the spline path
	// starts from there.
	camShopSphere.transform.position = CAM.transform.position;
	player.GetComponent<CharacterMotor>().canControl = false;
	CAM.GetComponent<RailCamera>().enabled = false;
	CAM.GetComponent<SplineController>().enabled = true;
	CAM.GetComponent<SplineInterpolator>().enabled = true;
	setAllTextShop (true); 
}
/// <summary>
/// Refreshes the note and treasure totals and the per-item labels from SavedGameData. It runs on
/// opening and after each purchase.
/// </summary>
private void getShopData() {
	int notes = SavedGameData.getTotalCollectedNotes();
	int treasures = SavedGameData.getAllFoundTreasures();
	notesCollected.guiText.text = "Notes collected: " + notes;
	treasuresCollected.guiText.text = "Treasures found: " + treasures;
	// After item index 3 is bought, the bonus teleporter becomes active without reloading.
	if (!bonusLevelTele.activeInHierarchy && SavedGameData.getBoughtItem (3)) {
		bonusLevelTele.SetActive (true);
	}
	price1Text.text = priceNotesItem[0].ToString ();
	price2Text.text = priceNotesItem[1].ToString ();
	price3Text.text = priceNotesItem[2].ToString ();
	price4Text.text = priceNotesItem[3].ToString ();
	// Each price turns red when it exceeds the collected notes and green otherwise; the
	// requirement labels below follow the same rule against treasures.
	if (priceNotesItem [0] > notes) {
		price1Text.color = Color.red;
	} else {
		price1Text.color = Color.green;
	}
	if (priceNotesItem [1] > notes) {
		price2Text.color = Color.red;
	} else {
		price2Text.color = Color.green;
	}
	if (priceNotesItem [2] > notes) {
		price3Text.color = Color.red;
	} else {
		price3Text.color = Color.green;
	}
	if (priceNotesItem [3] > notes) {
		price4Text.color = Color.red;
	} else {
		price4Text.color = Color.green;
	}
	required1Text.text = requiredTreasuresItem[0].ToString ();
	required2Text.text = requiredTreasuresItem[1].ToString ();
	required3Text.text = requiredTreasuresItem[2].ToString ();
	required4Text.text = requiredTreasuresItem[3].ToString ();
	if (requiredTreasuresItem [0] > treasures) {
		required1Text.color = Color.red;
	} else {
		required1Text.color = Color.green;
	}
	if (requiredTreasuresItem [1] > treasures) {
		required2Text.color = Color.red;
	} else {
		required2Text.color = Color.green;
	}
	if (requiredTreasuresItem [2] > treasures) {
		required3Text.color = Color.red;
	} else {
		required3Text.color = Color.green;
	}
	if (requiredTreasuresItem [3] > treasures) {
		required4Text.color = Color.red;
	} else {
		required4Text.color = Color.green;
	}
	description1Text.text = descriptionItem [0];
	description2Text.text = descriptionItem [1];
	description3Text.text = descriptionItem [2];
	description4Text.text = descriptionItem [3];	
	// Info icons are available only for bought items.
	info1.enabled = SavedGameData.getBoughtItem(0);
	info2.enabled = SavedGameData.getBoughtItem(1);
	info3.enabled = SavedGameData.getBoughtItem(2);
	info4.enabled = SavedGameData.getBoughtItem(3);
	// Bought items override the colours set above: their back is disabled, the label reads
	// BOUGHT!, and the price and requirement show a slash in green.
	if(SavedGameData.getBoughtItem(0)) {
		button1BackGUI.enabled = false;
		button1GUI.text = "BOUGHT!";
		button1GUI.color = Color.green;
		description1Text.color = Color.green;
		required1Text.color = Color.green;
		required1Text.text = "/";
		price1Text.color = Color.green;
		price1Text.text = "/";
	} 
	if(SavedGameData.getBoughtItem(1)) {
		button2BackGUI.enabled = false;
		button2GUI.text = "BOUGHT!";
		button2GUI.color = Color.green;
		description2Text.color = Color.green;
		required2Text.color = Color.green;
		required2Text.text = "/";
		price2Text.color = Color.green;
		price2Text.text = "/";
	} 
	if(SavedGameData.getBoughtItem(2)) {
		button3BackGUI.enabled = false;
		button3GUI.text = "BOUGHT!";
		button3GUI.color = Color.green;
		description3Text.color = Color.green;
		required3Text.color = Color.green;
		required3Text.text = "/";
		price3Text.color = Color.green;
		price3Text.text = "/";
	} 
	if(SavedGameData.getBoughtItem(3)) {
		button4BackGUI.enabled = false;
		button4GUI.text = "BOUGHT!";
		button4GUI.color = Color.green;
		description4Text.color = Color.green;
		required4Text.color = Color.green;
		required4Text.text = "/";
		price4Text.color = Color.green;
		price4Text.text = "/";
	} 
}

/// <summary>
/// True from the moment the player enters until closeShopGUI runs, including the camera travel
/// before the GUI appears.
/// </summary>
public bool isOpened() {
	return (shopOpened || guiOpened);
}
	
}
