using UnityEngine;
using System;

public class ControllingStuffOLD : MonoBehaviour {
	public GameObject brokenCrateObj;
	private const int poolNCCount = 200;
	private const int waitPoolNCCount = 200;
	private int currWaitForPoolNCCount;
	private NoteCrateData[] waitForPoolNC;
	private GameObject[] poolNC;
	
	/// <summary>
	/// All pool objects are created up front and left inactive, since an inactive object is what
	/// marks a free slot when requests are handed out.
	/// </summary>
	void Start () {
		//initialize Pools:
		poolNC = new GameObject[poolNCCount];
		waitForPoolNC = new NoteCrateData[waitPoolNCCount];
		
		for(int i=0; i<poolNCCount; i++){
			poolNC[i] = (GameObject)Instantiate(brokenCrateObj);
			poolNC[i].GetComponent<BrokenCrateController>().setCratePool(true, 2);
			poolNC[i].SetActive(false);
		}
	}
	
	/// <summary>
	/// Searches direct children only and returns the first exact, case-sensitive name match; logs
	/// an error and returns null when none matches.
	/// </summary>
	public Transform getChildNum(Transform root, string nameX){
		for(int i=0; i<root.childCount; i++){
			if(String.Compare(root.GetChild(i).name, nameX)==0){
				return root.GetChild(i);
			}
		}
		Debug.LogError("GetChildNum: Child '"+nameX+"' not found.");
		return null;
	}
	
	void Update () {
		processNoteCratePool();
	}
	
	public void queueNoteCrateFromPool(Vector3 pos, Quaternion rot,  bool addStuff, Vector3 expPos, float radius, float power){
		NoteCrateData tmpData = new NoteCrateData();
		tmpData.position = pos;
		tmpData.rotation = rot;
		tmpData.addStuff = addStuff;
		tmpData.explosionPosition = expPos;
		tmpData.radius = radius;
		tmpData.power = power;
		
		// Requests pile up at currWaitForPoolNCCount and are taken back from the end, so the
		// newest request is served first. Requests beyond the queue's size are dropped.
		if(currWaitForPoolNCCount == waitPoolNCCount)
			return;
		waitForPoolNC[currWaitForPoolNCCount] = tmpData;
		currWaitForPoolNCCount++;
	}
	
	//destroys note crate object or returns it back to pool
	public void addNCBackToPool(GameObject NCToPool){
		// Membership is decided by instance ID, so only objects created in Start are reused;
		// anything else is destroyed.
		int id = NCToPool.GetInstanceID();
		for(int i=0; i<poolNCCount; i++){
			if(id == poolNC[i].GetInstanceID()){
				poolNC[i].GetComponent<BrokenCrateController>().resetObject();
				poolNC[i].SetActive(false);
				return;
			}
		}
		Destroy(NCToPool);
		Debug.Log("Error: Note crate is not from pool! Destroying object.");
	}
	
	private void processNoteCratePool(){
		if(currWaitForPoolNCCount==0)
			return;
		
		for(int i=0; i<poolNCCount; i++){
			// Each inactive pool object takes one queued request until the queue is empty.
			if(poolNC[i].activeInHierarchy==false){
				if(currWaitForPoolNCCount==0)
					break;
				currWaitForPoolNCCount--;
				
				GameObject tmp = poolNC[i];
				tmp.SetActive(true);
				NoteCrateData tmpData = waitForPoolNC[currWaitForPoolNCCount];
				tmp.transform.position = tmpData.position;
				tmp.transform.rotation = tmpData.rotation;
				BrokenCrateController tmpBCC = tmp.GetComponent<BrokenCrateController>();
				if(tmpData.addStuff == true){
					tmpBCC.addNotes();
				}
				tmpBCC.addBreakForce(tmpData.explosionPosition, tmpData.radius, tmpData.power);
			}
		}
		//if there is no room for all elements in the queue, then just continue. A note crate will not be spawned, but who cares?
		if(currWaitForPoolNCCount!=0){
			Debug.Log("Note Crates (broken) pool is full!");
			// Requests that found no free object are dropped, not kept for later.
			currWaitForPoolNCCount = 0;
		}
	}
	
	/// <summary>
	/// Only children and grandchildren are switched; deeper descendants keep their current state.
	/// </summary>
	private void setActiveAll(GameObject obj, bool isActive){
		//configure note crate layers to be active or inactive
		foreach (Transform child in obj.transform) {
			foreach (Transform child2 in child){
				child2.gameObject.SetActive(isActive);
			}
			child.gameObject.SetActive(isActive);
		}
		obj.SetActive(isActive);
	}
}
