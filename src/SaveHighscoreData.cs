using System;

/// <summary>
/// A stored highscore: the highscore's ID and its best value.
/// </summary>
[Serializable]
public class SaveHighscoreData
{
    public string ID;
    public int value;

    public SaveHighscoreData(string ID, int value)
    {
        this.ID = ID;
        this.value = value;
    }
}
