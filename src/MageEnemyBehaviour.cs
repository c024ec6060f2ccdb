/*
 * Drives an enemy that snaps to the ground each frame and chases and attacks whatever is in its
 * trigger box. It also runs at the player when the player's CharacterMotor is alerted and close,
 * and otherwise walks back to its spawn pose and idles with an occasional cast. kill hands the
 * body to physics and flings it from the impact point, then Update counts timeDead down, releases
 * smoke and calls cleanUpObject, which restores components and passes the object to the
 * CheckpointController. The reset methods return it to its spawn pose, and stopAttackingPlayer
 * blocks the trigger-box chase until one of them runs.
 */
using System;
using UnityEngine;

public class MageEnemyBehaviour : MonoBehaviour
{
    public GameObject TriggerBox;
    TriggerBoxController TBC;
    Vector3 origPos;
    Quaternion origRot;
    bool isDead;
    public float timeDead;
    public float speed = 2f;
    public float speedRot = 3f;
    public float speedDead = 0.6f;
    private GameObject forceObject;
    private GameObject renderObject;
    public float alertDistance = 6.5f;
    private GameObject Player;
    private GameObject FlashHitLight;
    private GameObject ParticleSmoke;
    /// <summary>
    /// Layer mask for the downward ground raycast in Update.
    /// </summary>
    private int LM = -1327109;
    private CheckpointController CPC;
    CharacterMotor CM;
    private bool isRandomAni = false;
    private ControllingStuff CS;
    PunchingHit PH;
    /// <summary>
    /// Only the trigger-box branch of Update checks this, so the alert branch can still chase while
    /// it is set.
    /// </summary>
    bool stopAttacking;

    void Start()
    {
        // Spawn pose is captured once here, and both reset methods and the return-home branch
        // steer back to it.
        origPos = transform.position;
        origRot = transform.rotation;
        TBC = TriggerBox.GetComponent<TriggerBoxController>();
        CPC = GameObject.Find("CheckpointManager").GetComponent<CheckpointController>();
        CM = GameObject.FindWithTag("Player").GetComponent<CharacterMotor>();
        CS = GameObject.Find("Controller").GetComponent<ControllingStuff>();
        forceObject = CS.getChildNum(CS.getChildNum(transform, "Bip001"), "Bip001 Pelvis").gameObject;
        renderObject = CS.getChildNum(transform, "Magician_Body").gameObject;
        Player = GameObject.FindWithTag("Player");
        ParticleSmoke = CS.getChildNum(CS.getChildNum(CS.getChildNum(transform, "Bip001"), "Bip001 Pelvis"), "ParticleSmoke").gameObject;
        ParticleSmoke.SetActive(false);
        animation["Mage_Attack1"].wrapMode = WrapMode.Loop;
        animation["Mage_Attack1"].speed = 1.35f;
        PH = GameObject.Find("PunchingBounds").GetComponent<PunchingHit>();
    }

    public void reInitObject()
    {
        // Unlike resetObjectState, this also zeroes the pelvis rigidbody's motion so momentum from
        // a death does not carry over.
        forceObject.rigidbody.velocity = Vector3.zero;
        forceObject.rigidbody.angularVelocity = Vector3.zero;
        animation.Play("Mage_Idle");
        transform.position = origPos;
        transform.rotation = origRot;
        stopAttacking = false;
    }
    public void resetObjectState()
    {
        animation.Play("Mage_Idle");
        transform.position = origPos;
        transform.rotation = origRot;
        stopAttacking = false;
    }
    public void stopAttackingPlayer()
    {
        stopAttacking = true;
    }

    public void cleanUpObject()
    {
        if (isDead)
        {
            // Undoes what kill disabled and stops offscreen skinning before the object is passed
            // to the CheckpointController.
            animation.enabled = true;
            collider.enabled = true;
            isDead = false;
            SkinnedMeshRenderer ren = renderObject.renderer as SkinnedMeshRenderer;
            ren.updateWhenOffscreen = false;
            CPC.DestroyObject(gameObject, 13);
            stopAttacking = false;
        }
    }

