/*
 * Tracks Unity's camera visibility callbacks so other scripts can poll whether this object is
 * currently rendered.
 */
using UnityEngine;

public class AdjustDynamicLayer : MonoBehaviour {
	private bool isVisible = true;

	public AdjustDynamicLayer(){}

	void OnBecameVisible () {
		isVisible = true;
	}
	
	void OnBecameInvisible () {
		isVisible = false;
	}

	public bool isObjectVisible(){
		return isVisible;
	}
}
