using System;

/// <summary>
/// The number of hints unlocked for one hint, stored in a save slot.
/// </summary>
[Serializable]
public class HintData
{
    public string ID;
    public int unlockedHints;

    public HintData(string ID, int unlockedHints)
    {
        this.ID = ID;
        this.unlockedHints = unlockedHints;
    }
}
