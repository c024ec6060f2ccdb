/*
 * Holds per-node route settings set in the Inspector: the linked nodes plus speed, chase, jump,
 * fall and rock options. Its Start and Update are empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class RouteNodeInfo : MonoBehaviour {
	
	public List<GameObject> attachedToNodes;

	public bool releaseHeight=false;

	public bool stopChasing=false;

	public bool jumpToNextNode=false;

	public float speedIncrease=0;

	public GameObject fallingRock=null;
	public bool doKnockBack=false;

	public bool freeFalling=false;

	public bool enableCollider=true;

	private void Start() {
	}

	private void Update() {
	}
}
