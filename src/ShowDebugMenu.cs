/*
 * Caches player and Controller components on Start and moves itself to (0,1,1). The player field
 * is overwritten with the tagged Player object. enablePathfindingGizmos is its only action.
 */
using UnityEngine;

public class ShowDebugMenu : MonoBehaviour {

	public GameObject player;

	private CharacterMotor CM;
	private CollectingStuff CF;

	private FixedCameraMovement FCM;
	
	public bool showDebug=false;

	private Pathfinding PF;

	private PlayerShadow PS;

	private PlatformInputController PIC;

	private ControllingStuff CS;

	private void Start() {
		CM=GameObject.FindGameObjectWithTag("Player").GetComponent<CharacterMotor>();
		PF=GameObject.Find("Controller").GetComponent<Pathfinding>();
		PIC=GameObject.FindGameObjectWithTag("Player").GetComponent<PlatformInputController>();
		CS=GameObject.Find("Controller").GetComponent<ControllingStuff>();
		
		player=GameObject.FindWithTag("Player");
		transform.position=new Vector3(0,1,1);
	}

	public void enablePathfindingGizmos() {
		// Each call flips the flag, so two calls restore the previous state.
		PF.enableGizmos=!PF.enableGizmos;
	}

	private void Update() {

	}
}
