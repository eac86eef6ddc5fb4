using UnityEngine;

/// <summary>
/// Something that can be put at a position at once, without moving through the space between.
/// </summary>
public interface ITeleportable
{
    void Teleport(Vector2 position);
}
