/*
 * Drives an enemy that idles, dances or casts, where casting slides a separate brick object around
 * a loop of waypoints taken from its own children whose names start with Pos. Start caches scene
 * objects and rig bones, collects the waypoints and picks a first activity. Update then runs that
 * activity until its timer, or for dancing the clip's progress, makes it call chooseWork again.
 * kill hands the rig to ragdoll physics and starts a countdown that ends in cleanUpObject, while
 * resetObjectState and reInitObject return the enemy to a starting state.
 */
using UnityEngine;

public class ShamanEnemy : MonoBehaviour {

	public float speedMove=2;
	public float speedDead=1;
	public GameObject shamanBrick;
	/// <summary>
	/// Waypoint positions; only the first amountPos entries are filled, and the brick visits them
	/// in order.
	/// </summary>
	Vector3[] positions;
	int amountPos;
	GameObject modelShaman;
	bool isCasting;
	Vector3 dirMove;
	int currPos;
	/// <summary>
	/// The already* flags are set once a clip's cross-fade starts so it is not restarted every
	/// frame; chooseWork clears the flag of the activity it picks.
	/// </summary>
	bool alreadyCasting=false;
	
	private GameObject player;
	/// <summary>
	/// Ragdoll bodies switched between animation and physics; fillAllRagdollJoints fills the first
	/// eleven of the fourteen slots, and both kinematic toggles touch those same eleven.
	/// </summary>
	private Rigidbody[] allRagdollJoints=new Rigidbody[14];
	
	public float chanceDance=0.1f;
	public float chanceCast=0.5f;
	public float distIdle=8;
	bool alreadyIdle=false;
	
	/// <summary>
	/// Seconds spent in the current activity, compared with chosenTime at the end of Update.
	/// </summary>
	float timeDoing=0;
	
	bool isDancing=false;
	bool alreadyDancing=false;
	
	float chosenTime=0;
	
	GameObject electricCasting;
	
	bool isDead;
	
	GameObject forceObject;
	GameObject renderObject;
	GameObject spineObj;
	
	ControllingStuff CS;
	
	/// <summary>
	/// Death countdown, set to 3 by kill and drained at speedDead per second.
	/// </summary>
	float timeDead=0;
	
	GameObject ParticleSmoke;
	
	CheckpointController CPC;
	
	CharacterMotor CM;
	
	Vector3 holdPos;
	Vector3 brickPos;
	
	// Use this for initialization
	void Start () {
		CPC=GameObject.Find("CheckpointManager").GetComponent<CheckpointController>();
		CS=GameObject.Find("Controller").GetComponent<ControllingStuff>();
		
		CM= GameObject.FindWithTag("Player").GetComponent<CharacterMotor>();
		
		modelShaman=getChildNum(transform,"Model").gameObject;
		holdPos=transform.position;
		// One slot per child minus one; fillPositions counts the Pos children actually found, and
		// the lines below read positions[1], so at least two Pos children are needed.
		positions=new Vector3[transform.childCount-1];
		fillPositions();
		// dirMove points from the target toward the brick, so Update subtracts it to move the
		// brick toward positions[1].
		dirMove=(shamanBrick.transform.position-positions[1]).normalized;
		currPos=1;
		electricCasting=getChildNum(transform,"ElectricCasting").gameObject;
		electricCasting.particleSystem.Stop();
		player=GameObject.FindWithTag("Player");
		forceObject=CS.getChildNum(CS.getChildNum(transform,"Model"),"Character1_Hips").gameObject;
		renderObject=CS.getChildNum(transform,"Model").gameObject;
		ParticleSmoke=CS.getChildNum(CS.getChildNum(getChildNum(transform,"Model"),"Character1_Hips"),"ParticleSmoke").gameObject;
		spineObj=CS.getChildNum(CS.getChildNum(CS.getChildNum(getChildNum(transform,"Model"),"Character1_Hips"),"Character1_Spine"),"Character1_Spine1").gameObject;
		ParticleSmoke.SetActive(false);
		SkinnedMeshRenderer rendererSK=(SkinnedMeshRenderer)renderObject.renderer;
		// Keeps the skinned mesh updating while off screen.
		rendererSK.updateWhenOffscreen=true;
		
		fillAllRagdollJoints();
		// Bodies start kinematic so animation, not physics, drives the rig until kill.
		enableKinematic();
		
		chooseWork();
		
		brickPos=shamanBrick.transform.position;
	}
	