    void Update()
    {
        if (isDead)
        {
            // With timeDead 0.75 from kill and speedDead 0.6, the smoke appears after (0.75 −
            // 0.35) / 0.6 ≈ 0.67 s and cleanup runs after 1.25 s.
            timeDead -= speedDead * Time.deltaTime;
            if (timeDead < 0f)
            {
                cleanUpObject();
            }
            if (timeDead < 0.35f)
            {
                ParticleSmoke.SetActive(true);
                // Detaching the smoke from the skeleton puts it in world space, independent of the
                // body.
                ParticleSmoke.transform.parent = null;
            }
            return;
        }

        RaycastHit hit;
        // The ray starts 2 units above the feet and reaches 5 units down, so floor from 2 above to
        // 3 below is found and snapped to.
        if (Physics.Raycast(transform.position + new Vector3(0, 2, 0), -Vector3.up, out hit, 5, LM))
        {
            transform.position = hit.point;
        }

        Transform thisTransform = transform;
        Vector3 pPos = Player.transform.position;
        Vector3 myPos = thisTransform.position;
        if (TBC.getTriggered() && !stopAttacking)
        {
            GameObject obj = TBC.getTriggeredObject();
            // The distance to the player is measured on the XZ plane. Beyond 0.8 the mage runs at
            // full speed toward the triggered object; within 0.8 it attacks while creeping at half
            // speed.
            if (Vector2.Distance(new Vector2(pPos.x, pPos.z), new Vector2(myPos.x, myPos.z)) > 0.8f)
            {
                animation.CrossFade("Mage_Run");
                Vector3 pos = obj.transform.position - myPos;
                pos.y = 0;
                pos.Normalize();

                thisTransform.position += pos * Time.deltaTime * speed;
            }
            else
            {
                Vector3 pos = obj.transform.position - myPos;
                pos.y = 0;
                pos.Normalize();

                thisTransform.position += pos * Time.deltaTime * (speed / 2);
                animation.CrossFade("Mage_Attack1");

            }
            // The look target is kept at the mage's own height so LookAt only turns it around the
            // vertical axis.
            Vector3 pos2 = obj.transform.position;
            pos2.y = thisTransform.position.y;
            thisTransform.LookAt(pos2);

        }
        else if ((alertDistance != -1) && (CM.getAlerted() && Vector3.Distance(pPos, myPos) < alertDistance))
        {
            // This branch runs only when alertDistance is not -1, the motor reports alerted and
            // the player is within alertDistance in 3D, so -1 turns this chase off. The motor is
            // told every frame that the player was noticed.
            CM.enemyNoticedPlayer();
            animation.CrossFade("Mage_Run");
            Vector3 pos = pPos - myPos;
            pos.y = 0;
            pos.Normalize();
            // When animation drives physics, the step is halved.
            if (animation.animatePhysics)
            {
                transform.position += pos * Time.deltaTime * (speed / 2);
            }
            else
            {
                transform.position += pos * Time.deltaTime * speed;
            }
            Vector3 pos2 = pPos;
            pos2.y = thisTransform.position.y;
            thisTransform.LookAt(pos2);

        }
        else
        {
            // Height is ignored here. Within 0.3 units the mage counts as home; otherwise it walks
            // back at a third of speed while turning toward origRot at speedRot degrees per
            // second.
            Vector3 pos = origPos - myPos;
            pos.y = 0;
            if (pos.magnitude > 0.3)
            {
                animation.CrossFade("Mage_Walk");
                pos.Normalize();
                thisTransform.position += pos * Time.deltaTime * (speed / 3);
                transform.rotation = Quaternion.RotateTowards(transform.rotation, origRot, speedRot * Time.deltaTime);
            }
            else
            {

                if (!isRandomAni)
                {
                   animation.CrossFade("Mage_Idle");
                }
                else
                {
                    animation.CrossFade("Mage_Cast");
                }

                // The cast ends once the cast clip's time passes 0.9 s.
                if (animation["Mage_Cast"].time > 0.9f)
                {
                    isRandomAni = false;
                }

                thisTransform.rotation = Quaternion.RotateTowards(thisTransform.rotation, origRot, speedRot * Time.deltaTime);

                if (!isRandomAni)
                {
                    // A 0.4% chance per idle frame, so about once every 250 frames on average,
                    // starts the cast.
                    if (UnityEngine.Random.value < 0.004)
                    {
                        isRandomAni = true;
                    }
                }
                
            }
        }
        
    }

    void OnTriggerEnter(Collider coll)
    {
        // A crate entering the trigger is broken through PunchingHit; a DeadCrate is broken and
        // also kills the mage from the crate's position.
        if (coll.gameObject.CompareTag("Crates"))
        {
            PH.setBreakColl(coll);
            PH.doBreakCrate(1500, false);
        }

        if (coll.gameObject.CompareTag("DeadCrate"))
        {
            PH.doBreakDeadCrate(1000, coll, false);
            kill(coll.gameObject.transform.position);
        }
    }
  
    /// <summary>
    /// Disables the collider and animation so the bone rigidbodies take over, and keeps skinning
    /// offscreen so the flung body still renders. It then launches the pelvis up and away from
    /// impactPos within radius 4 and starts the 0.75 death timer.
    /// </summary>
    public void kill(Vector3 impactPos)
    {
        collider.enabled = false;
        isDead = true;
        animation.enabled = false;
        SkinnedMeshRenderer ren = renderObject.renderer as SkinnedMeshRenderer;
        ren.updateWhenOffscreen = true;

        forceObject.rigidbody.AddForce(0, 250, 0, ForceMode.Impulse);
        forceObject.rigidbody.AddExplosionForce(600, impactPos, 4, 0, ForceMode.Impulse);
        timeDead = 0.75f;
    }
    public bool getDead()
    {
        return isDead;
    }
}
