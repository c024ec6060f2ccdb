using UnityEngine;

public class CheckAndroidDevice : MonoBehaviour {

	private bool isAdrenoDevice; // se adreno device
	// Use this for initialization
	void Start () {
		// A missing key counts as non-Adreno; any non-zero value counts as Adreno.
		if(PlayerPrefs.GetInt("isAdreno",0)==0){// se non adreno
			isAdrenoDevice=false;
		}else{
			isAdrenoDevice=true;
		}
	}
	
	// Update is called once per frame
	void Update () {	
	}
}