	/// <summary>
	/// Each branch draws a fresh Random.value, so the odds chain: with the defaults and the player
	/// within distIdle, dancing is 0.1, casting 0.9 × 0.5 = 0.45 and idling 0.45. Beyond distIdle
	/// the enemy idles for under one second, so the distance is checked again soon.
	/// </summary>
	void chooseWork()
	{
		electricCasting.particleSystem.Stop();
		if(Vector3.Distance(transform.position,player.transform.position)>distIdle)
		{
			isCasting=false;
			isDancing=false;
			alreadyIdle=false;
			chosenTime=Random.value;
		}
		else if(Random.value<chanceDance)
		{
			isDancing=true;
			isCasting=false;
			alreadyDancing=false;
			// A timer of 999 keeps the timeDoing check from ending the dance; Update ends it by
			// clip progress instead.
			chosenTime=999;
		}
		else if(Random.value<chanceCast)
		{
			isCasting=true;
			isDancing=false;
			alreadyCasting=false;
			chosenTime=Random.value*5;
		}
		else
		{
			isCasting=false;
			isDancing=false;
			alreadyIdle=false;
			chosenTime=Random.value*3;
		}
		
		timeDoing=0;
	}
	
	/// <summary>
	/// Restores kinematic bodies and picks a new activity without moving the enemy or the brick.
	/// </summary>
	public void reInitObject()
	{
		enableKinematic();
		chooseWork();
	}
	
	/// <summary>
	/// Does nothing on a disabled component. Puts the brick back at its start aiming at
	/// positions[1] again; chooseWork runs before the enemy is moved back, so its distance check
	/// uses the enemy's current position.
	/// </summary>
	public void resetObjectState()
	{
		if(!enabled)
		{
			return;
		}
		shamanBrick.transform.position=brickPos;
		dirMove=(shamanBrick.transform.position-positions[1]).normalized;
		currPos=1;
		electricCasting.particleSystem.Stop();
		timeDoing=0;
		isCasting=false;
		isDancing=false;
		spineObj.collider.enabled=true;
		chooseWork();
		transform.position=holdPos;
	}
	
	public bool getDead()
	{
		return isDead;
	}
	
	
	/// <summary>
	/// Stops animation, clears the hips body's velocity, then applies an upward impulse of 150 and
	/// an explosion impulse of 400 with radius 4 centred on impactPos, so the ragdoll is thrown
	/// away from the hit.
	/// </summary>
	public void kill(Vector3 impactPos)
	{
		disableKinematic();
		electricCasting.particleSystem.Stop();
		isDead=true;
		modelShaman.animation.enabled=false;
		forceObject.rigidbody.velocity=Vector3.zero;
		forceObject.rigidbody.angularVelocity=Vector3.zero;
		forceObject.rigidbody.AddForce(0,150,0,ForceMode.Impulse);
		forceObject.rigidbody.AddExplosionForce(400,impactPos,4,0,ForceMode.Impulse);
		timeDead=3;
		spineObj.collider.enabled=false;
	}
	
	/// <summary>
	/// Does nothing unless dead; clears the activity and death flags, turns animation and the spine
	/// collider back on, then passes the object to CheckpointController.DestroyObject with an
	/// argument of 9.
	/// </summary>
	public void cleanUpObject()
	{
		if(isDead)
		{
			timeDoing=0;
			isCasting=false;
			isDancing=false;
			isDead=false;
			modelShaman.animation.enabled=true;
			spineObj.collider.enabled=true;
			CPC.DestroyObject(gameObject,9);
		}
	}
	
