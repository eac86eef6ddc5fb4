using System;

/// <summary>
/// The player's running counts for the stats screen and the achievements.
/// </summary>
[Serializable]
public class SaveStatsData
{
    public int deaths;
    public float cloudDistance;
    public float riderDistance;
    public int vinylSwitchs;
    public int feededCoconuts;
}
