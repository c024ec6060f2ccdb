using UnityEngine;

/// <summary>
/// Empty component; attaching it changes nothing.
/// </summary>
public class CutsceneGorouch : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
