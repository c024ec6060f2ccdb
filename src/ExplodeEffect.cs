/*
 * Breaks any "DeadCrate"-tagged object this body touches, both on first contact and on each
 * physics step the contact lasts. It does this by handing the collider to the PunchingHit on
 * "PunchingBounds" with force 2500.
 */
using UnityEngine;

public class ExplodeEffect : MonoBehaviour
{
    PunchingHit PH;

    void Start()
    {
        PH = GameObject.Find("PunchingBounds").GetComponent<PunchingHit>();
    }
	void OnCollisionStay (Collision coll)
    {
        if (coll.gameObject.CompareTag("DeadCrate"))
        {
            PH.hitDeadCrate(coll.collider);
            PH.doBreakDeadCrate(2500f, coll.collider, false);
        }
	}

    void OnCollisionEnter(Collision coll)
    {

        if (coll.gameObject.CompareTag("DeadCrate"))
        {
            PH.hitDeadCrate(coll.collider);
            PH.doBreakDeadCrate(2500f, coll.collider, false);
        }

    }


}
