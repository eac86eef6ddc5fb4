public class Achievement
{
    public string ID;

    public Achievement(string ID)
    {
        this.ID = ID;
    }
}
