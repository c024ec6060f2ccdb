/*
 * Runs a stationary enemy that waits, plays a one-shot throw animation, launches a pooled sword
 * partway through it along a fixed horizontal direction, and repeats. kill turns the body over to
 * physics, and the death timer in Update releases smoke and calls cleanUpObject, which passes the
 * object to the CheckpointController. While dead, deadly particles push the body upward. The reset
 * methods put the throw cycle back to idle with a two-second wait.
 */
using System;
using UnityEngine;

public class PirateBehaviour : MonoBehaviour
{
    bool isAttacking = false;
    public GameObject pirateSword;
    Vector3 directionThrow;
    private GameObject captain_mesh;
    private GameObject hips;
    private bool hasThrown = false;
    float timeIdle = 2f;
    bool isDead;
    float timeDead;
    public float speedDead = 0.2f;
    private GameObject forceObject;
    public float speedThrow = 3;
    private GameObject ParticleSmoke;
    public float swordWait = 5f;
    private CheckpointController CPC;
    private ControllingStuff CS;
    public float timeWaiting = 1.5f;
    /// <summary>
    /// When true, the pirate keeps animating and skinning while offscreen.
    /// </summary>
    public bool alwaysThrow = false;

    void Start()
    {
        animation["Pirate_Attack2"].wrapMode = WrapMode.Once;
        animation["Pirate_Idle"].wrapMode = WrapMode.Loop;
        animation.Play("Pirate_Idle");
        // y is cleared and the rest normalized again, so a Direction child above or below keeps the
        // throw's speed. For example (0.6, 0.8, 0) becomes (1, 0, 0).
        directionThrow = (getChildNum(transform, "Direction").position - transform.position).normalized;
        directionThrow.y = 0;
        directionThrow.Normalize();

        CPC = GameObject.Find("CheckpointManager").GetComponent<CheckpointController>();

        
        CS = GameObject.Find("Controller").GetComponent<ControllingStuff>();

        captain_mesh = getChildNum(transform, "captain_mesh").gameObject;
        hips = getChildNum(transform, "Hips").gameObject;
        forceObject = getChildNum(getChildNum(transform, "Hips"), "Spine").gameObject;
        ParticleSmoke = getChildNum(getChildNum(transform, "Hips"), "ParticleSmoke").gameObject;
        ParticleSmoke.SetActive(false);

        // Lowers the spawn position by half a unit, once, at start.
        transform.position -= new Vector3(0, 0.5f, 0);

        SkinnedMeshRenderer ren = captain_mesh.renderer as SkinnedMeshRenderer;
        ren.updateWhenOffscreen = alwaysThrow;

        if (alwaysThrow)
        {
            animation.cullingType = AnimationCullingType.AlwaysAnimate;
        }

    }

    /// <summary>
    /// Searches only direct children for a case-sensitive name match and returns the first one. If
    /// none matches it logs an error and returns null, so a nested call then throws on the null
    /// root.
    /// </summary>
    public Transform getChildNum(Transform root, string nameX)
    {
        for (int i = 0; i < root.childCount; i++)
        {
            if (String.Compare(root.GetChild(i).name, nameX) == 0)
            {
                return root.GetChild(i);
            }
        }

        Debug.LogError("GetChildNum: Child '" + nameX + "' not found.");
        return null;
    }


    public void reInitObject()
    {
        
        timeIdle = timeWaiting;
        hasThrown = false;
        timeIdle = 2f;
        isAttacking = false;
        animation.Play("Pirate_Idle");
    }
    public void resetObjectState()
    {
        timeIdle = timeWaiting;
        hasThrown = false;
        timeIdle = 2f;
        isAttacking = false;
        animation.Play("Pirate_Idle");
    }
    void Update()
    {
        if (isDead)
        {
            // With timeDead 2 from kill and speedDead 0.2, the smoke appears after 8.25 s and
            // cleanup runs at 10 s.
            timeDead -= speedDead * Time.deltaTime;
            if (timeDead < 0f)
            {
                cleanUpObject();
                // Returning here skips the smoke block on the frame the object is cleaned up.
                return;

            }

            if (timeDead < 0.35f)
            {
                // Places the smoke at the hips, then detaches it so it stays in world space.
                ParticleSmoke.transform.position = hips.transform.position;
                ParticleSmoke.SetActive(true);
                ParticleSmoke.transform.parent = null;
            }
        
            return;
        }

        // Once the one-shot attack has finished, the pirate goes back to idle and restarts its
        // wait from timeWaiting.
        if (!animation.IsPlaying("Pirate_Attack2") && isAttacking)
        {
            isAttacking = false;
            animation.CrossFade("Pirate_Idle");
            timeIdle = timeWaiting;
        }

        // The sword leaves 30% of the way into the attack clip, and hasThrown limits it to one
        // sword per attack.
        if (animation["Pirate_Attack2"].normalizedTime > 0.30f && !hasThrown && isAttacking)
        {
            
            if (audio)
            {
                audio.Play();

            }
            // The sword is taken from ControllingStuff's pool 0.45 above the pirate's origin, then
            // given its direction, speed and swordWait.
            GameObject tmpSword = CS.queueSwordFromPool(transform.position + new Vector3(0, 0.45f, 0));
            tmpSword.GetComponent<PirateSwordBehaviour>().setDirection(directionThrow, speedThrow);
            tmpSword.GetComponent<PirateSwordBehaviour>().setThrowSwordWait(swordWait);
            hasThrown = true;
        }

        if (!isAttacking)
        {
            // When the wait reaches zero, the attack is crossfaded in with idle queued behind it
            // using a 6 s fade, and the flags reset for a new throw.
            timeIdle -= Time.deltaTime;

            if (timeIdle <= 0)
            {
                timeIdle = 0;
                animation.CrossFade("Pirate_Attack2");
                animation.CrossFadeQueued("Pirate_Idle", 6f);
                hasThrown = false;
                isAttacking = true;
                
                
            }
        }
        
    }

    public void cleanUpObject()
    { 
        if (isDead)
        {
            animation.enabled = true;
            collider.enabled = true;
            isDead = false;
            SkinnedMeshRenderer ren = captain_mesh.renderer as SkinnedMeshRenderer;
            ren.updateWhenOffscreen = alwaysThrow;
            CPC.DestroyObject(gameObject, 7);
        }
    }
  
    /// <summary>
    /// A weaker launch than the mage's: 40 upward and 250 outward within radius 4, with a 2 death
    /// timer.
    /// </summary>
    public void kill(Vector3 impactPos)
    {
        collider.enabled = false;
        isDead = true;
        animation.enabled = false;
        SkinnedMeshRenderer ren = captain_mesh.renderer as SkinnedMeshRenderer;
        ren.updateWhenOffscreen = true;
        forceObject.rigidbody.AddForce(0, 40, 0, ForceMode.Impulse);
        forceObject.rigidbody.AddExplosionForce(250, impactPos, 4, 0, ForceMode.Impulse);
        timeDead = 2f;
    }

    public bool getDead()
    {
        return isDead;
    }

    /// <summary>
    /// While the pirate is dead, each physics step inside a "DeadlyParticle" trigger adds an upward
    /// force of 50 to the spine rigidbody.
    /// </summary>
    void OnTriggerStay(Collider coll)
    {
        if (isDead)
        {
            if (coll.CompareTag("DeadlyParticle"))
            {
                forceObject.rigidbody.AddForce(0, 50, 0);
            }
        }
    }
}
