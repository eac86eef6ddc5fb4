using UnityEngine;

/// <summary>
/// An asset known by its guid, which the save stores in place of the asset.
/// </summary>
public class GUIDAsset : ScriptableObject
{
    public string guid;
}
