/// <summary>
/// A bulb to collect in a level; the save keeps its guid once found.
/// </summary>
public class BulbAsset : GUIDAsset
{
}
