/*
 * Remembers where the object starts; resetObjectState moves it back there and resets each direct
 * child carrying a DeadCrateController or, failing that, a CrateDataHolder.
 */
using UnityEngine;

public class ShamanBrick : MonoBehaviour {

	Vector3 holdPos;
	// Use this for initialization
	void Start () {
		holdPos = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void resetObjectState()
	{
		transform.position = holdPos;
		for(int ii=0;ii<transform.childCount;ii++)
		{
			if(transform.GetChild(ii).GetComponent<DeadCrateController>())
			{
				transform.GetChild(ii).GetComponent<DeadCrateController>().resetObjectStateX();
			}
			else if(transform.GetChild(ii).GetComponent<CrateDataHolder>())
			{
				transform.GetChild(ii).GetComponent<CrateDataHolder>().resetObjectStateX();
			}
		}
	}
}
