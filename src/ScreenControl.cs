using UnityEngine;

/// <summary>
/// One screen of CanvasSwitcher: its canvas, and what Back does on it.
/// </summary>
public class ScreenControl : MonoBehaviour
{
    public string screenID;
    public Canvas canvas;

    /// <summary>
    /// An overlaying screen hides the screens below it.
    /// </summary>
    [SerializeField]
    protected bool overlaying;

    public bool isOverlaying()
    {
        return overlaying;
    }

    public void hide()
    {
        canvas.enabled = false;
    }

    public void unhide()
    {
        canvas.enabled = true;
    }

    /// <summary>
    /// Back: the main menu asks to quit, the game pauses, any other screen goes back to the last one.
    /// </summary>
    public virtual void escapePressed()
    {
        switch (screenID)
        {
        case CanvasSwitcher.MAIN:
            CanvasSwitcher.instance.showQuitPrompt();
            break;
        case CanvasSwitcher.GAME:
            CanvasSwitcher.instance.showScreen(CanvasSwitcher.PAUSE);
            break;
        default:
            CanvasSwitcher.instance.showLastScreen();
            break;
        }
    }
}
