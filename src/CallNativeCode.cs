/*
 * Each GUI pass draws a label with the sum of 3 and 10, computed by a function in a native
 * library.
 */
using UnityEngine;

using System.Runtime.InteropServices;

public class CallNativeCode : MonoBehaviour {

 /// <summary>
 /// The entry point is looked up by name when first called, so the library must export add taking
 /// two floats and returning a float.
 /// </summary>
 [DllImport("native")]
 private static extern float add(float x, float y);

 void OnGUI() {
   float value1 = 3.0f;
   float value2 = 10.0f;
   GUI.Label(new Rect(15, 125, 450, 100), "adding " + value1 + " and " +
   value2 +
   " in native code equals " + add(value1, value2));
 }
}
