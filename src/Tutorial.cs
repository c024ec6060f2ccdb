/*
 * As soon as updates begin, gives the _LOADING object's LoadingData a name, level 5 and the ad
 * flag. It then keeps that object across scenes and loads the Loading scene.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour {

	// Use this for initialization
	void Start () {
		guiText.enabled = false;
	}
	
	// Update is called once per frame
	void Update() {
		setLoadingScene("Unknown",5,true);
	}
	
	private void setLoadingScene(string name, int num, bool showAds) {
		GameObject.Find("_LOADING").GetComponent<LoadingData>().levelName = name;
		GameObject.Find("_LOADING").GetComponent<LoadingData>().levelNum = num;
		GameObject.Find("_LOADING").GetComponent<LoadingData>().showAd = showAds;
		DontDestroyOnLoad(GameObject.Find("_LOADING"));
		Application.LoadLevel("Loading");
	}
}
