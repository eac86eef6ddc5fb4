using SVGImporter;
using UnityEngine;

/// <summary>
/// The main menu's background: the background of the level on the menu's page.
/// </summary>
public class MenuBackgroundMixer : MonoBehaviour
{
    public VrSVGImage background;

    protected ScrollSnap scroller;
    protected LevelAsset shownLevel;
    protected VrSVGAsset placeholder;

    public void setScroller(ScrollSnap scroller)
    {
        this.scroller = scroller;
    }

    void Update()
    {
        if (scroller == null)
            return;

        LevelAsset[] levels = GameAsset.Instance.levels;
        LevelAsset level = levels[Mathf.Clamp(scroller.page, 0, levels.Length - 1)];
        // The art is loaded only when the page shows another level, not every frame.
        if (level == shownLevel)
            return;
        shownLevel = level;
        VrSVGAsset art = Resources.Load<VrSVGAsset>(level.background);
        if (art == null)
        {
            // The art is not shipped: a blank placeholder stands in.
            if (placeholder == null)
                placeholder = ScriptableObject.CreateInstance<VrSVGAsset>();
            art = placeholder;
        }
        background.vectorGraphics = art;
    }
}
