using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;



public class TestCode2 : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Runs every frame: times two empty ten-million-step loops and logs both elapsed times.
		Stopwatch Stopwatch0 = new Stopwatch();
		Stopwatch Stopwatch1 = new Stopwatch();
		Stopwatch0.Start();
		for (int i=0;i<10000000;i++) {
		}
		Stopwatch0.Stop();
		Debug.Log("Non-static -> Time elapsed: " + Stopwatch0.Elapsed);
		
		Stopwatch1.Start();
		for (int i=0;i<10000000;i++) {
		}
		Stopwatch1.Stop();
		Debug.Log("Static -> Time elapsed: " + Stopwatch1.Elapsed);
		
		Debug.Log("---");
	}
}
