/// <summary>
/// A skin for the character; the save keeps the guids of the unlocked ones and the selected one.
/// </summary>
public class SkinAsset : GUIDAsset
{
}
