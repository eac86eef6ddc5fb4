/// <summary>
/// An achievement known by its ID, which the save stores.
/// </summary>
public class Achievement
{
    public string ID;
}
