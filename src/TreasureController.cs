/*
 * Runs a treasure chest from the first hit to its removal. tryOpening opens the chest, Update
 * swings the lid, and once the caller passes a point to getReward, notes from the ControllingStuff
 * pool rise from the chest and are collected one by one. When all are collected the player gets
 * control back, a smoke effect is released and, a second later, the chest is handed to the
 * checkpoint manager for removal. A static flag tells other code whether any chest is currently
 * open, and chests already found in this level are destroyed at start.
 */
using UnityEngine;

public class TreasureController : MonoBehaviour {

	public int treasureNumber = -1;
	private float countTries;
	private bool isOpen;

	public int amountNotes = 5;
	private GameObject noteObj;
	private bool doAnimation;
	private Vector3 endPoint;
	public float speedNoteUp = 2.0f;
	public float speedNoteGo = 1.0f;
	private Vector3 startPos;
	private CharacterMotor CM;
	private GameObject[] allNotes;
	private CollectingStuff CF;
	private Vector4[] dataNotes;
	private int notesInAir;
	private float totalPopTime;
	public float speedPopNotes = 2000f;
	private GameObject tornadoObj;
	private GameObject smokeObj;
	private bool checkSmoke;
	private float timeInSmoke;
	private ControllingStuff CS;
	private CheckpointController CPC;
	private bool startOpening;
	private GameObject chestLid;
	private float totalRot;

	// Use this for initialization
	void Start () {
		// Destroy takes effect after this frame, so the lookups below still run for a chest that
		// is already found.
		if(SavedGameData.hasFoundTreasure(treasureNumber, Application.loadedLevelName)) {
			Destroy(this.gameObject);
		}
		CM = GameObject.FindWithTag("Player").GetComponent<CharacterMotor>();
		CF = GameObject.FindWithTag("Player").GetComponent<CollectingStuff>();
		CS = GameObject.Find("Controller").GetComponent<ControllingStuff>();
		CPC = GameObject.Find("CheckpointManager").GetComponent<CheckpointController>();
		chestLid = CS.getChildNum(this.transform, "Chest_01_Lid").gameObject;
		tornadoObj = getChildNum(this.transform, "Tornado").gameObject;
		smokeObj = getChildNum(this.transform, "ParticleSmoke").gameObject;
		tornadoObj.SetActive(false);
		smokeObj.SetActive(false);
		// Notes pop in batches of three, so up to amountNotes+2 can be in the air: with 5, two
		// batches give 6 notes at indexes 0 to 5.
		allNotes = new GameObject[amountNotes+2];
		dataNotes = new Vector4[amountNotes+2];
		isSomewhereOpen = false;
	}

	public Transform getChildNum(Transform root, string nameX) {
		for(int i=0; i<root.childCount; i++) {
			if(string.Compare(root.GetChild(i).name, nameX)==0) {
				return root.GetChild(i);
			}
		}
		Debug.LogError("GetChildNum: Child '" + nameX + "' not found.");
		return null;
	}
	
	/// <summary>
	/// Moves the point toward endPoint by speedNoteGo units per second of frame time.
	/// </summary>
	private Vector3 RotateAroundPoint(Vector3 point, Vector3 pivot) {
		Vector3 dirVec = point - endPoint;
		dirVec.Normalize();
		return (point - dirVec*(Time.deltaTime * speedNoteGo));
	}

	private void popOutNote(Vector3 addPos) {
		// Set to 1 on every pop; Update lowers it by 2000 times the frame time, so the next batch
		// usually comes one frame later.
		totalPopTime = 1f;
		GameObject noteObj = CS.getDirectNoteFromPool();
		// When the pool is empty the note is skipped and not counted, so Update keeps trying on
		// later frames.
		if(noteObj == null) { return; }
		allNotes[notesInAir] = noteObj;
		noteObj.transform.position = this.transform.position + addPos;
		noteObj.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		// The collider is disabled so the player cannot touch the note while it rises; it is
		// collected through CollectingStuff instead.
		noteObj.collider.enabled = false;
		dataNotes[notesInAir] = new Vector4(0f, 0f, 0f, 0f);
		noteObj.GetComponent<MusicNoteBehaviour>().setCollected(true);
		notesInAir++;
		if(notesInAir >= amountNotes) {
			tornadoObj.particleSystem.Stop();
		}
	}

	/// <summary>
	/// Shared by every chest in the scene; set when any chest opens and cleared when its reward
	/// finishes or an object state is reset.
	/// </summary>
	private static bool isSomewhereOpen = false;
	private void resetObjectState() {
		isSomewhereOpen = false;
	}

