/*
 * Draws the fps value from the Reporter on the same GameObject as a label with one decimal place.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Test : MonoBehaviour
{
    Reporter reporter;

    void Awake()
    {
        reporter = GetComponent<Reporter>();
    }

    void OnGUI()
    {
        GUI.Label(new Rect(100.0f, 20.0f, 200.0f, 60.0f),"fps : " + reporter.fps.ToString("0.0"));
    }
}