	// Update is called once per frame
	void Update () {
		// With speedDead at 1 the countdown lasts 3 seconds: after 2 seconds the smoke is shown
		// and unparented so it no longer follows the hips, and after 3 cleanUpObject runs.
		if(isDead)
		{
			timeDead-=speedDead*Time.deltaTime;
			if(timeDead<0)
			{
				cleanUpObject();
				return;
			}
			if(timeDead<1f)
			{
				ParticleSmoke.SetActive(true);
				ParticleSmoke.transform.parent=null;
			}
			return;
		}
		
		// While the player is dead the effect stops, Dance is requested every frame and all timers
		// stand still.
		if(CM.isPlayerDead())
		{
			electricCasting.particleSystem.Stop();
			modelShaman.animation.Play("Dance");
			return;
		}
		
		if(isCasting)
		{
			// Starts a 1.5 second cross-fade into looping Casting once per cast.
			if(!modelShaman.animation.IsPlaying("Casting") && !alreadyCasting)
			{
				alreadyCasting=true;
				modelShaman.animation.CrossFade("Casting",1.5f);
				modelShaman.animation["Casting"].wrapMode=WrapMode.Loop;
			}
			
			// While Idle or Dance is still playing during the fade, the brick stays put and
			// timeDoing does not grow.
			if(modelShaman.animation.IsPlaying("Idle") || modelShaman.animation.IsPlaying("Dance"))
			{
				return;
			}
			if(!electricCasting.particleSystem.isPlaying)
			{
				electricCasting.particleSystem.Play();
			}
			// Moves speedMove units per second toward positions[currPos]; within 0.2 units the
			// target advances and wraps to 0 after the last filled waypoint, e.g. with three
			// waypoints 1 → 2 → 0 → 1.
			shamanBrick.transform.position-=dirMove*Time.deltaTime*speedMove;
			float distToDest=Vector3.Distance(shamanBrick.transform.position,positions[currPos]);
			if(distToDest<0.2f)
			{
				currPos++;
				if(currPos>amountPos-1)
				{
					currPos=0;
				}
				dirMove=(shamanBrick.transform.position-positions[currPos]).normalized;
			}
			// Faces the brick on the horizontal plane only by keeping the enemy's own height.
			transform.LookAt(new Vector3(shamanBrick.transform.position.x,transform.position.y,shamanBrick.transform.position.z));
			
			timeDoing+=Time.deltaTime;
		}
		else if(isDancing)
		{
			if(!modelShaman.animation.IsPlaying("Dance") && !alreadyDancing)
			{
				alreadyDancing=true;
				modelShaman.animation.CrossFade("Dance",1.5f);
				modelShaman.animation["Dance"].wrapMode=WrapMode.Once;
			}
			
			// Dance plays once; past 85% of the clip a new activity is picked, and timeDoing is
			// not advanced in this branch.
			if(modelShaman.animation["Dance"].normalizedTime>0.85f)
			{
				chooseWork();
			}
		}
		else
		{
			if(!modelShaman.animation.IsPlaying("Idle") && !alreadyIdle)
			{
				alreadyIdle=true;
				modelShaman.animation.CrossFade("Idle",2);
				modelShaman.animation["Idle"].wrapMode=WrapMode.Loop;
			}
			timeDoing+=Time.deltaTime;
		}
		
		// Ends idling or casting once time spent passes chosenTime, e.g. a cast with chosenTime
		// 2.5 ends after 2.5 seconds of brick movement.
		if(timeDoing>chosenTime)
		{
			chooseWork();
		}
	}
	
	/// <summary>
	/// Searches direct children only and returns the first whose name matches exactly, or null if
	/// none, so callers that dereference the result need the child to exist.
	/// </summary>
	Transform getChildNum(Transform root,string nameX)
	{
		for(int ii=0;ii<root.childCount;ii++)
		{
			if(string.Compare(root.GetChild(ii).name,nameX)==0)
			{
				return root.GetChild(ii);
			}
		}
		return null;
	}
	
