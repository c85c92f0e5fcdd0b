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
        // Moving average: each frame moves 10% of the way toward the latest frame time.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }
}
