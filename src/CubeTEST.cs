using UnityEngine;

public class CubeTEST : MonoBehaviour {
public Vector2[] uvs;

	// Use this for initialization
	void Start () {	
		// The mesh property gives this object its own mesh instance; its UVs are copied once.
		Mesh mesh=GetComponent<MeshFilter>().mesh;
		uvs=new Vector2[mesh.uv.Length];
		for (int j = 0; j < mesh.uv.Length; j++) {	
			uvs[j]=mesh.uv[j];
		}
	}
	
	// Update is called once per frame
	void Update () {
		// ridefinisco le uvs
	Mesh mesh=GetComponent<MeshFilter>().mesh;
	// Writes the saved UVs back every frame, undoing any UV change made elsewhere.
	mesh.uv=uvs;
	}
}
