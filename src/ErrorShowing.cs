/*
 * Shows an error message chosen by the "errorMsg" PlayerPrefs integer and leaves through a loading
 * scene when a touch ends on the button. Start picks the text and scales its font to the screen,
 * Update hit-tests finished touches, and setLoadingScene fills the persistent "_LOADING" object
 * with the target scene before switching to the "Loading" scene.
 */
using UnityEngine;

public class ErrorShowing : MonoBehaviour
{
    string currentMessage;
    GUITexture button;
    string[] strMessages = new string[4] { "An unknown error has occured.", "An error occured while attempting to load your savefile. " + '\n' + " This means that your savefile might be corrupted." + '\n' + " You can retry or start a new game. "
         + '\n' + " Request support at support@gamestudio.example if the issue persists.", string.Empty, "Please restart the game and login with the Google Play account " + '\n' + " that you have bought this game with." + '\n' + "You only have to activate this app once." };
	// Use this for initialization
	void Start ()
    {
        // The stored integer indexes the four-entry array directly and is 0 when the key is
        // absent.
        currentMessage = strMessages[PlayerPrefs.GetInt("errorMsg", 0)];
        GameObject.Find("Message").guiText.text = currentMessage;
        button = GameObject.Find("Button1").guiTexture;
        // Font size follows the smaller screen side: on a 1920×1080 screen, 1080 / 22 gives 49.
        GameObject.Find("Message").guiText.fontSize = Mathf.Min(Screen.width, Screen.height) / 22;
	}
	
	void Update ()
    {
        for (int i = 0; i < Input.touchCount; ++i)
        {
            Touch touch = Input.GetTouch(i);
            Vector2 pos = new Vector2(touch.position.x, touch.position.y);

                if (touch.phase == TouchPhase.Ended)
                {
                    if (button.HitTest(pos))
                    {
                        // Index 3 returns to "Logo", and every other index goes to
                        // "MainMenuAndroid".
                        if (PlayerPrefs.GetInt("errorMsg", 0) == 3)
                        {
                            setLoadingScene("Logo");
                        }
                        else
                        {
                            setLoadingScene("MainMenuAndroid");
                        }
                    }
                }
        }
    }

    void setLoadingScene(string name)
    {
        GameObject.Find("_LOADING").GetComponent<LoadingData>().levelName = name;
        GameObject.Find("_LOADING").GetComponent<LoadingData>().levelNum = -1;
        GameObject.Find("_LOADING").GetComponent<LoadingData>().showAd = false;
        
        // Keeping "_LOADING" alive across the scene change lets the Loading scene read the three
        // fields set above.
        DontDestroyOnLoad(GameObject.Find("_LOADING"));
        Application.LoadLevel("Loading");
    }
}
