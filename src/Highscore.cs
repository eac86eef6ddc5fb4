public class Highscore
{
    public string ID;

    public Highscore(string ID)
    {
        this.ID = ID;
    }

    /// <summary>
    /// The value to keep of the stored one and the new one: the higher.
    /// </summary>
    public int Get(int stored, int value)
    {
        return value > stored ? value : stored;
    }
}
