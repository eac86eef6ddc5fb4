using UnityEngine;

/// <summary>
/// A hint on a cloud that shows the player how to touch it.
/// </summary>
public class InteractionHint : MonoBehaviour
{
}
