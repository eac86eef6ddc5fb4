using UnityEngine;

/// <summary>
/// The Facebook service's object, held by the canvas switcher.
/// </summary>
public class FacebookManager : MonoBehaviour
{
}
