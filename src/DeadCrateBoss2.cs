/*
 * Drives one crate in the second boss fight through separate motion phases. init gives it the boss
 * and a horizontal approach vector. goToBoss makes it rise, fly in, then orbit the boss.
 * prepareToFall lifts it higher and raises the shared fallingDown flag. letFalling or
 * letDirectFalling then drops it; a normal landing can hit the player and bursts into pooled
 * debris before the crate is deactivated. fallingDown and extraSpeedRot are static, so every crate
 * shares them. resetObjectState returns a crate to its starting state.
 */
using UnityEngine;

public class DeadCrateBoss2 : MonoBehaviour 
{
	private Transform bossTrans;
	private Vector3 moveVect;
	private bool goingToBoss = false;
	private bool goingUp = false;
	private bool goingStraight = false;
	private bool rotatingBoss = false;
	private bool upToFall = false;
	private static bool fallingDown = false;
	private static float extraSpeedRot = 1.0f;
	private GameObject player;
	private bool isGoingToPlayer = false;
	private Transform childTrans;
	private ControllingStuff CS;
	private CheckpointController CPC;
	private PunchingHit PH;
	private int LM;
	private CharacterMotor CM;
	private Vector3 origPos;
	private bool directFall = false;
	
	// Use this for initialization
	void Start () 
	{
		// Each crate's Start clears the shared flag, so the flag is reset when crates are created.
		fallingDown = false;
		// The mask holds only layer 2, which is bit value 4.
		LM = 1 << 2;
		player = GameObject.FindWithTag("Player");
		childTrans = transform.GetChild(0);
		CS = GameObject.Find("Controller").GetComponent<ControllingStuff>();
		CPC = GameObject.Find("CheckpointManager").GetComponent<CheckpointController>();
		PH = GameObject.FindWithTag("Player").GetComponent<PunchingHit>();
		CM = player.GetComponent<CharacterMotor>();
		origPos = transform.position;
	}	
	
	public static float getExtraSpeedRot()
	{
		return extraSpeedRot;
	}
	
	public static bool getFallingDown()
	{
		return fallingDown;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(goingToBoss) // projectiles moving
		{		
			if(goingUp) // All going uuuuuup
			{
				
				// The crate rises at 2.5 units per second until it reaches 2.5 above the boss
				// pivot, then snaps to that height.
				if(bossTrans.position.y + 2.50f > transform.position.y)	
				{
					transform.position += new Vector3(0.0f, Time.deltaTime * 2.5f, 0.0f);
				}
				else								
				{	
					transform.position = new Vector3(transform.position.x, 
						        bossTrans.transform.position.y + 2.5f, transform.position.z);
					goingUp = false;
					goingStraight = true;
				}
			}
			
			if(goingStraight) // Moving to their own crazy circle trajectory ;)
			{
				// moveVect has length 4, so moveVect/2 puts the stop point 2 units from the boss's
				// axis on the crate's side. That sets an orbit radius of about 2.
				if(Vector3.Distance(transform.position, 
					bossTrans.position + new Vector3(0.0f, 2.5f, 0.0f) - 
						(moveVect/2.0f)) > 0.4f)
				{
					transform.position += moveVect * Time.deltaTime;
				}
				else
				{
					transform.position = bossTrans.position + new Vector3(0.0f, 2.5f, 0.0f) - 
						(moveVect/2.0f);
					goingStraight = false;
					rotatingBoss = true;
				}
			}
			
			if(rotatingBoss) // Start rotating at the boss :D
			{
				// The crate orbits the vertical axis at 100 degrees per second, scaled by the
				// shared extraSpeedRot.
				transform.RotateAround(bossTrans.position + new Vector3(0.0f, 2.5f, 0.0f),
										new Vector3(0.0f, 1.0f, 0.0f), 
										Time.deltaTime * 100.0f * extraSpeedRot);
			}
			// The crate also spins on its own axis at 10 degrees per second throughout the boss
			// phase.
			transform.Rotate(0.0f, Time.deltaTime * 10.0f, 0.0f, Space.Self);
		}
		
		if(upToFall)
		{
			
			transform.position += new Vector3(0.0f, Time.deltaTime * 5.0f, 0.0f);
			
			// The climb ends 6.5 units above the boss pivot. Any crate reaching it sets the static
			// fallingDown for all.
			if(transform.position.y > bossTrans.position.y + 2.5f + 4.0f)
			{
				upToFall = false;
				fallingDown = true;
			}
			
		}
		
		if(isGoingToPlayer)
		{
		
			transform.position -= new Vector3(0.0f, Time.deltaTime * 6.7f, 0.0f);
		
			// The child is held at a fixed world height of 6.55. Its x and z scale grows by 1/14
			// per second, so it goes from 0.05 to 0.5 in about 6.3 s and is then clamped.
			childTrans.position = new Vector3(childTrans.position.x, 6.55f, childTrans.position.z);
			
			if(childTrans.localScale.x >= 0.5f)
			{
				childTrans.localScale = new Vector3(0.5f, 1.0f, 0.5f);
			}
			else
			{
				childTrans.localScale += new Vector3(Time.deltaTime, 0.0f, Time.deltaTime)/14.0f;
			}
			
			// The crate counts as landed at 0.1 above the boss pivot height.
			if(transform.position.y < bossTrans.position.y + 0.1f)
			{
				isGoingToPlayer = false;
				if(!directFall)
				{
					// Only landings that were not started by letDirectFalling can hurt the player,
					// and only if something on layer 2 lies within a radius of 1.
					if(Physics.CheckSphere(transform.position, 1.0f, LM))
					{
						CM.hitPlayer(gameObject);	
					}
					
					explodeCrate(3000.0f);
					
				}
				
				// Deactivated rather than destroyed, so resetObjectState can reuse the crate.
				gameObject.SetActive(false);
			}
		
		}
	}
	
