/*
 * Counts collected notes and treasures, and animates each collected note flying toward the
 * top-right of the screen before counting it. collectedNote places a note in one of 50 flight
 * slots parented to the camera. LateUpdate moves each slot's note through viewport space and, on
 * arrival, returns it to the pool through ControllingStuff, counts it and plays a sound. When
 * every slot is taken, the note is counted at once instead.
 */
using UnityEngine;

public class CollectingStuff : MonoBehaviour {
	public int amountNotes, amountTreasures;
	private GameObject noteObject, MC;
	private SoundController SC;
	private ControllingStuff CF;
	private GUICamera GC;
	private GameObject[] allFlyingNotes = new GameObject[50];
	
	// Use this for initialization
	void Start () {
		MC = GameObject.FindWithTag("MainCamera");
		SC = GameObject.FindWithTag("MainCamera").GetComponent<SoundController>();
		CF = GameObject.Find("Controller").GetComponent<ControllingStuff>();
		GC = MC.GetComponent<GUICamera>();
	}
	
	// Update is called once per frame
	void LateUpdate () {
		int cnt = 0;
		for(int a = 0; a < 50; a++) {
			if(allFlyingNotes[a] == null)
				continue;
			cnt += 1;
			noteObject = allFlyingNotes[a];
			Vector3 Pos = MC.camera.WorldToViewportPoint(noteObject.transform.position);
			// Heads toward viewport corner (1,1) at 1.2 viewport units per second. Example: a note
			// starting at the centre has about 0.56 to cover before it is within the 0.15 arrival
			// radius, which takes roughly 0.46 seconds.
			Vector2 dir = Vector2.one - new Vector2(Pos.x, Pos.y);
			dir = dir.normalized* Time.deltaTime;
			Pos += new Vector3(dir.x, dir.y, 0)* 1.2f;
			// A fixed depth keeps the note just in front of the camera.
			Pos.z = MC.camera.nearClipPlane + 1.5f;
			
			noteObject.transform.position = MC.camera.ViewportToWorldPoint(Pos);
			if(Vector2.Distance(Pos, Vector2.one) < 0.15f) {
				allFlyingNotes[a] = null;
				CF.addNoteBackToPool(noteObject, -1);
				amountNotes += 1;
				SC.CollectNote();
			}
		}
	}
	
	void resetObjectState() {
		// reset all the notes into the pool
		for(int a = 0; a < 50; a++) {
			// Only solo notes go back to the pool, but every slot is emptied.
			if(allFlyingNotes[a] != null && allFlyingNotes[a].GetComponent<MusicNoteBehaviour>().isSoloNote())
				CF.addNoteBackToPool(allFlyingNotes[a], -1);
			allFlyingNotes[a] = null;
		}
	}
	
	public void addTreasure() {
		amountTreasures++;
	}
	public int getTreasures() {
		return amountTreasures;
	}
	
	/// <summary>
	/// True only while the note is still in flight; after it arrives, its slot is cleared.
	/// </summary>
	public bool isNoteCollected(GameObject currNote) {
		for(int a = 0; a < 50; a++) {
			if(allFlyingNotes[a] == currNote)
				return true;
		}
		return false;
	}
	
	public int getNotes() {
		return amountNotes;
	}
	public void setNotes(int amount) {
		amountNotes = amount;
	}
	
	public void collectedNote(Collider noteColl) {
		GC.showNotesAnimation();
		// set flying notes, freezes when note remains at player
		// and save them there
		MusicNoteBehaviour MNB = noteColl.gameObject.GetComponent<MusicNoteBehaviour>();
		MNB.enableShadow(false);
		// With all slots full, the note skips the flight and is pooled and counted at once.
		if(!addFlyingNote(noteColl.gameObject)) {
			MNB.setCollected(true);
			noteColl.enabled = false;
			CF.addNoteBackToPool(noteColl.gameObject, -1);
			amountNotes += 1;
			Debug.Log("Note collection full!");
		}
		MNB.setCollected(true);
		noteColl.enabled = false;
	}
	
	private bool addFlyingNote(GameObject addNote) {
		// if return false -> full 
		int n = 0;
		// Takes the first free slot; returns false once all 50 slots are taken.
		while(allFlyingNotes[n] != null) {
			n++;
			if(n == 50) {
				return false;
			}
		}
		allFlyingNotes[n] = addNote;
		addNote.transform.parent = MC.transform;
		return true;
	}
}
