using UnityEngine;

public static class QualitySettingsManager
{
    public static bool postprocess { get { return SaveManager.postprocess; } }
    public static int antialiasing { get { return SaveManager.antialiasing; } }

    /// <summary>
    /// Levels 0 to 3 give no antialiasing, 2, 4 or 8 samples.
    /// </summary>
    public static void UpdateAntialiasing(int level)
    {
        QualitySettings.antiAliasing = level <= 0 ? 0 : 1 << Mathf.Clamp(level, 1, 3);
    }
}
