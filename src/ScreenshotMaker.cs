/*
 * Holds screenshot size and antialiasing defaults; the component declared here is empty.
 */
using UnityEngine;

public class ScreenshotSetting{
    public string name;
    public int width = 1920;
    public int height = 1024;
    public int antialiasing = 8;
}

public class CreateScreenshot : MonoBehaviour {
}// class
