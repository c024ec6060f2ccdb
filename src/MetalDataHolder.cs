using UnityEngine;

/// <summary>
/// The metal crate's twin of CrateDataHolder. Metal crates cannot be broken but they fall and
/// slide, so each keeps its start position for resets and stops its own physics once it has moved
/// freely for 5 to 10 seconds. ControllingStuff sets the flag when it rests the crate and clears
/// it when it wakes it.
/// </summary>
public class MetalDataHolder : MonoBehaviour {
	private Vector3 origPos;
	private bool isOptimized;
	private float timeCheck;
	private float maxCheck;

	void Start () {
		origPos = transform.position;
		// Random limit so metal crates do not all switch in the same frame.
		maxCheck = 5.0f + Random.value*5.0f;
	}

	void Update () {
		if(rigidbody.isKinematic)
			return;
		timeCheck += Time.deltaTime;
		if(timeCheck > maxCheck) {
			timeCheck = 0.0f;
			isOptimized = true;
			rigidbody.isKinematic = true;
		}
	}

	public void setOptimized(bool set) {
		isOptimized = set;
		timeCheck = 0.0f;
	}

	public bool getOptimized() {
		return isOptimized;
	}

	public void saveObject() {
		origPos = transform.position;
	}

	public void resetObjectState() {
		transform.position = origPos;
		// Physics is switched back on only if it was switched off to rest the crate.
		if(isOptimized)
			rigidbody.isKinematic = false;
	}
}
