using UnityEngine;

/// <summary>
/// A rectangle of size around its transform; visual shows it while a drag is on.
/// </summary>
public class RectMovementBounds : AbstractMovementBounds
{
    public Vector2 size = Vector2.one;
    public GameObject visual;

    public override Vector2 MovePoint(Vector2 from, Vector2 to)
    {
        Vector2 center = transform.position;
        Vector2 half = size * 0.5f;
        return new Vector2(Mathf.Clamp(to.x, center.x - half.x, center.x + half.x), Mathf.Clamp(to.y, center.y - half.y, center.y + half.y));
    }

    public override void ShowBounds()
    {
        if (visual != null)
            visual.SetActive(true);
    }

    public override void HideBounds()
    {
        if (visual != null)
            visual.SetActive(false);
    }
}
