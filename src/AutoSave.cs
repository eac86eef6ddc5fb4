using UnityEngine;

/// <summary>
/// Made by SaveManager; saves when the application pauses or quits.
/// </summary>
public class AutoSave : MonoBehaviour
{
    void OnApplicationPause(bool paused)
    {
        if (paused)
            SaveManager.Save();
    }

    void OnApplicationQuit()
    {
        SaveManager.Save();
    }
}
