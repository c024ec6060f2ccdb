using UnityEngine;

/// <summary>
/// On the player. Turns the on-screen joypad laid out by GUICamera and the keyboard into
/// CharacterMotor's input fields. Rects are GUI rects (origin top-left); touches are flipped to
/// match.
/// </summary>
public class PlatformInputController : MonoBehaviour {

	// Offset from the stick's centre to the finger, negated (GUICamera draws the knob at
	// stickRect - stickMove), at most moveSensitivity pixels long.
	public Vector2 stickMove = Vector2.zero;
	// Keyboard aiming moves the target by this part of the screen height per second.
	public float aimSpeed = 0.5f;

	private CharacterMotor CM;
	private Rect stickRect, moveRect, jumpRect, attackRect, headRect, pedalUpRect, throwRect, dialogRect;
	private Rect fixedStickRect, fixedMoveRect;
	private int moveSensitivity = 68;
	private bool newMovementMode, enableSpecialAttack;
	private int moveFinger = -1;
	private float specialHoldTime;
	private bool specialHoldUsed, wasAiming, lastReturnKey;

	void Awake () {
		CM = GetComponent<CharacterMotor>();
	}

	public void initJoypad(Rect stick, Rect move, Rect jump, Rect attack, Rect head, Rect pedalUp, Rect throwPartner){
		stickRect = fixedStickRect = stick;
		moveRect = fixedMoveRect = move;
		jumpRect = jump;
		attackRect = attack;
		headRect = head;
		pedalUpRect = pedalUp;
		throwRect = throwPartner;
	}

	public Rect getJoypadMoveRect(){ return moveRect; }
	public Rect getJoypadStickRect(){ return stickRect; }
	public void updateMoveSensitivity(int v){ moveSensitivity = v; }
	public void initDialogbox(Rect dialogBackground){ dialogRect = dialogBackground; }
	public void setEnableSpecialAttack(bool b){ enableSpecialAttack = b; }
	// New movement: the pad appears under the finger that touches the left half of the screen.
	public void setNewMovementMode(bool b){ newMovementMode = b; }

	public void resetInputs(){
		stickMove = Vector2.zero;
		moveFinger = -1;
		stickRect = fixedStickRect;
		moveRect = fixedMoveRect;
		specialHoldTime = 0;
		CM.touchRaw = Vector2.zero;
		CM.inputJump = CM.inputPunch = CM.inputSpecial = CM.inputThrow = CM.inputDialog = false;
	}

	void Update () {
		bool aiming = !CM.getShowBasicControls();
		bool jump = Input.GetKey(KeyCode.Space);
		bool punch = Input.GetKey(KeyCode.LeftControl);
		bool returnKey = Input.GetKey(KeyCode.Return);
		bool dialog = returnKey && !lastReturnKey;
		bool throwPartner = aiming && dialog;
		lastReturnKey = returnKey;
		bool moveHeld = false;
		Vector2 axes = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
		// The dynamite target starts in the middle of the screen.
		if(aiming && !wasAiming) CM.touchRaw = new Vector2(Screen.width / 2f, Screen.height / 2f);
		wasAiming = aiming;
		if(aiming) CM.touchRaw += axes * aimSpeed * Screen.height * Time.deltaTime;

		foreach(Touch t in Input.touches){
			Vector2 guiPos = new Vector2(t.position.x, Screen.height - t.position.y);
			bool ended = t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled;
			if(t.phase == TouchPhase.Began && dialogRect.Contains(guiPos)) dialog = true;
			if(aiming){
				// While aiming only the throw button and the target finger are on screen.
				if(throwRect.Contains(guiPos)){
					if(t.phase == TouchPhase.Began) throwPartner = true;
				}else if(!ended){
					CM.touchRaw = t.position;
				}
				continue;
			}
			if(ended) continue;
			if(t.fingerId != moveFinger){
				if(jumpRect.Contains(guiPos)){ jump = true; continue; }
				if(attackRect.Contains(guiPos)){ punch = true; continue; }
				if(moveFinger != -1 || t.phase != TouchPhase.Began || !startsStick(guiPos)) continue;
				moveFinger = t.fingerId;
				if(newMovementMode){
					moveRect.x = guiPos.x - moveRect.width / 2f;
					moveRect.y = guiPos.y - moveRect.height / 2f;
					stickRect.x = guiPos.x - stickRect.width / 2f;
					stickRect.y = guiPos.y - stickRect.height / 2f;
				}
			}
			moveHeld = true;
			stickMove = GUICamera.subtractRect(guiPos, moveRect);
			if(stickMove.magnitude > moveSensitivity) stickMove = stickMove.normalized * moveSensitivity;
		}
		if(!moveHeld){
			moveFinger = -1;
			stickMove = Vector2.zero;
			stickRect = fixedStickRect;
			moveRect = fixedMoveRect;
		}

		if(!aiming){
			// GUI y grows downwards, so the stick's y is not negated.
			Vector2 move = new Vector2(-stickMove.x, stickMove.y) / moveSensitivity + axes;
			CM.touchRaw = move.magnitude > 1 ? move.normalized : move;
		}

		// Holding jump and attack for 2 s starts the special (bought, with a pedal-up left); the
		// same hold that explodes a thrown dynamite starts nothing.
		if(jump && punch){
			if(CM.explodeDynamite()) specialHoldUsed = true;
			specialHoldTime += Time.deltaTime;
			if(specialHoldTime >= 2f && !specialHoldUsed && enableSpecialAttack && CM.getPedalUps() > 0 && !aiming){
				specialHoldUsed = true;
				CM.inputSpecial = true;
			}
		}else{
			specialHoldTime = 0;
			specialHoldUsed = false;
		}

		CM.inputJump = jump;
		CM.inputPunch = punch;
		CM.inputDialog = dialog;
		if(throwPartner) CM.inputThrow = true;
	}

	// The pad itself, or with new movement the left half of the screen outside the head and
	// pedal-up counters.
	bool startsStick(Vector2 guiPos){
		if(!newMovementMode) return moveRect.Contains(guiPos);
		return guiPos.x < Screen.width / 2f && !headRect.Contains(guiPos) && !pedalUpRect.Contains(guiPos);
	}
}
