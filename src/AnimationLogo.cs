/*
 * Runs a three-state logo animation. The object plays a looping run clip and slides left until its
 * x drops below 3.5. It then crossfades to a looping idle and keeps turning to face the main
 * camera. Start also sets the body material's fader to 1 and stores gameMode 1 in PlayerPrefs.
 */
using UnityEngine;

public class AnimationLogo : MonoBehaviour 
{
    private int state = 0; // 0 runs, 1 idle, 2 rotbody
    private float speedRun = 2f;
    private float damping = 2.5f;

    // Use this for initialization
    void Start()
    {
        animation["SK_Run"].normalizedSpeed = 0.7f;
        animation["SK_Run"].wrapMode = WrapMode.Loop;
        animation.Play("SK_Run");
        GameObject.Find("SK_Body").renderer.material.SetFloat("_fader", 1);
        PlayerPrefs.SetInt("gameMode", 1);
    }

    // Update is called once per frame
    void Update()
    {
        if (state == 0)
        {
            // With speedRun 2, the object moves 2 units per second toward negative x.
            transform.position -= new Vector3(speedRun * Time.deltaTime, 0, 0);
            if (transform.position.x < 3.5f)
            {
                state = 1;

            }
        }

        // State 1 lasts a single frame. The crossfade is started once and state 2 takes over in
        // the same Update.
        if (state == 1)
        {
            animation.CrossFade("SK_Idle", 0.4f);
            animation["SK_Idle"].wrapMode = WrapMode.Loop;


            state = 2;
        }

        if (state == 2)
        {
            Quaternion targetRotation = Quaternion.LookRotation(GameObject.FindWithTag("MainCamera").transform.position - transform.position);
            // Slerp by deltaTime*2.5 each frame eases the turn toward the camera. There is no
            // fixed finish time.
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * damping);
        }
    }
}
