/*
 * Drives a bomb that travels in a straight line to a target point, settles there, and explodes
 * once the player's CharacterMotor reports explodeDynamite. The explosion hides the bomb's
 * renderer, replays its particles and sound, and passes the colliders within 1.1 units to
 * PunchingHit.destroyOtherCrates. About 1.4 seconds later, ended resets the state, notifies
 * CharacterMotor and deactivates the object. Each throw begins with setDest.
 */
using UnityEngine;

public class PartnerBehaviour : MonoBehaviour {
	
	Vector3 destVect = Vector3.zero;
	Vector3 movingVect = Vector3.zero;
	float speedGo=1f;
	bool startTraject=false;
	int layerM = 58368;
	CharacterMotor CM;
	private bool alreadyBoomed=false;
	float lowestDist = float.PositiveInfinity;

	Vector3 savedOffsetCamera;

	private float timeEnd = 0;

	Renderer bomb = null;
	GameObject particles = null;
	private PunchingHit PH;
	private AudioSource boomSound;
	// Use this for initialization
	void Start () {
		CM = GameObject.FindWithTag("Player").GetComponent<CharacterMotor>();
		PH = GameObject.Find("PunchingBounds").GetComponent<PunchingHit>();
		boomSound = getChildNum(transform,"BoomSound").audio;
		bomb = getChildNum(transform,"Render").renderer;
		particles = getChildNum(transform,"BombExplosion").gameObject;
	}

	/// <summary>
	/// Searches only direct children, by exact name, and logs an error and returns null when none
	/// matches.
	/// </summary>
	public Transform getChildNum(Transform root, string nameX){
		for(int i=0; i<root.childCount; i++){
			if ( string.Compare(root.GetChild(i).name, nameX)==0 )
			{
				return(root.GetChild(i) );
			}
		}
		Debug.LogError("GetChildNum: Child '" + nameX + "' not found.");
    	return null;
	}
	
	public void setDest(Vector3 dest, Vector3 start){
		destVect = dest;
		transform.position = start;
		// The bomb moves one step of length speedGo per frame: from (0,0,0) to (3,4,0) the step is
		// (0.6,0.8,0), so the bomb reaches the target on the fifth frame.
		movingVect = (dest-start).normalized*speedGo;
		startTraject = true;
		getChildNum(transform,"BombExplosion").particleSystem.Stop();

	}
	// Update is called once per frame
	void Update () {
		if(startTraject){
			transform.position+=movingVect;
			float distCalc = Vector3.Distance(transform.position,destVect);
			if(lowestDist>distCalc){
				lowestDist = distCalc;
			}
			if (distCalc<0.6f){
				// The first hit's point becomes the resting position, and with no hits the bomb
				// stays at its last step.
				RaycastHit[] hits = Physics.SphereCastAll (transform.position, 0.6f,  Vector3.up, 0.6f,layerM);
				if(hits.Length >0){
					transform.position = hits[0].point;
				}
				startTraject = false;
			}
		}
		// alreadyBoomed limits the explosion to once per throw, even while explodeDynamite stays
		// true.
		if(CM.explodeDynamite() && !alreadyBoomed){
			alreadyBoomed = true;
			sayBoom();
		}
		if(alreadyBoomed){
			timeEnd+=Time.deltaTime;
			if(timeEnd > 1.4f){
				timeEnd = 0;
				ended();
			}
		}
	}

	void OnTriggerExit(Collider coll){
		// Physics is turned on only after landing, and only when the departing object's root is
		// not named Player.
		if(coll.transform.root.gameObject.name!="Player" && !startTraject){
			rigidbody.isKinematic = false;
		}
	}
	void OnCollisionExit(Collision coll){
		if(coll.transform.root.gameObject.name!="Player" && !startTraject){
			rigidbody.isKinematic = false;
		}
	}

	void resetObjectState(){
		ended();
	}

	void ended(){
		
		rigidbody.isKinematic = true;
		bomb.enabled = true;
		alreadyBoomed = false;
		CM.setCanSpecialExplode(false);
		CM.setSpecialExploded(true);
		gameObject.SetActive(false);
	}
	void sayBoom(){
		
		bomb.enabled = false;
			// Stopping first makes the effect restart from its beginning.
			particles.particleSystem.Stop();
			particles.particleSystem.Play();

		Collider[] hitColliders = Physics.OverlapSphere(transform.position, 1.1f,layerM);
		boomSound.Play();
		PH.destroyOtherCrates(hitColliders);
	}
}
