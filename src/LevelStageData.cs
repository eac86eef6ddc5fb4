using System;

[Serializable]
public class LevelStageData
{
    public string ID;

    public LevelStageData(string ID)
    {
        this.ID = ID;
    }
}
