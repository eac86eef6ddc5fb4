/*
 * A recipe asset naming two input CraftingAssets and the product they make, all read-only.
 * Crafting matches the inputs in either order when merging, and looks recipes up by product when
 * splitting.
 */
using UnityEngine;
using UnityEngine.Serialization;


public class CraftingPairAsset : GUIDAsset {
    [SerializeField]
    [FormerlySerializedAs("firstElement")]
    protected CraftingAsset _firstElement;
    public CraftingAsset firstElement { get { return _firstElement; } }

    [FormerlySerializedAs("secondElement")]
    [SerializeField]
    protected CraftingAsset _secondElement;
    public CraftingAsset secondElement { get { return _secondElement; } }

    [FormerlySerializedAs("product")]
    [SerializeField]
    protected CraftingAsset _product;
    public CraftingAsset product { get { return _product; } }
}
