/*
 * Raises and grows the textLevels while the object named "Player" is inside the trigger, and
 * lowers, shrinks and hides them when it leaves. Start hides the texts and sinks each one by
 * moveLength. Showing then lifts them 1.5 units at 3.5 per second (about 0.43 s) while their scale
 * grows from 0.1 to 1, and hiding reverses this and deactivates them. Both animations share
 * moveAmount, so starting one mid-way first snaps the texts to the endpoint the other would have
 * reached.
 */
using UnityEngine;

public class WorldEntering : MonoBehaviour {
	
	public GameObject[] textLevels;
	
	bool doShowing = false;
	bool doHiding = false;
	
	const float moveLength = 1.5f;
	
	float moveAmount = 0;
	
	bool triggerEntered = false;

	// Use this for initialization
	void Start () {
		resetText();
		
		for (int i = 0; i < textLevels.Length; i++) {
			textLevels[i].transform.Translate(new Vector3(0f, -moveLength, 0f));
		}
	}
	
	void resetText() {
		for (int i = 0; i < textLevels.Length; i++) {
			textLevels[i].SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (doShowing) {
			moveAmount = moveAmount + Time.deltaTime * 3.5f;
			
			// Scale grows linearly with distance travelled, from 0.1 at the start to 1.0 at
			// moveLength.
			float dScale = 0.1f + (moveAmount / moveLength) * 0.9f;
			for (int i = 0; i < textLevels.Length; i++) {
				textLevels[i].transform.localScale = new Vector3(dScale, dScale, dScale);
				textLevels[i].transform.Translate(new Vector3(0f, Time.deltaTime * 3.5f, 0f));
			}
			
			// The last frame overshoots, e.g. moveAmount 1.55 moves the texts back by 0.05, so the
			// total rise is exactly moveLength.
			if (moveAmount > moveLength) {
				for (int i = 0; i < textLevels.Length; i++) {
					textLevels[i].transform.localScale = new Vector3(1, 1, 1);
					textLevels[i].transform.Translate(-new Vector3(0f, moveAmount - moveLength, 0f));
				}
				doShowing = false;
				moveAmount = 0;
			}
		}
		
		if (doHiding) {	
			moveAmount = moveAmount + Time.deltaTime * 3.5f;
			// Shrinks from 1.0 to 0.1 over the same 1.5 units of travel.
			float dScale = (1.0f - (moveAmount / moveLength) * 0.9f);
			for (int i = 0; i < textLevels.Length; i++) {
				textLevels[i].transform.localScale = new Vector3(dScale, dScale, dScale);
				textLevels[i].transform.Translate(-new Vector3(0f, Time.deltaTime * 3.5f, 0f));
			}
			
			if (moveAmount > moveLength) {
				for (int i = 0; i < textLevels.Length; i++) {
				textLevels[i].transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
					textLevels[i].transform.Translate(new Vector3(0f, moveAmount - moveLength, 0f));
				}
				doHiding = false;
				moveAmount = 0;
				
				resetText();
			}
		}
	}
	
	void OnTriggerEnter(Collider coll) {
		// triggerEntered ignores repeated enters and unmatched exits, so show and hide alternate.
		if (coll.gameObject.name == "Player") {
			if (triggerEntered)
				return;
				
			triggerEntered = true;
			showTextLevels();
		}
	}
	
	void OnTriggerExit(Collider coll) {
		if (coll.gameObject.name == "Player") {
			if (!triggerEntered)
				return;
			
			triggerEntered = false;
			hideTextLevels();
		}
	}
	
	void hideTextLevels() {
		doShowing = false;
		doHiding = true;
		for (int i = 0; i < textLevels.Length; i++) {
			textLevels[i].transform.localScale = new Vector3(1f, 1f, 1f);
			
			// If a show was cut short at moveAmount 0.6, the texts sit 0.6 above the bottom;
			// moving up by 0.9 puts them at the top before the hide starts.
			if (moveAmount != 0)
					textLevels[i].transform.Translate(new Vector3(0f, moveLength - moveAmount, 0f));
		}
		moveAmount = 0;
	}
	
	void showTextLevels() {
		doHiding = false;
		for (int i = 0; i < textLevels.Length; i++) {
			textLevels[i].transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
			
			// If a hide was cut short at moveAmount 0.6, the texts sit 0.6 below the top; moving
			// by 0.6 − 1.5 = −0.9 puts them at the bottom before the show starts.
			if (moveAmount != 0)
					textLevels[i].transform.Translate(new Vector3(0f, moveAmount - moveLength, 0f));
			
			textLevels[i].SetActive(true);
		}
		moveAmount = 0;
		doShowing = true;
	}
}
