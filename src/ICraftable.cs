using UnityEngine;

/// <summary>
/// Something that Crafting can merge with another or split into its parts.
/// </summary>
public interface ICraftable
{
    Crafting crafting { get; set; }
    CraftingAsset craftingAsset { get; }
    GameObject gameObject { get; }
    Transform transform { get; }
}
