/*
 * Logs every UV coordinate of this object's mesh once, at start.
 */
using UnityEngine;

public class TestCode : MonoBehaviour {

	// Use this for initialization
	void Start () {
		for (int i=0;i<GetComponent<MeshFilter>().mesh.uv.Length;i++) {
			Debug.Log(GetComponent<MeshFilter>().mesh.uv[i]);
		}
	}
}
