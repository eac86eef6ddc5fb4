public class BulbAsset : GUIDAsset
{
}
