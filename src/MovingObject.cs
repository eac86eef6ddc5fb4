using UnityEngine;

/// <summary>
/// Moves its transform by velocity every physics step from when it is enabled.
/// </summary>
public class MovingObject : MonoBehaviour
{
    public Vector2 velocity;

    protected bool moving;

    void OnEnable()
    {
        moving = true;
    }

    void FixedUpdate()
    {
        if (moving)
            transform.position += (Vector3)(velocity * Time.fixedDeltaTime);
    }

    public void DeactivateMovement()
    {
        moving = false;
    }
}
