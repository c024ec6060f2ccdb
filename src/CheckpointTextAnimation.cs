/*
 * Plays a three-phase checkpoint text effect on a TextMesh after startAnimation is called: the
 * text widens and rises, then spins a full turn, then fades out and deactivates itself. Update
 * runs one phase at a time through the goingUp, doingRotate and fadingOut flags, and each phase
 * switches on the next when it ends.
 */
using UnityEngine;

public class CheckpointTextAnimation : MonoBehaviour {
	private float speedCPUpText = 1.2f;
	private float maxSpeedCPRotText = 650f;
	private float speedCPRotText;
	private float speedFadeOut = 0.6f;
	private bool goingUp = false;
	private bool animationStarted = false;
	private bool doingRotate = false;
	private float totalRot = 0;
	private bool fadingOut = false;
	private Color origColor;
	private GameObject mainCam;
	
	// Use this for initialization
	void Start () {
		speedCPRotText = maxSpeedCPRotText;
		// Both the colour read here and the fade use the shared material, so restoring origColor
		// afterwards matters for every renderer that uses that material.
		origColor = renderer.sharedMaterial.color;
		mainCam = GameObject.FindWithTag("MainCamera");
		GetComponent<TextMesh>().fontSize = 37;
	}
	
	// Update is called once per frame
	void Update () {
		if(animationStarted) {
			if(goingUp) {
				transform.localScale += new Vector3(speedCPUpText* Time.deltaTime, 0, 0);
				transform.position += new Vector3(0, speedCPUpText* Time.deltaTime* 1.2f, 0);
				// At 1.2 per second from scale 0, this phase takes about 0.83 seconds.
				if(transform.localScale.x > 1) {
					audio.Play();
					transform.localScale = new Vector3(1, 1, 0);
					goingUp = false;
					doingRotate = true;
				}
			}
			if(doingRotate) {
				totalRot += speedCPRotText * Time.deltaTime;
				transform.Rotate(0, speedCPRotText * Time.deltaTime, 0);
				// At 650 degrees per second, one full turn takes about 0.55 seconds; the text is
				// then turned back to face the camera.
				if(totalRot > 360) {
					transform.LookAt(mainCam.transform.position);
					transform.Rotate(0, 180, 0, Space.World);
					doingRotate = false;
					fadingOut = true;
				}
			}
			if(fadingOut) {
				renderer.sharedMaterial.color -= new Color(0, 0, 0, speedFadeOut* Time.deltaTime);
				// From full alpha at 0.6 per second, the fade lasts about 1.7 seconds; then the
				// colour is restored and the object deactivates.
				if(renderer.sharedMaterial.color.a <= 0f) {
					renderer.sharedMaterial.color = new Color(origColor.r, origColor.g, origColor.b, origColor.a);
					fadingOut = false;
					animationStarted = false;
					gameObject.SetActive(false);
				}
			}
		}
	}
	
	public void startAnimation() {
		// Restarting mid-fade restores the colour first, so the new run starts visible.
		if(fadingOut) {
			renderer.sharedMaterial.color = origColor;
		}
		animationStarted = true;
		goingUp = true;
		doingRotate = false;
		fadingOut = false;
		totalRot = 0;
		speedCPRotText = maxSpeedCPRotText;
		transform.localScale = new Vector3(0.0f, 1, 0);
		transform.LookAt(GameObject.FindWithTag("MainCamera").transform.position);
		transform.Rotate(0, 180, 0, Space.World);
	}
}
