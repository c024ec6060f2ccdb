// Stand-in for the OceanMobile plug-in script (the mobile ocean shader's driver): a component that
// callers switch on and off; it draws nothing.
using UnityEngine;

public class OceanMobile : MonoBehaviour {
}
