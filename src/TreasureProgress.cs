/*
 * Shows a bar over a chest whose height and colour follow the try count passed to addProgress.
 * Each call brightens the bar, which fades back out at half speed while no calls arrive. Above 5
 * tries the bar turns green, fades at full speed and destroys itself.
 */
using UnityEngine;

public class TreasureProgress : MonoBehaviour {
	private float timeFade;
	private bool isFading;

	// Use this for initialization
	void Start () {
		// The bar starts with zero height until the first addProgress call.
		this.transform.localScale = new Vector3(this.transform.localScale.x, 0.0f, this.transform.localScale.z);
	}
	
	// Update is called once per frame
	void Update () {
		if(isFading) {
			timeFade -= Time.deltaTime;
			if(timeFade <= 0) {
				// The colour below is still written in the same frame, since Destroy takes effect
				// later.
				Destroy(this.gameObject);
			}
			renderer.material.color = new Color(renderer.material.color.r,
			                                    renderer.material.color.g,
			                                    renderer.material.color.b, timeFade);
		} else {
			if(timeFade > 0) {
				// Idle fading takes two seconds from full opacity.
				timeFade -= Time.deltaTime/2f;			
				renderer.material.color = new Color(renderer.material.color.r,
				                                    renderer.material.color.g,
				                                    renderer.material.color.b, timeFade);
			} else {
				timeFade = 0;
				renderer.material.color = new Color(renderer.material.color.r,
				                                    renderer.material.color.g,
				                                    renderer.material.color.b, timeFade);
			}
		}
	}

	public void cleanUpObject() {
		if(isFading) {
			Destroy(this.gameObject);
		}
	}
	public void resetObjectState() {
		renderer.material.color = new Color(0f, 1f, renderer.material.color.b, 0f);
		isFading = false;
		timeFade = 0;
	}

	/// <summary>
	/// Each call adds a quarter of full opacity, capped at 1; a count of 2 gives a height of 0.92
	/// and a colour of 0.4 red and 0.6 green.
	/// </summary>
	public void addProgress(float countTries) {
		timeFade += 0.25f;
		if(timeFade > 1) {
			timeFade = 1;
		}
		this.transform.localScale = new Vector3(this.transform.localScale.x, 
		                                        countTries*0.46f,
		                                        this.transform.localScale.z);
		renderer.material.color = new Color(countTries/5f, 1-countTries/5f, renderer.material.color.b);
		// The three-argument Color sets alpha to 1, but Update writes timeFade back into alpha
		// every frame.
		if(countTries > 5) {
			renderer.material.color = new Color(0f, 1f, renderer.material.color.b);
			isFading = true;
		}
	}
}
