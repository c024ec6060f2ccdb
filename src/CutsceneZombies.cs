/*
 * Makes a group of zombies sink away on command. Start caches every child. killTheZombies
 * crossfades each child to "death03" and starts the whole group sinking at 0.3 units per second.
 * About one second later, Update destroys the group object.
 */
using UnityEngine;

public class CutsceneZombies : MonoBehaviour 
{
	private GameObject[] allZombies;
	private bool killingZombies = false;
	private float timeDown = 0.0f;
	// Use this for initialization
	void Start () 
	{
		allZombies = new GameObject[this.transform.childCount];
		for(int i = 0; i < this.transform.childCount; i++)
		{
			allZombies[i] = this.transform.GetChild(i).gameObject;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(killingZombies)
		{
			this.transform.position -= new Vector3(0.0f, 0.3f, 0.0f) * Time.deltaTime;
			timeDown += Time.deltaTime;
			if(timeDown > 1.0f)
			{
				Destroy(this.gameObject);
			}
		}
	}
	
	public void killTheZombies()
	{
		// The loop runs over childCount against the array filled in Start, so it assumes the
		// children have not changed since then.
		for(int i = 0; i < this.transform.childCount; i++)
		{
			allZombies[i].animation.CrossFade("death03");
		}
		killingZombies = true;
	}
}
