/*
 * Controls a stationary archer that faces the horizontal position of triggerShoot. While that
 * trigger reports triggered, the archer plays attack01. At 80% of the clip it takes an arrow from
 * the ControllingStuff pool at the arrow bone, sets its speed and aims it. When not attacking, it
 * idles or defends depending on whether the player is beyond distScary. The isAttacking and
 * arrowIsShot flags together allow one arrow per pass of the clip.
 */
using UnityEngine;

public class ArcherStaticBehaviour : MonoBehaviour {

    public GameObject triggerShoot;

	public float distScary = 4.5f;

	private GameObject player;
	private bool isAttacking;
	private GameObject arrowBone;
	private ControllingStuff CS;
	private bool arrowIsShot;

	public bool shootAccurate;
	public float speedArrow = 8;
	// Use this for initialization
	void Start () 
	{	
		animation.Play("idle");
		animation["attack01"].wrapMode = WrapMode.Once;
		animation["attack01"].normalizedSpeed = 1.2f;
		CS = GameObject.Find("Controller").GetComponent<ControllingStuff>();
        player = GameObject.FindWithTag("Player");
        // The target's height is replaced with the archer's own, so the archer only turns about
        // the vertical axis.
        transform.LookAt(new Vector3(triggerShoot.transform.position.x, transform.position.y, triggerShoot.transform.position.z));
		// Each step searches only direct children, so these names must match the exact bone path
		// below the archer.
		arrowBone = getChildNum(getChildNum(getChildNum(getChildNum(getChildNum(transform, "RigPelvis"), "RigSpine1"), "RigSpine2"), "RigRibcage"), "ArrowBone01").gameObject;
	}

	/// <summary>
	/// Returns the first direct child whose name matches nameX exactly. If none matches, it logs an
	/// error and returns null.
	/// </summary>
	Transform getChildNum(Transform root, string nameX)
	{
		for(int i = 0; i < root.childCount; i++)
		{
			if(string.Compare(root.GetChild(i).name, nameX) == 0)
			{
				return root.GetChild(i);
			}
		}
		
		Debug.LogError("GetChildNum: Child '"+nameX+"' not found.");
		return null;
	}

	public void resetObjectState()
	{
		isAttacking = false;
		arrowIsShot = false;
	}
	// Update is called once per frame
	void Update () 
	{
        if (triggerShoot.GetComponent<TriggerBoxController>().getTriggered())
		{
			animation.Play("attack01");

			// A new attack starts with the release flag cleared.
			if (!isAttacking)
                arrowIsShot = false;

			isAttacking = true;
		}
		else
		{
			// An attack ends only after its arrow has been released, so leaving the trigger
			// mid-draw still fires once.
			if (isAttacking && arrowIsShot)
			{
				isAttacking = false;
			}
		}
				
		if(!isAttacking)
		{
			if (Vector3.Distance(player.transform.position, transform.position) > distScary)
				animation.CrossFade("idle");
			else
				animation.CrossFade("defend");
		}

		//Shooting at right moment.
		if (!arrowIsShot && isAttacking && animation["attack01"].normalizedTime > 0.8f)
		{
			// The flag is set before the pool request, so only one arrow is requested per pass.
			arrowIsShot = true;
			GameObject sa = CS.queueArrowFromPool(arrowBone.transform.position);

			if(sa == null)
			{
				// If the pool has no free arrow, the flag is cleared so the release is tried again
				// on the next frame; the sound waits for the arrow.
				arrowIsShot = false;
			}
			else
			{
				audio.Play();
				sa.GetComponent<ShootingArrow>().setSpeed(speedArrow);
				if(!shootAccurate)
				{
					Vector3 triggerPos = triggerShoot.transform.position;
					// The arrow aims at the trigger's x and z, but at 0.3 above the player's
					// height.
					triggerPos.y = player.transform.position.y + 0.3f;
					sa.GetComponent<ShootingArrow>().setDirection((triggerPos - arrowBone.transform.position).normalized);
				}
				else
				{
					// The arrow aims straight at a point 0.3 above the player's position.
					sa.GetComponent<ShootingArrow>().setDirection((player.transform.position + new Vector3(0,0.3f,0) - arrowBone.transform.position).normalized);
				}

			}
		}

		// When attack01's normalized time falls below 0.8 again, as on a new pass of the clip, the
		// flag clears so that pass can release another arrow.
		if (arrowIsShot && isAttacking && animation["attack01"].normalizedTime < 0.8f)
		{
			arrowIsShot = false;
		}
	}
}