	// Update is called once per frame
	void Update () {
		// Runs each frame once the smoke has been in the air for over a second or is gone: the lid
		// rotation is undone and the chest is passed on for removal.
		if(!smokeObj || timeInSmoke > 1f) {
			//reset object state
			tornadoObj.particleSystem.loop = false;
			tornadoObj.particleSystem.Stop();
			chestLid.transform.Rotate(-totalRot, 0f, 0f);
			totalRot = 0f;
			CPC.DestroyObject(this.gameObject, 10);
		}
		// After the reward only the smoke timer advances; the rest of Update is skipped.
		if(checkSmoke) {
			tornadoObj.particleSystem.loop = false;
			tornadoObj.particleSystem.Stop();
			timeInSmoke += Time.deltaTime;
			return;
		}
		if(startOpening) {
			// The lid turns 100 degrees per second until 120 degrees, about 1.2 seconds, and then
			// the tornado effect starts and openingEnded turns true.
			if(totalRot < 120) {
				totalRot += Time.deltaTime*100;
				chestLid.transform.Rotate(Time.deltaTime * -100, 0.0f, 0.0f, Space.Self);
			} else {
				tornadoObj.SetActive(true);
				startOpening = false;
			}
			return;
		}
		if(doAnimation) {
			//Pop out more notes
			if(notesInAir < amountNotes && totalPopTime <= 0) {
				popOutNote(new Vector3(Random.value/7f, 0f, -Random.value/7f));
				popOutNote(new Vector3(-Random.value/7f, 0.1f, Random.value/7f));
				popOutNote(new Vector3(Random.value/7f, 0.2f, -Random.value/7f));
			} else if(notesInAir < amountNotes) {
				totalPopTime -= Time.deltaTime*speedPopNotes;
			}
			bool notFinished = false;
			for(int i=0; i < notesInAir; i++) {
				noteObj = allNotes[i];

				// In dataNotes x becomes 1 once a note has risen high enough and y becomes 1 once
				// it is collected; collected or missing notes are skipped.
				if(!noteObj || dataNotes[i].y == 1){ continue; }
				notFinished = true;
				Vector3 finalPos = noteObj.transform.position;
				// A note rises at speedNoteUp until it is 1.8 units above the chest's position at
				// reward time.
				if(Mathf.Abs(finalPos.y-startPos.y) < 1.8f && dataNotes[i].x == 0) {
					finalPos.y += Time.deltaTime*speedNoteUp;
					noteObj.transform.position = finalPos;
				} else {
					dataNotes[i].x = 1;
				}

				//Collect the note
				if(dataNotes[i].x == 1) {
					dataNotes[i].y = 1;
					CPC.addFixedNotes(1);
					CF.collectedNote(noteObj.collider);
				}
			}
			// The reward ends only when every note popped so far is collected and at least
			// amountNotes have popped.
			if(!notFinished && notesInAir >= amountNotes) {
				isSomewhereOpen = false;
				CM.canControl = true;
				checkSmoke = true;
				smokeObj.transform.parent = null;
				smokeObj.SetActive(true);
				CF.addTreasure();
				tornadoObj.particleSystem.loop = false;
			}
		}
		if(isOpen) {
			return;
		}
		// Before opening, the try counter decays by 2.2 per second and is clamped at zero.
		if(countTries > 0) {
			countTries -= Time.deltaTime*2.2f;
		}
		if(countTries < 0) {
			countTries = 0;
		}
	}
	public void tryOpening() {
		if(checkSmoke) {
			return;
		}
		// Tries while the chest is still moving upward are ignored.
		if(rigidbody.velocity.y > 0) {
			return;
		}
		// From a counter at zero a single try reaches 1.0 and opens the chest; a lower counter
		// instead bounces the chest with an upward impulse of 100.
		countTries += 1f;
		if(countTries >= 1.0f) {
			isOpen = true;
			startOpening = true;
			isSomewhereOpen = true;
			chestLid.collider.enabled = false;
		} else {
			rigidbody.AddForce(new Vector3(0, 100, 0), ForceMode.Impulse);
		}
	}

	public bool isOpened() {
		return isOpen;
	}

	public bool openingEnded() {
		return (!startOpening);
	}

	public static bool getSomewhereOpen() {
		return isSomewhereOpen;
	}
	
	public void getReward(Vector3 endPt) {
		// Calls after the reward has started or finished are ignored, so the treasure is saved as
		// found only once.
		if(!doAnimation && !checkSmoke) {
			CM.canControl = false;
			totalPopTime = 0f;
			doAnimation = true;
			endPoint = endPt;
			startPos = this.transform.position;
			SavedGameData.setFoundTreasure(Application.loadedLevelName, treasureNumber);
		}
	}
}