	/// <summary>
	/// Copies the world position of each Pos child in child order and hides that child; more such
	/// children than slots in positions throws an index exception.
	/// </summary>
	public void fillPositions()
	{
		amountPos=0;
		for(int ii=0;ii<transform.childCount;ii++)
		{
			if(transform.GetChild(ii).name.StartsWith("Pos"))
			{
				positions[amountPos]=transform.GetChild(ii).transform.position;
				amountPos++;
				transform.GetChild(ii).gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Hands the first eleven ragdoll bodies to physics; enableKinematic below is its inverse.
	/// </summary>
	public void disableKinematic()
	{
		int counter=0;
		allRagdollJoints[counter++].isKinematic=false;
		allRagdollJoints[counter++].isKinematic=false;
		allRagdollJoints[counter++].isKinematic=false;
		allRagdollJoints[counter++].isKinematic=false;
		allRagdollJoints[counter++].isKinematic=false;
		allRagdollJoints[counter++].isKinematic=false;
		allRagdollJoints[counter++].isKinematic=false;
		allRagdollJoints[counter++].isKinematic=false;
		allRagdollJoints[counter++].isKinematic=false;
		allRagdollJoints[counter++].isKinematic=false;
		allRagdollJoints[counter++].isKinematic=false;
	}
	
	public void enableKinematic()
	{
		int counter=0;
		allRagdollJoints[counter++].isKinematic=true;
		allRagdollJoints[counter++].isKinematic=true;
		allRagdollJoints[counter++].isKinematic=true;
		allRagdollJoints[counter++].isKinematic=true;
		allRagdollJoints[counter++].isKinematic=true;
		allRagdollJoints[counter++].isKinematic=true;
		allRagdollJoints[counter++].isKinematic=true;
		allRagdollJoints[counter++].isKinematic=true;
		allRagdollJoints[counter++].isKinematic=true;
		allRagdollJoints[counter++].isKinematic=true;
		allRagdollJoints[counter++].isKinematic=true;
	}
	
	/// <summary>
	/// Walks the rig from Model by exact child names, storing hips, legs, spine, head and arm
	/// bodies in slots 0 to 10.
	/// </summary>
	void fillAllRagdollJoints()
	{
		int counter=0;
		allRagdollJoints[counter++]=CS.getChildNum(CS.getChildNum(transform,"Model"),"Character1_Hips").rigidbody;
		allRagdollJoints[counter++]=CS.getChildNum(CS.getChildNum(CS.getChildNum(transform,"Model"),"Character1_Hips"),"Character1_LeftUpLeg").rigidbody;
		allRagdollJoints[counter++]=CS.getChildNum(CS.getChildNum(CS.getChildNum(transform,"Model"),"Character1_Hips"),"Character1_RightUpLeg").rigidbody;
		allRagdollJoints[counter++]=CS.getChildNum(CS.getChildNum(CS.getChildNum(transform,"Model"),"Character1_Hips"),"Character1_Spine").rigidbody;
		allRagdollJoints[counter++]=CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(transform,"Model"),"Character1_Hips"),"Character1_LeftUpLeg"),"Character1_LeftLeg").rigidbody;
		allRagdollJoints[counter++]=CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(transform,"Model"),"Character1_Hips"),"Character1_RightUpLeg"),"Character1_RightLeg").rigidbody;
		allRagdollJoints[counter++]=CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(transform,"Model"),"Character1_Hips"),"Character1_Spine"),"Character1_Spine1"),"Character1_Spine2"),"Character1_Neck"),"Character1_Head").rigidbody;
		allRagdollJoints[counter++]=CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(transform,"Model"),"Character1_Hips"),"Character1_Spine"),"Character1_Spine1"),"Character1_Spine2"),"Character1_LeftShoulder"),"Character1_LeftArm").rigidbody;
		allRagdollJoints[counter++]=CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(transform,"Model"),"Character1_Hips"),"Character1_Spine"),"Character1_Spine1"),"Character1_Spine2"),"Character1_LeftShoulder"),"Character1_LeftArm"),"Character1_LeftForeArm").rigidbody;
		allRagdollJoints[counter++]=CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(transform,"Model"),"Character1_Hips"),"Character1_Spine"),"Character1_Spine1"),"Character1_Spine2"),"Character1_RightShoulder"),"Character1_RightArm").rigidbody;
		allRagdollJoints[counter++]=CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(transform,"Model"),"Character1_Hips"),"Character1_Spine"),"Character1_Spine1"),"Character1_Spine2"),"Character1_RightShoulder"),"Character1_RightArm"),"Character1_RightForeArm").rigidbody;
	}
}
