/*
 * Tracks whether an object tagged checkTag is inside this trigger and which object it is. It
 * exposes that state together with a function type and prop objects for other code to read.
 */
using UnityEngine;

public class TriggerGodHelp : MonoBehaviour {

	private bool isTriggered;
	private GameObject triggerObj;
	public string checkTag = string.Empty;
	public int funcType;
	public GameObject[] propObjects;

	// Use this for initialization
	void Start () {
	}
	
	public void resetObjectState() {
		isTriggered = false;
	}
	
	void OnTriggerEnter(Collider coll) {
		if (coll.gameObject.CompareTag(checkTag)) {
			triggerObj = coll.gameObject;
			isTriggered = true;
		}
	}
	/// <summary>
	/// Any tagged object leaving clears the state, even if another tagged object is still inside.
	/// </summary>
	void OnTriggerExit(Collider coll) {
		if (coll.gameObject.CompareTag(checkTag)) {
			isTriggered = false;
			triggerObj = null;
		}
	}
	
	public bool getTriggered() {
		return isTriggered;
	}
	
	public int getFunctionType() {
		return funcType;
	}
	
	public GameObject[] getPropObjects() {
		return propObjects;
	}
	
	
	public GameObject getTriggeredObject() {
		return triggerObj;
	}

}
