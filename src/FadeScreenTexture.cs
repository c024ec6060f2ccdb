using UnityEngine;

/// <summary>
/// On MainCamera. setGrab(true) asks for the frame to be grabbed as the screen texture the
/// Loading scene slides away; at the end of that frame the game hands over to the Loading scene.
/// The caller fills _LOADING and keeps it with DontDestroyOnLoad (it may do so after setGrab, in
/// the same frame); the screen texture object "TestTex", where the scene has one, is kept too.
/// </summary>
public class FadeScreenTexture : MonoBehaviour {
	private bool grab;

	public void setGrab(bool b) {
		grab = b;
	}

	void LateUpdate () {
		if(!grab)
			return;
		grab = false;
		GameObject screenTex = GameObject.Find("TestTex");
		if(screenTex)
			DontDestroyOnLoad(screenTex);
		Application.LoadLevel("Loading");
	}
}
