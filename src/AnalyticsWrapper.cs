/*
 * Starts a Google Analytics session and logs main-menu and options screen views.
 */
using UnityEngine;

public class AnalyticsWrapper : MonoBehaviour {

	public GoogleAnalyticsV3 googleAnalytics;

	private bool firstTime = true;

	void Start(){}
	// Update is called once per frame
	void Update () {
		// On the first frame only, starts the session before logging the opening main menu screen.
		if(firstTime){
			firstTime = false;
			googleAnalytics.StartSession();

			GA_returnMainMenu();
		}
	}

	public void GA_OpenOptions(){
		googleAnalytics.LogScreen("Options Main Menu.");
	}

	public void GA_returnMainMenu(){
		googleAnalytics.LogScreen ("Main Menu.");
	}
}
