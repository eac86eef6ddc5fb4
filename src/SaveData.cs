/*
 * Holds one slot's choices, settings, unlocked items as guid or ID arrays, spent counts,
 * highscores, levels and stats as public serializable fields.
 */
using System;

/// <summary>
/// One save slot, stored by SaveManager as JSON.
/// </summary>
[Serializable]
public class SaveData
{
    public string selectedSkin;
    public SaveSettingsData settings = new SaveSettingsData();
    public int avatarID;
    public int characterID;
    public HintData[] hints;
    public string[] skins;
    public string[] bulbs;
    public string[] bones;
    public string[] achievements;
    public int spentBulbs;
    public int spentBones;
    public SaveHighscoreData[] highscores;
    public LevelData[] unlockedLevels;
    public SaveStatsData stats;
    public bool useFacebook;

    /// <summary>
    /// The slot number is ignored; the array fields and stats start null, and only settings starts
    /// with an object.
    /// </summary>
    public SaveData(int slot)
    {
    }
}
