// Stand-in for the GoogleAnalyticsV3 plug-in (Google's analytics tracker for Unity). It sends nothing:
// each call is kept in `hits` and written with Debug.Log.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour {
	public List<string> hits = new List<string>();

	void record(string hit){
		hits.Add(hit);
		Debug.Log("Analytics: " + hit);
	}

	public void StartSession(){
		record("StartSession");
	}

	public void LogScreen(string title){
		record("LogScreen " + title);
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value){
		record("LogEvent " + eventCategory + " | " + eventAction + " | " + eventLabel + " | " + value);
	}
}
