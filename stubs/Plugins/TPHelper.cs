// Stand-in for the TexturePacker helper component (TPHelper), which re-applies atlas UVs when the
// texture changes. Callers only find it and send it "OnTextureChange"; there is no atlas here.
using UnityEngine;

public class TPHelper : MonoBehaviour {
}
