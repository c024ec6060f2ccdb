using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// On MainCamera, enabled by ShopBehaviour when the shop opens. Its path starts at CamShopSphere
/// (which ShopBehaviour moves to the camera first) and runs through the sphere's siblings, in
/// their order under the common parent, to the last one at the shop. Enabling it hands that path
/// to the SplineInterpolator, which flies the camera.
/// </summary>
public class SplineController : MonoBehaviour {

	void OnEnable () {
		GameObject start = GameObject.Find("CamShopSphere");
		if(!start)
			return;
		List<Transform> path = new List<Transform>();
		path.Add(start.transform);
		Transform root = start.transform.parent;
		if(root) {
			for(int i = 0; i < root.childCount; i++) {
				if(root.GetChild(i) != start.transform)
					path.Add(root.GetChild(i));
			}
		}
		GetComponent<SplineInterpolator>().startFlight(path.ToArray());
	}
}
