public class BoneAsset : GUIDAsset
{
}
