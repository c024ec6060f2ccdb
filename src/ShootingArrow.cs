/*
 * Moves a projectile along the direction and speed given by setDirection and setSpeed until it
 * hits a crate or timeWait seconds pass, then lets physics take over and, two seconds later, hands
 * it back to the ControllingStuff pool. resetObject restores its flying state for reuse, with the
 * collider left disabled.
 */
using UnityEngine;

public class ShootingArrow : MonoBehaviour {

	float speed;
	Vector3 directionVect;
	bool goingToDestroy=false;
	float timeDestroy=0;
	float timeWait=2;
	
	PunchingHit PH;
	
	ControllingStuff CS;
	
	// Use this for initialization
	void Start () {
		PH=GameObject.Find("PunchingBounds").GetComponent<PunchingHit>();
		
		CS=GameObject.Find("Controller").GetComponent<ControllingStuff>();
	}
	
	public void setSpeed(float sp)
	{
		speed=sp;
	}
	
	public void setDirection(Vector3 dir)
	{
		directionVect=dir;
		transform.LookAt(dir+transform.position);
	}
	
	// Update is called once per frame
	void Update () {
		timeDestroy+=Time.deltaTime;
		if(timeDestroy>timeWait && !goingToDestroy)
		{
			disableMovement();
		}
		if(timeDestroy>timeWait+2)
		{
			resetObjectState();
		}
		if(goingToDestroy)
		{
			return;
		}
		transform.position+=directionVect*speed*Time.deltaTime;
	}
	
	public void disableMovement()
	{
		tag="Untagged";
		rigidbody.isKinematic=false;
		collider.isTrigger=false;
		goingToDestroy=true;
	}
	
	/// <summary>
	/// A Crates hit stops the projectile; a DeadCrate is broken through PunchingHit and the
	/// projectile goes straight back to the pool.
	/// </summary>
	void OnTriggerEnter(Collider coll)
	{
		if(goingToDestroy)
		{
			return;
		}
		
		if(coll.CompareTag("Crates"))
		{
			disableMovement();
		}
		if(coll.CompareTag("DeadCrate"))
		{
			PH.hitDeadCrate(coll);
			PH.doBreakDeadCrate(2500,coll.collider,false);
			CS.addAABackToPool(gameObject);
		}
	}
	
	public void resetObjectState()
	{
		if(enabled && gameObject)
		{
			CS.addAABackToPool(gameObject);
		}
	}
	
	public void resetObject()
	{
		collider.enabled=false;
		goingToDestroy=false;
		tag="EnemySword";
		collider.isTrigger=true;
		collider.enabled=false;
		rigidbody.isKinematic=true;
		
		timeDestroy=0;
		timeWait=2;
	}
}
