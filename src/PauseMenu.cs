using UnityEngine;

/// <summary>
/// On "pauseGameGUI". GUICamera stops and restores time, audio and the player itself; this only
/// shows the menu's children while the game is paused from the Pause button. closeMenu is also
/// called when a tutorial dialog resumes, with the menu never opened.
/// </summary>
public class PauseMenu : MonoBehaviour {

	void Start () {
		showMenu(false);
	}

	public void openMenu(){
		showMenu(true);
	}

	public void closeMenu(){
		showMenu(false);
	}

	// The object itself stays active: GUICamera finds it by name.
	void showMenu(bool show){
		if(guiTexture) guiTexture.enabled = show;
		for(int i = 0; i < transform.childCount; i++){
			transform.GetChild(i).gameObject.SetActive(show);
		}
	}
}
