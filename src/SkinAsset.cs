public class SkinAsset : GUIDAsset
{
}
