using UnityEngine;

/// <summary>
/// An instance of a Spawner; despawning keeps it for reuse.
/// </summary>
public class Spawnable : MonoBehaviour
{
    public void Destroy()
    {
        gameObject.SetActive(false);
    }
}