	public void explodeCrate(float force)
	{
		CS.queueParticleDeadCrateFromPool(transform.position);
		CS.queueDeadCrateFromPool(transform.position, transform.rotation, 
								   transform.position - new Vector3(0.0f, 1.0f, 0.0f), 
								   20.0f, force);
	}
	
	public void letDirectFalling()
	{
		directFall = true;
		upToFall = false;
		isGoingToPlayer = true;
		
	}
	
	public void letFalling()
	{
		upToFall = false;
		isGoingToPlayer = true;
		// Subtracting two Random.value terms gives an offset between −2.5 and 2.5 that clusters
		// near zero. The crate starts 2.5 units above its current height.
		transform.position = 
			new Vector3(
				player.transform.position.x + Random.value * 2.5f - Random.value * 2.5f, 
				transform.position.y + 2.5f, 
				player.transform.position.z + Random.value * 2.5f - Random.value * 2.5f);
	}
	
	public void prepareToFall()
	{
		rotatingBoss = false;
		goingToBoss = false;
		upToFall = true;
	}
	
	public void resetObjectState()
	{
		rotatingBoss = false;
		goingStraight = false;
		goingToBoss = false;
		goingUp = false;
		isGoingToPlayer = false;
		extraSpeedRot = 1.0f;
		upToFall = false;
		transform.position = origPos;
		directFall = false;
		fallingDown = false;
		childTrans.localScale = new Vector3(0.05f, 1.0f, 0.05f);
		gameObject.SetActive(true);
	}
	
	public static void increaseExtraSpeedRot()
	{
		// Called each frame, this adds about 1.5 per second to the orbit speed factor of every
		// crate. Only resetObjectState brings it back to 1.
		extraSpeedRot += Time.deltaTime * 1.5f;
	}
	
	/// <summary>
	/// This must run before goToBoss, because the motion phases read bossTrans.
	/// </summary>
	public void init(Transform boss)
	{
		bossTrans = boss;
		// Both points share the same height, so the vector is horizontal; normalized and scaled,
		// it gives 4 units per second toward the boss.
		moveVect = (bossTrans.position + new Vector3(0.0f, 3.0f, 0.0f) - 
						new Vector3(transform.position.x, 
							bossTrans.transform.position.y + 3.0f, transform.position.z)).normalized 
							* 4.0f;

	}
	
	public void goToBoss()
	{
		goingToBoss = true;
		goingUp = true;
	}
		
}
