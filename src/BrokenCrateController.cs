/*
 * Breaks a crate made of twelve rigid panels and puts it back together so it can be reused from a
 * pool. Awake records each panel's local pose. addBreakForce flings the panels, plays a sound and
 * starts a timer. After a random lifetime, Update calls DestroyAll, which returns the crate to the
 * ControllingStuff pool matching objectType or destroys it. setCratePool and resetObject restore
 * the recorded poses, and a crate with destroyOtherCrates set also passes nearby colliders to
 * PunchingHit once, shortly after breaking.
 */
using UnityEngine;

/// <summary>
/// Local position and rotation of one panel, read when the struct is built.
/// </summary>
public struct transData {
	public Vector3 	pos;
	public Quaternion rot;
	
	public transData(Rigidbody rb){
		pos = rb.transform.localPosition;
		rot = rb.transform.localRotation;
	}
}

public class BrokenCrateController : MonoBehaviour {
	/// <summary>
	/// Twelve panels: children 0 to 5 of the crate each hold two, read as their first and second
	/// child.
	/// </summary>
	private Rigidbody BVA, BVB, LVA, LVB, RVA, RVB, TVA, TVB, MLVA, MLVB, MRVA, MRVB;
	public GameObject musicNote;
	private PunchingHit PH;
	private ControllingStuff CF;
	private float countDestroy;
	private int objectType;
	private bool startCounting;
	private bool useCratePool;
	public bool destroyOtherCrates;
	public float waitToDestroy=0.5f;
	private float waitToDestroyMax;
	private int layerM;
	private transData[] origTransforms;
	private SoundController SC;
	private float torqueForce=700f;
	/// <summary>
	/// Random extra break force for this crate, rv1 to rv3 in 0 to 40 and rv4 in 0 to 100, plus
	/// random offsets for the force centre and note positions. All are drawn once in Awake and
	/// reused on every break.
	/// </summary>
	private float rv1, rv2, rv3, rv4;
	private Vector3 offVec1, offVec2, offVec3, offVec4, offVec5;
	private float randomCountDestroy;
	private Collider[] collHits;
	private int qualitySetting;
	public float pitchAdd=1.0f;
	
	// Use this for initialization
	void Awake () {
		// An object with this name skips all setup, so none of its panels or references are set.
		if(gameObject.name == "MEMORYPREFABS") return;
		
		// Keeps the inspector delay so DestroyAll can restore it after Update sets waitToDestroy
		// to 9999.
		waitToDestroyMax = waitToDestroy;
		BVA = transform.GetChild(0).GetChild(0).gameObject.rigidbody; 
		BVB = transform.GetChild(0).GetChild(1).gameObject.rigidbody; 
	
		LVA = transform.GetChild(1).GetChild(0).gameObject.rigidbody; 
		LVB = transform.GetChild(1).GetChild(1).gameObject.rigidbody; 
		
		RVA = transform.GetChild(2).GetChild(0).gameObject.rigidbody; 
		RVB = transform.GetChild(2).GetChild(1).gameObject.rigidbody; 
		
		TVA = transform.GetChild(3).GetChild(0).gameObject.rigidbody; 
		TVB = transform.GetChild(3).GetChild(1).gameObject.rigidbody; 	
		
		MLVA = transform.GetChild(4).GetChild(0).gameObject.rigidbody; 
		MLVB = transform.GetChild(4).GetChild(1).gameObject.rigidbody; 		

		MRVA = transform.GetChild(5).GetChild(0).gameObject.rigidbody; 
		MRVB = transform.GetChild(5).GetChild(1).gameObject.rigidbody; 	

		PH = GameObject.Find("PunchingBounds").GetComponent<PunchingHit>();
		CF = GameObject.Find("Controller").GetComponent<ControllingStuff>();
		SC = GameObject.FindWithTag("MainCamera").GetComponent<SoundController>();
		// Overlap mask for layers 10, 13, 14 and 15, used in the destroyOtherCrates sphere test.
		layerM = (1 << 10) | (1 << 13) | (1 << 14) | (1 << 15);
		
		int index = 0;
		// Indexes 0 to 11 follow the panel order used in resetObject, which passes 1 to 12.
		origTransforms = new transData[12];
		
		origTransforms[index++] = new transData(BVA);
		origTransforms[index++] = new transData(BVB);
		origTransforms[index++] = new transData(LVA);
		origTransforms[index++] = new transData(LVB);
		origTransforms[index++] = new transData(RVA);
		origTransforms[index++] = new transData(RVB);
		origTransforms[index++] = new transData(TVA);
		origTransforms[index++] = new transData(TVB);
		origTransforms[index++] = new transData(MLVA);
		origTransforms[index++] = new transData(MLVB);
		origTransforms[index++] = new transData(MRVA);
		origTransforms[index++] = new transData(MRVB);
		
		BVA.isKinematic = false;
		BVB.isKinematic = false;
		LVA.isKinematic = false;
		LVB.isKinematic = false;
		RVA.isKinematic = false;
		RVB.isKinematic = false;
		TVA.isKinematic = false;
		TVB.isKinematic = false;
		MLVA.isKinematic = false;
		MLVB.isKinematic = false;
		MRVA.isKinematic = false;
		MRVB.isKinematic = false;
		
		rv1 = Random.value*40;
		rv2 = Random.value*40;
		rv3 = Random.value*40;
		rv4 = Random.value*100;
		
		offVec1 = new Vector3(Random.value, 0 ,Random.value);
		offVec2 = new Vector3(Random.value, 0 ,Random.value);
		
		offVec3 = new Vector3(Random.value/3, Random.value/5 ,Random.value/3);
		offVec4 = new Vector3(Random.value/3, Random.value/3 ,Random.value/3);
		offVec5 = new Vector3(Random.value/3, Random.value/3 ,Random.value/3);
		
		// Lifetime after a break depends on quality: 1.7 to 2.3 seconds at -1 or 0, 1.4 to 2 at 1,
		// and 1.2 to 1.8 at 2 or any other value, which also logs an error.
		qualitySetting = PlayerPrefs.GetInt("qualitySetting");
		switch(qualitySetting){
			case -1:
			randomCountDestroy = Random.Range(1.7f, 2.3f);
				break;
			case 0:
			randomCountDestroy = Random.Range(1.7f, 2.3f);
				break;
			case 1:
			randomCountDestroy = Random.Range(1.4f, 2f);
				break;
			case 2:
			randomCountDestroy = Random.Range(1.2f, 1.8f);
				break;
			default:
			randomCountDestroy = Random.Range(1.2f, 1.8f);
				Debug.LogError("Unknown qualitysetting for brokencrates.");
			break;
		}
		
	}
	
