/*
 * Reports whether an object with checkTag is inside this trigger and which object entered last,
 * plus an optional value read by TimeManipulator.
 */
using UnityEngine;

public class TriggerBoxController : MonoBehaviour {
	
	public string checkTag = string.Empty;
	public float optionalValue = -1f;
	public bool isTriggered;
	
	private GameObject triggerObj;

	// Use this for initialization
	void Start () {
	
	}

	public bool hasOptionalValue() {
		// -1 marks the value as unset, so -1 itself cannot be used as a real value.
		if(optionalValue == -1f) { return false; }
		return true;
	}

	public float getOptionalValue() {
		return optionalValue;
	}

	public void resetObjectState() {
		isTriggered = false;
	}

	void OnTriggerEnter(Collider coll) {
		if(coll.gameObject.CompareTag(checkTag)) {
			triggerObj = coll.gameObject;
			isTriggered = true;
		}
	}
	
	void OnTriggerExit(Collider coll) {
		if(coll.gameObject.CompareTag(checkTag)) {
			// Leaving clears the flag even if another object with the same tag is still inside.
			isTriggered = false;
			triggerObj = null;
		}
	}

	public bool getTriggered() {
		return isTriggered;
	}

	public GameObject getTriggeredObject() {
		return triggerObj;
	}
}
