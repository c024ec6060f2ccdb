/*
 * On every frame, times two empty ten-million-iteration loops with separate stopwatches and logs
 * both elapsed times and a separator.
 */
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;



public class TestCode2 : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		Stopwatch nonStaticWatch = new Stopwatch();
		Stopwatch staticWatch = new Stopwatch();
		nonStaticWatch.Start();
		// The loop bodies are empty, so only the loop overhead itself is timed.
		for (int i=0;i<10000000;i++) {
		}
		nonStaticWatch.Stop();
		Debug.Log("Non-static -> Time elapsed: " + nonStaticWatch.Elapsed);
		
		staticWatch.Start();
		for (int i=0;i<10000000;i++) {
		}
		staticWatch.Stop();
		Debug.Log("Static -> Time elapsed: " + staticWatch.Elapsed);
		
		Debug.Log("---");
	}
}
