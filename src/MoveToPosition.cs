using UnityEngine;

/// <summary>
/// Travels to its target at speed units per second.
/// </summary>
public class MoveToPosition : MonoBehaviour
{
    public Transform target;
    public float speed = 1f;

    public bool moving
    {
        get { return target != null && (Vector2)transform.position != (Vector2)target.position; }
    }

    void Update()
    {
        if (moving)
            transform.position = Vector2.MoveTowards(transform.position, target.position, speed * Time.deltaTime);
    }
}
