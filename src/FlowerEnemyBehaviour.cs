/*
 * Controls a plant enemy that sleeps, wakes, tracks and bites the player, and dies when killed. It
 * wakes when the player moves faster than 1.8 within 4 units. While awake it faces the player
 * horizontally and bites inside distAttack. timeAwake grows by speedSleep per second while the
 * player is slow or far, so at 0.3 it falls asleep after about 3.3 s. kill starts a 3 s death
 * timer with the colliders off, after which cleanUpObject resets the fields and hands the object
 * to CheckpointController.
 */
using UnityEngine;

public class FlowerEnemyBehaviour : MonoBehaviour 
{
	private GameObject player;
	private CharacterMotor CM;
	private bool isSleeping = true;
	public float speedSleep = 0.3f;
	public float distAttack = 1.80f;
	
	private bool bitePlayer;
	public float timeAwake;
	
	private bool isDead = false;
	private Collider stemColl;
	private Collider headColl;
	private TriggerBoxController TBC;
	private float timeDead = 0.0f;
	private GameObject ParticleSmoke;
	private GameObject headSleep;
	private CheckpointController CPC;
	private ControllingStuff CS;
	private bool stopAttacking = false;
	
	// Use this for initialization
	void Start () 
	{
		animation.Play("Sleep");
		animation["BiteFront"].wrapMode = WrapMode.Once;
		animation["BiteFront"].speed = 0.7f;
		animation["Sleep"].wrapMode = WrapMode.Loop;
		animation["Hit"].speed = 0.2f;
		player = GameObject.FindWithTag("Player");
		CM = player.GetComponent<CharacterMotor>();
		
		CPC = GameObject.Find("CheckpointManager").GetComponent<CheckpointController>();
		CS = GameObject.Find("Controller").GetComponent<ControllingStuff>();
		
		// The named children must exist along the path Stem/Stem1/…/Head1/Zzz, since each lookup
		// takes the previous result.
		ParticleSmoke = CS.getChildNum(transform, "ParticleSmoke").gameObject;
		ParticleSmoke.SetActive(false);
		
		stemColl = CS.getChildNum(CS.getChildNum(transform, "Stem"), "Stem1").gameObject.collider;
		headColl = CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(
			CS.getChildNum(CS.getChildNum(transform, "Stem"), "Stem1"), "Stem2"), "Stem3"), 
			"Stem4"), "Head1").gameObject.collider;
			
		headSleep = CS.getChildNum(CS.getChildNum(CS.getChildNum(CS.getChildNum(
			CS.getChildNum(CS.getChildNum(CS.getChildNum(transform, "Stem"), 
			"Stem1"), "Stem2"), "Stem3"), "Stem4"), "Head1"), "Zzz").gameObject;
	}
	
	public void reInitObject()
	{
		animation.Play("Sleep");
		stopAttacking = false;
	}
	
	public void deactivateZzz()
	{
		headSleep.SetActive(false);	
	}
	
	private void stopAttackingPlayer()
	{
		stopAttacking = true;	
	}
	
	public void resetObjectState()
	{
		bitePlayer = false;
		animation.Play("Sleep");
		isSleeping = true;
		timeAwake = 0.0f;
		headSleep.particleSystem.Play();
		stopAttacking = false;
	}
	
	public void cleanUpObject()
	{
		if(isDead)
		{
			stopAttacking = false;
			stemColl.enabled = true;
			
			isDead = false;
			isSleeping = true;
			headColl.enabled = true;
			bitePlayer = false;
			timeAwake = 1.0f;
			timeDead = 0.0f;
			CPC.DestroyObject(this.gameObject, 12);
		}	
	}
	
	void Update () 
	{
		// Update does nothing while the player object is missing or destroyed.
		if(!player)
		{
			return;
		}
		
		if(isDead)
		{
			timeDead -= Time.deltaTime;
			
			if(timeDead < 0.0f)
			{
				cleanUpObject();
			}
			
			// The smoke is detached and shown during the last 1.5 s of the 3 s death timer, so it
			// is not carried along with the flower.
			if(timeDead < 1.5f)
			{
				ParticleSmoke.transform.parent = null;
				ParticleSmoke.SetActive(true);
			}
			return;
		}
		
		// While this is set, the flower is forced back to the sleeping flags each frame without
		// changing its animation.
		if(stopAttacking)
		{
			isSleeping = true;
			bitePlayer = false;
		}
		if(CM.getVelMag() > 1.80f &&
		   Vector3.Distance(player.transform.position, transform.position) < 4.0f
			 && isSleeping)
		{
		
			animation["Hit"].wrapMode = WrapMode.Once;
			// Hit plays at once, and Idle is queued to follow it, both with 3 s crossfades.
			animation.CrossFadeQueued("Hit", 3.0f, QueueMode.PlayNow);
			animation["Idle"].wrapMode = WrapMode.Loop;
			animation.CrossFadeQueued("Idle", 3.0f, QueueMode.CompleteOthers);
			
			isSleeping = false;	
			headSleep.particleSystem.Stop();
		}
		
		if(!isSleeping && !bitePlayer)
		{
			Vector3 playerActPos = player.transform.position;
			playerActPos.y = transform.position.y;
			transform.LookAt(playerActPos);
		}
		
		if(bitePlayer)
		{
			animation.CrossFade("BiteFront");
			if(animation["BiteFront"].time < 0.2f)
			{
			Vector3 playerActPos = player.transform.position;
			playerActPos.y = transform.position.y;
			transform.LookAt(playerActPos);
			}
		}
		else
		{
			if(!isSleeping)
			{
				// The flower returns to Idle once the bite is nearly over or has not started.
				if(animation["BiteFront"].time > 0.9f 
				   || Mathf.Approximately(animation["BiteFront"].time, 0.0f))
				{
					animation.CrossFade("Idle", 1.5f);
				}
				if(CM.getVelMag() < 1.80f || 
				   Vector3.Distance(player.transform.position, transform.position) > 4.0f)
				{
					timeAwake += speedSleep * Time.deltaTime;
				}
				else
				{
					// A fast, nearby player resets the timer, so the flower stays awake.
					timeAwake = 0.0f;	
				}
				
				if(timeAwake >= 1.0f)
				{
					isSleeping = true;	
					headSleep.particleSystem.Play();
		
					animation.CrossFade("Sleep", 1.5f);
					timeAwake = 0.0f;
				}
			}
		}
			
		// The bite decision is made at the end of Update and acted on during the next frame.
		if(Vector3.Distance(player.transform.position, transform.position) 
				< distAttack && !isSleeping)
		{
			bitePlayer = true;	
		}
		else
		{
			bitePlayer = false;
		}
	}
		
	public bool getDead()
	{
		return isDead;	
	}
	
	public void kill(Vector3 impactPos)
	{
		Vector3 playerActPos = impactPos;
		playerActPos.y = transform.position.y;
		transform.LookAt(playerActPos);
		// After facing the impact point horizontally, the flower turns a quarter turn about its
		// vertical axis.
		transform.Rotate(0.0f, -90.0f, 0.0f);
		isDead = true;
		animation.CrossFade("Dead", 1.3f);
		headColl.enabled = false;
		stemColl.enabled = false;
		
		timeDead = 3.0f;
	}
}