	/// <summary>
	/// objType picks the pool in DestroyAll, 1 to 5; the default of -1 matches none and only logs.
	/// The pose reset also runs here.
	/// </summary>
	public void setCratePool(bool use, int objType = -1){
		useCratePool = use;
		objectType = objType;
		resetObject();
	}
	
	/// <summary>
	/// index is 1-based. Velocities are zeroed and the body is put to sleep so the restored panel
	/// does not keep moving.
	/// </summary>
	private void applyTransform(Rigidbody rb, int index){
		transData data = origTransforms[index - 1];
		
		rb.velocity = Vector3.zero;
		rb.angularVelocity = Vector3.zero;
		rb.gameObject.transform.localPosition = data.pos;
		rb.gameObject.transform.localRotation = data.rot;
		rb.Sleep();
	}
	
	public void resetObject(){
		applyTransform(BVA, 1);
		applyTransform(BVB, 2);
		applyTransform(LVA, 3);
		applyTransform(LVB, 4);
		applyTransform(RVA, 5);
		applyTransform(RVB, 6);
		applyTransform(TVA, 7);
		applyTransform(TVB, 8);
		applyTransform(MLVA, 9);
		applyTransform(MLVB, 10);
		applyTransform(MRVA, 11);
		applyTransform(MRVB, 12);
	}
	
	/// <summary>
	/// Queues one note with chance 0.2, two with 0.8 × 0.5 = 0.4, and otherwise three; positions
	/// use the offsets fixed in Awake.
	/// </summary>
	public void addNotes(){
		if(Random.value < 0.2f){
			CF.queueNotesFromPool(1, transform.position+offVec3, Vector3.zero, Vector3.zero);
		} else if(Random.value < 0.5f){
			CF.queueNotesFromPool(2, transform.position+offVec3, transform.position+offVec4, Vector3.zero);
		} else {
			CF.queueNotesFromPool(3, transform.position+offVec3, transform.position+offVec4, transform.position+offVec5);
		}
	}
	
	/// <summary>
	/// countDestroy grows only after addBreakForce, and once it passes randomCountDestroy,
	/// DestroyAll runs. The pool branch resets countDestroy and startCounting, which stops the call
	/// from repeating.
	/// </summary>
	void Update(){
		if(startCounting){
			countDestroy+=Time.deltaTime;
		}
		if(countDestroy  > randomCountDestroy){
			DestroyAll();
		}
		if(destroyOtherCrates && countDestroy > waitToDestroy){
			
			collHits = Physics.OverlapSphere(transform.position, 0.6f, layerM);
			PH.destroyOtherCrates(collHits);
			// 9999 keeps the sphere test to one per break; the pooled DestroyAll restores the
			// delay.
			waitToDestroy = 9999;
			
		}
	}
	
