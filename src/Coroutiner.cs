using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for code that has no behaviour of its own, on one hidden object kept across loads.
/// </summary>
public class Coroutiner : MonoBehaviour
{
    protected static Coroutiner instance;

    public static Coroutine Add(IEnumerator routine)
    {
        if (instance == null)
        {
            GameObject go = new GameObject("Coroutiner");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<Coroutiner>();
        }
        return instance.StartCoroutine(routine);
    }
}
