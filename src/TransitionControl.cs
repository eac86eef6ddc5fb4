using UnityEngine;

/// <summary>
/// A transition effect that removes itself after its duration.
/// </summary>
public class TransitionControl : MonoBehaviour
{
    public float duration = 1f;

    void Start()
    {
        Destroy(gameObject, duration);
    }
}
