public class CheckpointAsset : GUIDAsset
{
}
