/// <summary>
/// A bone to collect in a level; the save keeps its guid once found.
/// </summary>
public class BoneAsset : GUIDAsset
{
}
