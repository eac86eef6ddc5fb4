public enum GraphicsSettings
{
    LOW,
    MEDIUM,
    HIGH
}
