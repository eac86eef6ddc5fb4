using System;

/// <summary>
/// The player's settings: volumes, quality, language and recording service.
/// </summary>
[Serializable]
public class SaveSettingsData
{
    public float musicVolume = 1f;
    public float soundVolume = 1f;
    public bool postprocess;
    public int antialiasing;
    public int reflections;
    public string language;
    public GraphicsSettings graphics;
    public string recordService;
}
