/*
 * Moves the player with the input axes turned by the camera's Y angle, so forward follows the
 * view, at a fixed speed, and faces the movement direction.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {
	public float speed = 0.35f;

	private GameObject m_mainCamera;

	void Start(){
		m_mainCamera = GameObject.FindGameObjectWithTag ("MainCamera");
	}

	void Update () {
		float vertAxis = Input.GetAxis("Vertical");
		float horizAxis = Input.GetAxis("Horizontal");
		
		Vector3 movement = new Vector3(horizAxis, 0, vertAxis);
		if(movement != Vector3.zero){
			float camAxis = m_mainCamera.transform.localEulerAngles.y;
			Quaternion tempQuat = Quaternion.AngleAxis (camAxis, new Vector3 (0.0f, 1.0f, 0.0f));
			movement = tempQuat * movement;
			// Normalizing makes diagonal input move as fast as straight input.
			movement = movement.normalized;
			movement *= speed;
			CharacterController controller = GetComponent<CharacterController>();
			controller.Move (movement*Time.deltaTime);
			transform.rotation = Quaternion.LookRotation(movement);
		}
	}
}
