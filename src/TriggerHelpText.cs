/*
 * When an object tagged checkTag enters, passes areaNumber to the Tutorial object's
 * TutorialDialog, which shows each area's text only once.
 */
using UnityEngine;

public class TriggerHelpText : MonoBehaviour {
	public string checkTag = string.Empty;
	public int areaNumber;
	private bool isTriggered;
	private GameObject triggerObj;
	private TutorialDialog tutDiag;

	// Use this for initialization
	void Start () {
		tutDiag = GameObject.Find("Tutorial").GetComponent<TutorialDialog>();
	}
	
	public void resetObjectState() {
		isTriggered = false;
	}
	
	void OnTriggerEnter(Collider coll) {
		// While already triggered, further entries are ignored until the tagged object leaves or
		// resetObjectState runs.
		if (isTriggered)
			return;
		if (coll.gameObject.CompareTag(checkTag)) {
			triggerObj = coll.gameObject;
			isTriggered = true;
			tutDiag.setTriggerArea(areaNumber);
		}
	}
	
	void OnTriggerExit(Collider coll) {
		if (isTriggered && coll.gameObject.CompareTag(checkTag)) {
			triggerObj = null;
			isTriggered = false;
		}
	}
	public bool getTriggered() {
		return isTriggered;
	}
	
	public GameObject getTriggeredObject() {
		return triggerObj;
	}
}
