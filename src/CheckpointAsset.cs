/// <summary>
/// A checkpoint of a level; the save records the guid of each one reached.
/// </summary>
public class CheckpointAsset : GUIDAsset
{
}
