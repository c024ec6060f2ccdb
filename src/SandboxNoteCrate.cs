/*
 * Adapts a scene crate to the SandboxObject editing interface. init must run first to cache the
 * object's transform, rigidbody and GameObject. After that, position, size and a single boolean
 * parameter are read or written through those cached references.
 */
using UnityEngine;

public class SandboxNoteCrate : SandboxObject {

	private Transform transform;
	private Rigidbody rigidbody;
	private GameObject gameObject;

	public SandboxNoteCrate()
		: base() {
	}

	public void init(GameObject gameObj) {
		this.transform = gameObj.transform;
		this.rigidbody = gameObj.rigidbody;
		this.gameObject = gameObj;
	}

	/* Get position of this object. */
	public Vector3 getPosition() {
		return this.transform.position;
	}

	/* Set position of this object. */
	public void setPosition(Vector3 pos) {
		this.transform.position = pos;
	}

	/* Get parameter name of the specialities of this editable object. */
	public string getParameterName(int index) {
		switch (index) {
			case 0:
				return "Is floating?"; 
		}
		return string.Empty;
	}

	/* Get type of parameter. */
	public int getParameterType(int index) {
		switch (index) {
			case 0:
				// Parameter 0 reports type 2, matching the bool that setParameterValue casts its
				// value to.
				return 2;
		}
		return -1;
	}

	/* Get amount of parameters. */
	public int getAmountParameters() {
		return 1;
	}

	/* Set value at index. */
	public void setParameterValue(Object value, int index) {
		switch (index) {
			case 0:
				// The value must be a boxed bool or the cast throws; true makes the body
				// kinematic.
				this.rigidbody.isKinematic = (bool)value;
				break;
			default:
				break;
		}
	}

	/* Delete this object. */
	public void deleteFromScene() {
		
	}

	/* Is cube. */
	public bool isCube() {
		return true;
	}
	
	public float size() {
		return this.transform.localScale.x;
	}
	
	public void selectThis(){}
}
