using UnityEngine;

/// <summary>
/// Empty component: no state, and Start and Update do nothing.
/// </summary>
public class BossGUI : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
