using System;

/// <summary>
/// Settings shared by every slot.
/// </summary>
[Serializable]
public class GlobalSettingsData
{
    public int currentSlot;
    public bool premium;
}
