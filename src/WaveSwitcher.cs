/*
 * Keeps one of the waves active, starting with the first, and moves to the next on
 * activateNextWave. When the "playMode" preference is 1, Start destroys the children named
 * "HARDDIFF..." in the first three waves.
 */
using UnityEngine;

public class WaveSwitcher : MonoBehaviour {
	
	public GameObject[] waves;
	
	private int activeWave = 0;
	
	void resetObjectState() {
		activeWave = 0;
		waves[0].SetActive(true);
		for (int i = 1; i < waves.Length; i++)
			waves[i].SetActive(false);
	}
	
	// Use this for initialization
	void Start () {
		waves[0].SetActive(true);
		for (int i = 1; i < waves.Length; i++)
			waves[i].SetActive(false);
		
		if (PlayerPrefs.GetInt("playMode", 0) == 1) {
			removeForHard();
		}
	}
	
	void removeForHard() {
		// Assumes at least three waves; Destroy is deferred, so childCount stays stable during the
		// inner loop.
		for (int i = 0; i < 3; i++) {
			GameObject go = waves[i];
			
			for (int j = 0; j < go.transform.childCount; j++){
				if (go.transform.GetChild(j).gameObject.name.StartsWith("HARDDIFF")){
					Destroy(go.transform.GetChild(j).gameObject);
				}
			}
		}
	}
	
	public void activateNextWave() {
		waves[activeWave].SetActive(false);
		// activeWave is incremented before indexing, so this must not be called while the last
		// wave is active.
		waves[++activeWave].SetActive(true);
	}
}
