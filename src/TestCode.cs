using UnityEngine;

public class TestCode : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Logs every UV coordinate of this object's mesh once at start.
		for (int abc=0;abc<GetComponent<MeshFilter>().mesh.uv.Length;abc++) {
			Debug.Log(GetComponent<MeshFilter>().mesh.uv[abc]);
		}
	}
}
