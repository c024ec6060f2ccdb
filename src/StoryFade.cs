/*
 * Runs a linear fade on the FadeTexture object: setFading aims the alpha at a target colour,
 * Update steps it each frame, and callers poll getIsAtHalf and getIsAtEnd. Reaching an opaque
 * target starts a two-second fade back to clear.
 */
using UnityEngine;

public class StoryFade : MonoBehaviour
{
	private GUITexture fadeTex;
	private Color fadeColor;
	private float alphaCol;
	private bool isFading;
	private float stepDiff;
	private bool isAtHalf;
	private bool isAtEnd;
	private bool isCM = true;
	
	// Use this for initialization
	void Start ()
	{
		fadeTex.color = new Color(0f,0f,0f,0f);
		fadeTex.enabled=true;
	}
	
	void Awake () {
		fadeTex = GameObject.Find("FadeTexture").guiTexture;
	}
	
	public bool getIsAtEnd() {
		return isAtEnd;
	}
	
	public void setFading(float fade, Color fCol) {
		isAtEnd = false;
		isAtHalf = false;
		fadeColor = fCol;
		alphaCol = fadeTex.color.a;
		// Alpha change per second. For example, going from alpha 0 toward 1 over 2 seconds gives
		// -0.5, so the alpha rises by 0.5 each second.
		stepDiff = (alphaCol - fadeColor.a) / fade; 
		isFading = true;
	}
	
	public bool getIsAtHalf() {
		return isAtHalf;
	}
	
	void Update() {
		if (isFading) {
			alphaCol -= stepDiff * Time.deltaTime;
			fadeTex.color = new Color(0f,0f,0f,alphaCol);
				
			if (Mathf.Abs(alphaCol - fadeColor.a) < 0.02f ||
				(alphaCol > 0.02f && Mathf.Abs(alphaCol - fadeColor.a) < 0.06f) ) {
				fadeTex.color = fadeColor;
				if (Mathf.Approximately(fadeColor.a,1f) ) {
					setFading(2f, new Color(0f,0f,0f,0f));
					// This is set after setFading, which clears the flag, so it stays true through
					// the return fade.
					isAtHalf = true;
				} else {
					isFading = false;
					isAtHalf = false;
					isAtEnd = true;
				}
			}
		}
	}
}
