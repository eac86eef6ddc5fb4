using UnityEngine;

/// <summary>
/// The area a dragged object may move in.
/// </summary>
public abstract class AbstractMovementBounds : MonoBehaviour
{
    /// <summary>
    /// Where a move from one point toward another may go.
    /// </summary>
    public abstract Vector2 MovePoint(Vector2 from, Vector2 to);
    public abstract void ShowBounds();
    public abstract void HideBounds();
}
