/*
 * Reads and moves the character through its Rigidbody2D when it has one, else through its
 * transform, and passes the start and end of each collision to any CorePlatform on the collider
 * hit.
 */
using UnityEngine;

/// <summary>
/// The player's character; tells the platforms it lands on and leaves.
/// </summary>
public class MPICharacterController : MonoBehaviour, ITeleportable
{
    public Vector2 position
    {
        get
        {
            Rigidbody2D body = GetComponent<Rigidbody2D>();
            if (body == null)
                return transform.position;
            return body.position;
        }
    }

    public void Teleport(Vector2 position)
    {
        Rigidbody2D body = GetComponent<Rigidbody2D>();
        // Without a body the transform is set from the Vector2, so its z becomes 0.
        if (body == null)
            transform.position = position;
        else
            body.position = position;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // GetComponent looks only on the collider's own object, so a CorePlatform on a parent is
        // not found.
        CorePlatform platform = collision.collider.GetComponent<CorePlatform>();
        if (platform != null)
            platform.CharacterEnter(this);
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        CorePlatform platform = collision.collider.GetComponent<CorePlatform>();
        if (platform != null)
            platform.CharacterExit(this);
    }
}
