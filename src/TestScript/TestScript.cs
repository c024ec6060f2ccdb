using UnityEngine;

// The script LoadAsm adds from the assembly in its TextAsset: it renames its object when it starts.
public class TestScript : MonoBehaviour {

	void Start () {
		name = "TestScript started";
	}
}
