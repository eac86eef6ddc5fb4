/// <summary>
/// A full screen; its snapper pages through the screen's lists.
/// </summary>
public class CanvasControl : ScreenControl
{
    public ScrollSnap snapper;

    public void show(CanvasSwitcher switcher, int list)
    {
        if (snapper != null)
            snapper.page = list;
    }

    public static void ShowMenuBackground(bool show)
    {
        CanvasSwitcher.instance.mainMenuBackground.gameObject.SetActive(show);
    }
}
