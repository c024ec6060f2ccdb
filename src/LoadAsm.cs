using UnityEngine;
using System.Reflection;
using System;

public class LoadAsm : MonoBehaviour {
	public TextAsset textAsm; // put your assembly here

	bool firstTime = true;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (firstTime) {
			Assembly asm = Assembly.Load (textAsm.bytes);
			
			// The name must include any namespace.
			Type type = asm.GetType("TestScript");
			gameObject.AddComponent(type);
			// Cleared only after the component is added, so a throwing load retries every frame.
			firstTime = false;
		}
	}
}