	private void resetObjectState(){
		DestroyAll();
	}
	
	/// <summary>
	/// Timers are reset before the object is handed back, so a reused crate starts idle.
	/// </summary>
	private void DestroyAll(){
		if(useCratePool){
			countDestroy = 0;
			waitToDestroy = waitToDestroyMax;
			startCounting = false;
			switch(objectType){
				case 1:
					CF.addDCBackToPool(gameObject);
					break;
				case 2:
					CF.addNCBackToPool(gameObject);
					break;
				case 3:
					CF.addCPBackToPool(gameObject);
					break;
				case 4:
					CF.addNCLBackToPool(gameObject);
					break;
				case 5:
					CF.addPUBackToPool(gameObject);
					break;
				default:
					Debug.Log("Object type is invalid!");
					break;
			}
		} else {
		
		Debug.Log("Crate with no pool."+gameObject.name);
			
			Destroy(gameObject);
		}
	}
	/// <summary>
	/// power is divided by 75 before the random extras, so 1500 gives 20 plus up to 40 or 100.
	/// Where rv3 is subtracted from rv4, the extra ranges from -40 to 100. Forces use no upward
	/// modifier and act as impulses. Eight panels also get a random torque of up to 700 per axis;
	/// MLVA, MLVB, MRVA and MRVB get none.
	/// </summary>
	public void addBreakForce(Vector3 pos, float radius, float power){
		countDestroy = 0;
		startCounting = true;
		power/=75f;
		
		BVA.AddExplosionForce(power+rv4, pos, radius, 0f, ForceMode.Impulse);
		BVB.AddExplosionForce(power+rv1, pos+offVec1, radius, 0f, ForceMode.Impulse);
		
		LVA.AddExplosionForce(power+rv2, pos-offVec2, radius, 0f, ForceMode.Impulse);
		LVB.AddExplosionForce(power+rv3, pos+offVec1, radius, 0f, ForceMode.Impulse);
		
		RVA.AddExplosionForce(power+rv4-rv3, pos-offVec1, radius, 0f, ForceMode.Impulse);
		RVB.AddExplosionForce(power+rv2, pos+new Vector3(Random.value, 0, Random.value), radius, 0f, ForceMode.Impulse);
		
		TVA.AddExplosionForce(power+rv1, pos-offVec2, radius, 0f, ForceMode.Impulse);
		TVB.AddExplosionForce(power+rv3, pos+offVec1, radius, 0f, ForceMode.Impulse);
		
		MLVA.AddExplosionForce(power+rv4-rv3, pos, radius, 0f, ForceMode.Impulse);
		MLVB.AddExplosionForce(power+rv4, pos, radius, 0f, ForceMode.Impulse);
		
		MRVA.AddExplosionForce(power, pos+offVec1-offVec2, radius, 0f, ForceMode.Impulse);
		MRVB.AddExplosionForce(power, pos+offVec1, radius, 0f, ForceMode.Impulse);
		
		float torqueA, torqueB, factorA, factorB;
		torqueB = Random.value*torqueForce;
		torqueA = Random.value*torqueForce;
		factorA = Random.value;
		factorB = Random.value;
		
		RVB.AddTorque( new Vector3(factorA*torqueForce,torqueA,0), ForceMode.Impulse);
		TVA.AddTorque( new Vector3(0,factorA*torqueForce,0), ForceMode.Impulse);
		TVB.AddTorque( new Vector3(0,torqueB,0), ForceMode.Impulse);
		
		BVA.AddTorque( new Vector3(0,torqueB,factorA*torqueForce), ForceMode.Impulse);
		BVB.AddTorque( new Vector3(0,torqueA,factorB*torqueForce), ForceMode.Impulse);
		
		LVA.AddTorque( new Vector3(factorA*torqueForce, torqueB, 0), ForceMode.Impulse);
		LVB.AddTorque( new Vector3(torqueB,factorB*torqueForce, 0), ForceMode.Impulse);
		
		RVA.AddTorque( new Vector3(0,factorB*torqueForce,Random.value*torqueForce), ForceMode.Impulse);
		
		// Pooled crates play their break sound through SoundController by type. Other crates use
		// their own AudioSource, with pitch set to pitchAdd plus 0 to 0.5.
		if(useCratePool){
			SC.breakingCrateSound(objectType);
		} else {
			audio.pitch = Random.value/2 + pitchAdd;
			audio.Play();
		}
	}
}
