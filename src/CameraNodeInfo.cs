using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Data only: linked nodes and flags read by other scripts; Start and Update do nothing.
/// </summary>
public class CameraNodeInfo : MonoBehaviour {
	public List <GameObject> attachedToNodes; // nodi collegati
	public bool releaseHeight; // rilascia l'altezza
	public bool isFree; // nodo libero
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
