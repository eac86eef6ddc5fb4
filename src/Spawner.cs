using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places instances of a Spawnable prefab at its own position.
/// </summary>
public class Spawner : MonoBehaviour
{
    public Spawnable prefab;

    protected List<Spawnable> spawned = new List<Spawnable>();

    /// <summary>
    /// With reuse, a despawned instance comes back before a new one is made.
    /// </summary>
    public Spawnable Spawn(bool reuse)
    {
        if (reuse)
        {
            foreach (Spawnable instance in spawned)
            {
                if (instance == null || instance.gameObject.activeSelf)
                    continue;
                instance.transform.position = transform.position;
                instance.transform.rotation = transform.rotation;
                instance.gameObject.SetActive(true);
                return instance;
            }
        }

        Spawnable created = Instantiate(prefab, transform.position, transform.rotation);
        spawned.Add(created);
        return created;
    }
}
