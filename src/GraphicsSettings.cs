/// <summary>
/// The graphics detail the player chose in the settings.
/// </summary>
public enum GraphicsSettings
{
    LOW,
    MEDIUM,
    HIGH
}
