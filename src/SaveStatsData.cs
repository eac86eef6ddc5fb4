using System;

[Serializable]
public class SaveStatsData
{
    public int deaths;
    public float cloudDistance;
    public float riderDistance;
    public int vinylSwitchs;
    public int feededCoconuts;
}
