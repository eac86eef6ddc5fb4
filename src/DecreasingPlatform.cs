/*
 * Moves a platform down while it is occupied and back up while it is empty, or the other way round
 * when revertedIncreasingPlatform is set, always keeping it between bottomLimit and topLimit. Each
 * FixedUpdate works out the new height, writes it through the position setter, and then runs the
 * base physics step.
 */
using UnityEngine;

public class DecreasingPlatform : CorePlatform
{
    public Transform topLimit;
    public Transform bottomLimit;
    public float downSpeed = -1f; // Going down
    public float upSpeed = 1f; // Going up
    private float decreasingPosition;
    public bool revertedIncreasingPlatform = false;

    /// <summary>
    /// Keeps the occupied direction for one more step after the last character leaves.
    /// </summary>
    protected bool lastOccupied;

    #region FixedUpdate
    protected override void FixedUpdate()
    {
        if (!revertedIncreasingPlatform)
        {
            if (occupied || lastOccupied)
            {
                // For example, with downSpeed -1 and fixedDeltaTime 0.02, the target height drops
                // by 0.02 each step.
                decreasingPosition = position.y + downSpeed * Time.fixedDeltaTime;
            }
            else
            {
                decreasingPosition = position.y + upSpeed * Time.fixedDeltaTime;
            }
        }
        else
        {
            if (occupied || lastOccupied)
            {
                decreasingPosition = position.y + upSpeed * Time.fixedDeltaTime;
            }
            else
            {
                decreasingPosition = position.y + downSpeed * Time.fixedDeltaTime;
            }
        }

        // Clamps the height to the bottom limit and then the top limit, so if the limits are
        // inverted the top limit decides.
        if (decreasingPosition < bottomLimit.position.y)
        {
            decreasingPosition = bottomLimit.position.y;
        }

        if (decreasingPosition > topLimit.position.y)
        {
            decreasingPosition = topLimit.position.y;
        }

        // Setting position before base.FixedUpdate sets positionChanged, so the base step does not
        // damp the velocity this move produced.
        position = new Vector2(position.x, decreasingPosition);

        base.FixedUpdate();

        lastOccupied = occupied;
    }
    #endregion
}
