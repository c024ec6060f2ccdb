/*
 * Raises a fixed sequence of 13 child platforms out of lava one at a time: the current platform
 * rises to startY while the previous one sinks to endY. After both settle and a 0.2 s pause, the
 * sequence advances and wraps around. Which of two sequences is used depends on the controller's
 * fixed random number, and resetObjectState restores the starting indices saved in Start.
 */
using UnityEngine;

public class LavaPlatformsBehaviour : MonoBehaviour {
	public float startY;
	public float endY;
	public float speedUp = 1.5f;
	public float speedDown = 0.6f;
	
	private int[] sequence;
	private GameObject[] lavaPlats = new GameObject[13];
	private float totTime;
	private bool goUp = true;
	private int prevIndex = -1;
	public int currentIndex;
	private bool goDown;
	private ControllingStuff CS;
	private int savePI;
	private int saveCI;
	
	void Start () {
		for (int a = 1; a < lavaPlats.Length+1; a++) {
			// Platforms are looked up by path as children named Platform1 to Platform13, and all
			// of them start lowered at endY.
			lavaPlats[a-1] = GameObject.Find(gameObject.name + "/Platform" + a.ToString());
			lavaPlats[a-1].transform.localPosition = new Vector3(lavaPlats[a-1].transform.localPosition.x, endY, lavaPlats[a-1].transform.localPosition.z);
		}
		
		CS = GameObject.Find("Controller").GetComponent<ControllingStuff>();
		
		if (CS.getFixedRandomNumber() > 0.5f) {
			// Entries are 1-based platform numbers, which is why 1 is subtracted when indexing
			// lavaPlats.
			sequence = new int[]{13,2,3,12,7,8,4,10};
		} else {
			sequence = new int[]{13,2,9,1,11,5,4,10};
		}
		
		// currentIndex comes from the inspector, and because prevIndex starts at -1, the first
		// platform rises with nothing sinking.
		saveCI = currentIndex;
		savePI = prevIndex;
	}
	
	public void isVinylMode() {
		for (int a = 1; a < lavaPlats.Length+1; a++) {
			lavaPlats[a-1] = GameObject.Find(gameObject.name + "/Platform" + a.ToString());
			lavaPlats[a-1].transform.localPosition = new Vector3(lavaPlats[a-1].transform.localPosition.x, startY, lavaPlats[a-1].transform.localPosition.z);
			// Leaves every platform raised and detached, so it outlives this controller's
			// destruction.
			lavaPlats[a-1].transform.parent = null;
			
			Destroy(gameObject);
		}
	}
	
	public void resetObjectState() {
		goUp = true;
		goDown = false;
		totTime = 0f;
		prevIndex = savePI;
		currentIndex = saveCI;
	
		for (int a = 1; a < lavaPlats.Length+1; a++) {
			lavaPlats[a-1].transform.localPosition = new Vector3(lavaPlats[a-1].transform.localPosition.x, endY, lavaPlats[a-1].transform.localPosition.z);
		}
	}

	void Update () {
		if (goUp || goDown) {
			if (goUp) {
				Transform curr = lavaPlats[sequence[currentIndex]-1].transform;
				if (curr.localPosition.y < startY) {
					curr.localPosition += new Vector3(0f, speedUp * Time.deltaTime, 0f);
				} else {
					curr.localPosition = new Vector3(curr.localPosition.x, startY, curr.localPosition.z);
					goUp = false;
				}
			} 
			if (goDown && prevIndex != -1) {
				Transform prevPlat = lavaPlats[sequence[prevIndex]-1].transform;
				if (prevPlat.localPosition.y > endY) {
					prevPlat.localPosition -= new Vector3(0f, speedDown * Time.deltaTime, 0f);
				} else {
					prevPlat.localPosition = new Vector3(prevPlat.localPosition.x, endY, prevPlat.localPosition.z);
					goDown = false;
				}
			}
		} else {
			totTime += Time.deltaTime;
			if (totTime > 0.2f) {
				totTime = 0f;
				prevIndex = currentIndex;
				currentIndex++;
				// For example, with 8 entries, index 7 advances to 8 and wraps to 0, while
				// prevIndex becomes 7 so that platform sinks.
				if (currentIndex >= sequence.Length) {
					currentIndex = 0;
				}
				goUp = true;
				goDown = true;
			}
		}
	}
}
