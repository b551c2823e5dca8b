/*
 * Shows Text in a fixed IMGUI window at (50, 50), only in development builds and only while Text
 * is non-empty.
 */
using UnityEngine;


public class DebugGUI : MonoBehaviour
{
    public string Text;

    public void OnGUI()
    {
        if (Debug.isDebugBuild && !string.IsNullOrEmpty(Text))
        {
            GUILayout.Window(500, new Rect(50f, 50f, 200f, 50f), Display, "Debug Info");
        }
    }

    private void Display(int windowID)
    {
        GUILayout.Label(Text);
    }
}
