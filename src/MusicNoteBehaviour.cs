/*
 * Makes a collectible note bob and spin in place until it is collected, with a child shadow pinned
 * to a ground point. Start takes the first child as the shadow and calls resetPositions. That call
 * records the current position as both the bob baseline and the respawn point, and can cast a ray
 * downward to place the shadow. reloadProperties restores the collider and rigidbody flags, then
 * moves the note back to that point and records it again.
 */
using UnityEngine;
using TexturePacker_JsonArray;

public class MusicNoteBehaviour : MonoBehaviour {
	private float totalDeltaTime;
	private float startY;
	private static float speed = 60f;
	private Vector3 startPos;
	/// <summary>
	/// Raycast layer mask with every layer except the six bits cleared here.
	/// </summary>
	private int LM = ~((1<<2) + (1<<9) + (1<<18) + (1<<19) + (1<<20) + (1<<22));
	private Vector3 fakeShadowPos;
	private Transform fakeShadow;
	private bool isCollected;
	private Transform transBuf;
	
	public bool soloNote = true;
	
	// Use this for initialization
	void Start () {
		fakeShadow = transform.GetChild(0);
		resetPositions(true);
		transBuf = transform;
	}
	
	public void enableShadow(bool val) {
		if (fakeShadow)
			fakeShadow.gameObject.SetActive(val);
	}
	
	public void resetPositions(bool setShadow) {
		isCollected = false;
		startY = transform.position.y;
		startPos = transform.position;
		if (!setShadow)
			return;
		
		RaycastHit raycastHit;
		// Looks down at most 7 units; on a miss fakeShadowPos keeps its previous value. On a hit
		// the shadow sits 0.07 above the surface.
		if(Physics.Raycast(transform.position,-Vector3.up, out raycastHit, 7f, LM)) {
			fakeShadowPos = raycastHit.point + new Vector3(0.0f, 0.07f, 0.0f);
		}
	}
	
	public Vector3 getStartPos() {
		return startPos;
	}
	
	public bool isSoloNote() {
		return soloNote;
	}
	
	public void setSoloNote(bool set) {
		soloNote = set;
	}
	
	// Update is called once per frame
	void Update () {
		if (isCollected)
			return;
		
		totalDeltaTime += Time.deltaTime;
		Vector3 pos = transBuf.position;
		// The offset swings between -0.05 and +0.05 around startY, with one full cycle about every
		// 4.19 seconds (2π / 1.5).
		pos.y = startY + Mathf.Sin(totalDeltaTime * 1.5f) * 0.05f;
		transBuf.position = pos;
		transBuf.Rotate(0, speed * Time.deltaTime, 0);
		
		// The shadow is reset to a fixed world point each frame, so the parent's bobbing and
		// spinning do not move it.
		fakeShadow.transform.position = fakeShadowPos;
	}

	public void setCollected(bool set) {
		isCollected = set;
	}
	
	public void reloadProperties() {
		collider.enabled = true;
		collider.isTrigger = true;
		rigidbody.isKinematic = true;
		
		this.transform.position = startPos;
		resetPositions(true);
	}
}
