using UnityEngine;

/// <summary>
/// Rotates this object about its vertical axis to face the main camera.
/// </summary>
public class LevelTextBehaviour : MonoBehaviour
{
	private Transform playerTrans;
	private void Start()
	{
		this.playerTrans = GameObject.FindWithTag("MainCamera").transform;
	}
	private void Update()
	{
		// Uses this object's own height so the text turns only around Y and never tilts.
		Vector3 worldPosition = new Vector3(this.playerTrans.position.x, base.transform.position.y, this.playerTrans.position.z);
		base.transform.LookAt(worldPosition);
	}
}
