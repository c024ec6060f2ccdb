/*
 * Makes the chosen camera, or the main camera when none is assigned, render with the named
 * replacement shader.
 */
using UnityEngine;

public class DynamicBatchingDetector : MonoBehaviour {
	public Camera camera;
	
	public void Start() {
		if (camera == null) {
			camera = Camera.main;
		}
		
		camera.SetReplacementShader (Shader.Find ("Transparent/DetectDynamicBatchingShader"), string.Empty);
	}
}
