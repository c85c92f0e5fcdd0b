/*
 * Shows frame time and frame rate at the screen's top-left, smoothed by an exponential average.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSDisplay : MonoBehaviour
{
    float deltaTime = 0.0f;
    GUIStyle style;

    void Start()
    {
        style = new GUIStyle();
    }
    void Update()
    {
        // Moves a tenth of the way toward the newest frame time each frame.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }
    void OnGUI()
    {
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        GUI.Label(new Rect(0, 0, Screen.width, Screen.height / 50), string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps), style);
    }
}
