using UnityEngine;

public class NotesSystem : MonoBehaviour {
	
	const int speed = 60;
	int amountNotes;
	public bool disableNoteScripts = false;
	private GameObject[] allNotes;
	private float[] allStartY;
	private float totalDeltaTime;
	// Use this for initialization
	void Start () {
		amountNotes = transform.childCount;
		if (disableNoteScripts) {
			// Fixed capacity: more than 400 child notes would overflow these arrays in the loop
			// below.
			allNotes = new GameObject[400];
			allStartY = new float[400];
			for (int i = 0; i < amountNotes; ++i) {
				allNotes[i] = transform.GetChild(i).gameObject;
				allStartY[i] = allNotes[i].transform.position.y;
				// The note keeps its place for the respawn, which puts it back there.
				allNotes[i].GetComponent<MusicNoteBehaviour>().resetPositions(false);
				// The group drives every note itself, so the per-note scripts are switched off to
				// avoid moving notes twice.
				allNotes[i].GetComponent<MusicNoteBehaviour>().enabled = false;
			}
			for (int i = amountNotes; i < 200; ++i) {
				allNotes[i] = null;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (!disableNoteScripts)
			return;
		
		totalDeltaTime += Time.deltaTime;
		// Same bob as a single note: sin(t*1.5)/20 is ±0.05.
		float inc = Mathf.Sin(totalDeltaTime * 1.5f ) / 20f;
		// Only the first note spins; the others copy its rotation, so all notes turn in step.
		// Assumes at least one child exists.
		Transform firstNote = allNotes[0].transform;
		firstNote.Rotate(0, speed * Time.deltaTime, 0);

		int i;
		GameObject note;
		Vector3 pos;
		for (i = 0; i < amountNotes; ++i) {
			note = allNotes[i];
			// Destroyed notes test as null and are skipped, and so are taken ones (their collider is off).
			if (!note || !note.collider.enabled)
				continue;
			
			pos = note.transform.position;
			pos.y = allStartY[i] + inc;
			note.transform.position = pos;
			note.transform.rotation = firstNote.rotation;
		}
	}
}
