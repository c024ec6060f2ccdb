using UnityEngine;

/// <summary>
/// The third boss as the HUD sees it: GUICamera (bossIndex 2) shows the lives it reports.
/// </summary>
public class GorouchBehaviour : MonoBehaviour {
	private int lives = 3;

	public int getLives() {
		return lives;
	}
}
