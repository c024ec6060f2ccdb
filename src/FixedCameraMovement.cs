using UnityEngine;

/// <summary>
/// Camera script that GUICamera and ShowDebugMenu only declare fields of; nothing reads or calls
/// it.
/// </summary>
public class FixedCameraMovement : MonoBehaviour {
}
