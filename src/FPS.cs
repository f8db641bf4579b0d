/*
 * Draws a smoothed frame time and frame rate in the top-left corner.
 */
using UnityEngine;
public class FPS : MonoBehaviour
{
    private float deltaTime = 0.0f;
    private void Update()
    {
        // Each frame moves the average a tenth of the way toward the new unscaled frame time.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
    }
    private void OnGUI()
    {
        int w = Screen.width, h = Screen.height;
        GUIStyle style = new GUIStyle();
        // The label height is 2% of screen height: a height of 1080 gives 21 after integer
        // division.
        Rect rect = new Rect(0, 0, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperLeft;
        style.fontSize = h * 2 / 100;
        style.normal.textColor = new Color(0.0f, 0.0f, 0.5f, 1.0f);
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);
    }
}
