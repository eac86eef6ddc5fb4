using System;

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
