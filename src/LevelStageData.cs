using System;

/// <summary>
/// A stage of a level that the player reached, stored by its checkpoint's ID.
/// </summary>
[Serializable]
public class LevelStageData
{
    public string ID;

    public LevelStageData(string ID)
    {
        this.ID = ID;
    }
}
