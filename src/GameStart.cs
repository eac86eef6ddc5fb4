using UnityEngine;

/// <summary>
/// The game's start: the main menu.
/// </summary>
public static class GameStart
{
    [RuntimeInitializeOnLoadMethod]
    static void Start()
    {
        CanvasSwitcher.instance.showScreen(CanvasSwitcher.MAIN);
    }
}
