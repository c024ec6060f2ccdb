/*
 * Scrolls a block of credits text up the screen and leaves for another scene on any touch. Start
 * sizes the credits and the "ContinueGUI" prompt from the smaller screen side, then fills in the
 * text. Update raises the object each frame, shows the prompt past a height, and changes its
 * wording once the "Music" audio has stopped and the scroll has gone further. Leaving goes through
 * setLoadingScene, which stores the target on the "_LOADING" object before loading the "Loading"
 * scene.
 */
using UnityEngine;

public class CreditList : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		//This is the size
		guiText.fontSize = Mathf.Min(Screen.width, Screen.height)/22;
		
		// The prompt uses a larger divisor than the credits, so it is smaller: on a 480x800
		// screen, 480/22 gives 21 for the credits and 480/39 gives 12 for the prompt.
		GameObject.Find ("ContinueGUI").guiText.fontSize = Mathf.Min(Screen.width, Screen.height)/39;

		guiText.text = "The Harmony Of Buku (Android) \n" +
				"Developed by Example Studio\n" +
				"\nPRODUCER/PROGRAMMER: \n" +
				" Lorenzo Falco \n" +
			"\nQA TESTERS: \n" +
				" Jonas Berger \n" +
				" Clara Hendriks \n" +
				" Pieter Hendriks \n" +
				" Aleksi Virtanen \n" +
			"\nMUSIC COMPOSER: \n" +
				" Erik Lindqvist \n" +
			"\nVOICE ACTORS: \n" +
				" Pablo Moreno (Gorouch) \n" +
				" David Kessler (Boa Boa, Woodwhacker) \n" +
			"\nSTORY WRITER: \n" +
				" Aleksi Virtanen \n" +
			"\nLOGO DESIGNER: \n" +
				" Rudi Hartono \n" +
			"\nBUKU RESTYLING: \n" +
				" Hugo Salinas\n" +
			"\nPROOFREADER: \n" +
				" Wim Claessens \n" +
			"\nSPECIAL THANKS TO: \n" +
				" Clara Hendriks \n" +
				" Aleksi Virtanen \n" +
				" Sven Holm \n" +
				" Nils Strand \n" +
				" Jonas Berger \n" +
				" Bastien Leclercq \n" +
				" Sam Idris \n" +
			"\nADDITIONAL MUSIC LICENSED UNDER CC\nBy Attr. 3.0:\n" +
			"From Kevin MacLeod (incompetech.com):\n" +
			"Firebrand\n" +
			"Bassa Island Game Loop\n"+
			"Teller Of Tales\n"+
			"Constance\n"+
			"Lord of the Land\n" +
			"\nSOUND EFFECTS:\n" +
			"Freesfx.co.uk\n" +
			"\nThank you for playing The Harmony Of Buku!\n http://thob.example"
			;
		
		loadLanguageData();
		
		Application.targetFrameRate = 30;
	}
	
	void loadLanguageData() {
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Scaling by deltaTime makes the rise one unit every seven seconds at any frame rate.
		transform.position += new Vector3 (0, Time.deltaTime / 7f, 0);
		foreach (Touch touch in Input.touches) {
			switch (touch.phase) {
			case TouchPhase.Began: 
				// An unset key reads as 0, so the main menu is the default target.
				if (PlayerPrefs.GetInt ("LevelSelectReturn", 0) == 0) {
					setLoadingScene ("MainMenuAndroid");
				} else {
					setLoadingScene ("ReviewScene");
				}
				break;
			}
		}

		// The prompt is re-enabled every frame while above this height.
		if (transform.position.y > 4.2f) {
			GameObject.Find ("ContinueGUI").guiText.enabled = true;

			//If music is not playing, that means I've reached the end of loop
			if (!GameObject.Find ("Music").audio.isPlaying) {
				if (transform.position.y > 11f) {
					GameObject.Find ("ContinueGUI").guiText.text = "Let's go on holiday! (16/07/2014)";
				}
			}
		}
	}

	void setLoadingScene(string name, int num=-1)
	{
		GameObject.Find("_LOADING").GetComponent<LoadingData>().levelName = name;
		GameObject.Find("_LOADING").GetComponent<LoadingData>().levelNum = num;
		// DontDestroyOnLoad keeps "_LOADING" and its stored name and number alive into the
		// "Loading" scene.
		DontDestroyOnLoad(GameObject.Find("_LOADING"));
		Application.LoadLevel("Loading");
	}
}
