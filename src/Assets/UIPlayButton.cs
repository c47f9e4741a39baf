/*
 * Handles the info and settings button presses by writing a debug log message for each.
 */
using UnityEngine;

public class UIPlayButton : MonoBehaviour
{
    public void InfoPressed()
    {
        Debug.Log("Credits Button Pressed: Double click to add behaviour");
    }

    public void SettingsPressed()
    {
        Debug.Log("Settings Button Pressed: Double click to add behaviour");
    }
}
