using UnityEngine;

/// <summary>
/// The game-recording service's object, held by the canvas switcher.
/// </summary>
public class EveryplayManager : MonoBehaviour
{
}
