using System;
using System.Collections.Generic;

/// <summary>
/// An unlocked level in a save slot, with the checkpoints (stages) reached in it.
/// </summary>
[Serializable]
public class LevelData
{
    public string ID;
    public bool completed;
    public List<LevelStageData> stages = new List<LevelStageData>();

    public LevelData(string ID)
    {
        this.ID = ID;
    }

    /// <summary>
    /// Adds the stage once; a stage already there is returned as it is.
    /// </summary>
    public LevelStageData AddLevelStageData(string ID)
    {
        LevelStageData stage = GetLevelStageData(ID);
        if (stage == null)
        {
            stage = new LevelStageData(ID);
            stages.Add(stage);
        }
        return stage;
    }

    public LevelStageData GetLevelStageData(string ID)
    {
        return stages.Find(stage => stage.ID == ID);
    }
}
