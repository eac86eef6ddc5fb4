using UnityEngine;

public interface ITeleportable
{
    void Teleport(Vector2 position);
}
