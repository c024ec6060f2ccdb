/*
 * Holds the level to load, ad flag and game mode for LoadingScene.
 */
using UnityEngine;

public class LoadingData : MonoBehaviour{
	public int levelNum;
	public string levelName;
	public bool showAd;
	public int gameMode = 1;
}
