/*
 * Swings the object as a sine pendulum around a pivot just above it, but only while the player is
 * within 15 units in x and y. Each frame it also raycasts down from a marker child to keep a
 * detached fake shadow on the ground.
 */
using UnityEngine;

public class SwingObjectBehaviour : MonoBehaviour {
	public float speedRot = 0.7f;
	public float angleRot = 70f;
	public Vector3 rotationAxis = Vector3.forward;
	
	private Vector3 rotatePt;
	private GameObject player;
	private GameObject shadowPos1;
	private GameObject shadowPos2;
	private GameObject fakeShadow;
	private Mesh shadowMesh;
	private float currTime;
	private float totalRot;
	
	public Transform getChildNum(Transform root, string nameX) {
		for (int a = 0; a < root.childCount; a++) {
			if (string.Compare(root.GetChild(a).name, nameX) == 0) {
				return root.GetChild(a);
			}
		}
		Debug.LogError ("GetChildNum: Child '" + nameX + "' not found.");
		return null;
	}
	
	void Start () {
		player = GameObject.FindWithTag("Player");
		rotatePt = transform.position + new Vector3(0f, 0.4f, 0f);
		shadowPos1 = getChildNum(transform, "ShadowPos1").gameObject;
		shadowPos2 = getChildNum(transform, "ShadowPos2").gameObject;
		shadowPos1.SetActive(false);
		shadowPos2.SetActive(false);
		fakeShadow = getChildNum(transform, "FakeShadow").gameObject;
		// The shadow is detached so the swing's rotation does not carry it along.
		fakeShadow.transform.parent = null;
		currTime = 0f;
		totalRot = 0f;
	}
	
	void Update () {
		if (player && Vector2.Distance(transform.position, player.transform.position) > 15f) {
			return;
		}
		
		// speedRot is seconds per radian, and the wrap subtracts 2π once the value passes π, so
		// 3.2 becomes about -3.08 with the same sine.
		currTime += Time.deltaTime / speedRot;
		if (currTime > Mathf.PI) {
			currTime = -2f * Mathf.PI + currTime;
		}
		float rotThisTime = Mathf.Sin(currTime) * angleRot;
		// Rotating by the difference from the last applied angle keeps the total rotation equal to
		// sin(currTime) times angleRot.
		transform.RotateAround(rotatePt, rotationAxis, rotThisTime - totalRot);
		
		totalRot = rotThisTime;
		
		RaycastHit info;
		Physics.Raycast(shadowPos1.transform.position, Vector3.down, out info, 10f, 256);
		
		fakeShadow.transform.position = info.point + new Vector3(0f, 0.1f, 0f);
	}
}
