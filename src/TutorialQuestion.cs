/*
 * A yes/no screen. Start scales three GUIText labels to the screen size, and the first new touch
 * picks the next scene: the left half loads loadedLevel+1 and the right half loadedLevel+2, both
 * through the Loading scene with ads on.
 */
using UnityEngine;

public class TutorialQuestion : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GameObject.Find("NO").guiText.fontSize = Mathf.Min(Screen.width,Screen.height)/15;
		GameObject.Find("YES").guiText.fontSize = Mathf.Min(Screen.width,Screen.height)/15;
		GameObject.Find("textShow").guiText.fontSize = Mathf.Min(Screen.width,Screen.height)/17;
	}
	// Update is called once per frame
	void Update () {
		for (int i=0;i<Input.touchCount;i++) {
			Touch t = Input.GetTouch(i);
			// Flips y to top-down coordinates; only x is tested afterwards.
			Vector2 pos = new Vector2(t.position.x,Screen.height - t.position.y);
			switch (t.phase) {
			case TouchPhase.Began:
				if (Screen.width/2 > pos.x)
					setLoadingScene("UNKNOWN",Application.loadedLevel+1,true);
				else
					setLoadingScene("UNKNOWN",Application.loadedLevel+2,true);
				// Returns after the first new touch, so only one load is requested per frame.
				return;
			}
		}
	}
	
	private void setLoadingScene(string name, int num = -1, bool showAds = false) {
		
		GameObject.Find("_LOADING").GetComponent<LoadingData>().levelName = name;
		GameObject.Find("_LOADING").GetComponent<LoadingData>().levelNum = num;
		GameObject.Find("_LOADING").GetComponent<LoadingData>().showAd = showAds;
		DontDestroyOnLoad(GameObject.Find("_LOADING"));
		Application.LoadLevel("Loading");
		
	}
}
