using UnityEngine;

public class EasyActivate : MonoBehaviour 
{
		
	public GameObject[] checkpoints;
	
	void Awake()
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
}
