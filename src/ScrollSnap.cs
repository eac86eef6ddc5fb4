using UnityEngine;

/// <summary>
/// A list that snaps to one page at a time.
/// </summary>
public class ScrollSnap : MonoBehaviour
{
    public int page;
}
