using UnityEngine;

public class MaterialChange : MonoBehaviour
{
    // array holding materials
    public Material[] mats;

    // frog we want to texture, drag it in
    public GameObject frog;

    // index of material which is swapped at run-time
    private int index;
    /// <summary>
    /// index starts at 0, so mats must hold at least one material.
    /// </summary>
    void Start()
    {
        // set the default material
        frog.renderer.material = mats[index];
    }

    // user interface
    public void OnGUI()
    {
        GUILayout.BeginArea(new Rect(Screen.width / 2 - 100, Screen.height - 70, 200, 50));

        GUI.Box(new Rect(10, 10, 190, 40), string.Empty);
        // Shows the index counted from 1.
        GUI.Label(new Rect(62, 20, 100, 20), "Expression" + (index + 1));
        if (GUI.Button(new Rect(15, 15, 30, 30), "<<"))
        {
            // Cycles backwards, wrapping from the first material to the last.
            index--;
            if (index < 0)
                index = mats.Length - 1;
            frog.renderer.material = mats[index];
        }
        if (GUI.Button(new Rect(165, 15, 30, 30), ">>"))
        {
            // Wraps from the last material back to the first.
            index++;
            if (index > mats.Length - 1)
                index = 0;
            frog.renderer.material = mats[index];
        }
        GUILayout.EndArea();
    }
}
