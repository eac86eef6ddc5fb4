using UnityEngine;

/// <summary>
/// A checkpoint placed in a level's scene.
/// </summary>
public class Checkpoint : MonoBehaviour
{
}
