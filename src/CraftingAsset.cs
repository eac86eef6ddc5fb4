/*
 * An asset holding a read-only prefab reference. Crafting instantiates this prefab to create the
 * item the asset describes.
 */
using UnityEngine;
using UnityEngine.Serialization;


public class CraftingAsset : GUIDAsset {
    [SerializeField]
    [FormerlySerializedAs("prefab")]
    protected GameObject _prefab;
    public GameObject prefab { get { return _prefab; } }
}
