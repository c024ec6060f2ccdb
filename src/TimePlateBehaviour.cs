/*
 * Sets up the plate's shadow at start: it either deletes the ShadowTP child or drops it onto the
 * first surface found within 20 units straight below.
 */
using UnityEngine;

public class TimePlateBehaviour : MonoBehaviour {
	public int tm;
	public bool alreadyBroken;
	private GameObject shadow;
	public bool castShadow = true;
	private int LM = -4982273;
	
	// Use this for initialization
	void Start () {
		shadow = getChildNum(transform,"ShadowTP").gameObject;
		if (!castShadow) {
			Destroy(shadow);
			return;
		}
		RaycastHit RH;
		if (Physics.Raycast(transform.position,-Vector3.up,out RH,20f,LM) ){
			// Offset above the hit point: 0.04, or 0.06 when the hit object is on layer 4.
			float setHeightAdd = 0.04f;
			if (RH.collider.gameObject.layer == 4) {
				setHeightAdd += 0.02f;
			}
			shadow.transform.position = new Vector3(shadow.transform.position.x,RH.point.y+setHeightAdd,shadow.transform.position.z);
		} else {
			Debug.LogError(gameObject.name + ": Timeplate is not set correctly in world");
		}
		
		
	}

	/// <summary>
	/// Searches only direct children and compares names exactly. The first match is returned; if
	/// nothing matches, it logs an error and returns null.
	/// </summary>
	public Transform getChildNum(Transform root, string nameX) {
		for (int i=0;i<root.childCount;i++) {
			if (string.Compare(root.GetChild(i).name,nameX) == 0) {
				return root.GetChild(i);
			}
		}
		Debug.LogError("GetChildNum: Child '" + nameX + "' not found.");
		return null;
	}
}
