using Rewired;

/// <summary>
/// The player's input: Rewired's first player and its actions.
/// </summary>
public static class PlayerInput
{
    public const int Back = 0;
    public const int CursorClick = 1;

    public static Player Get
    {
        get { return ReInput.players.GetPlayer(0); }
    }

    /// <summary>
    /// True while a joystick is connected, when the screens are worked by focus instead of touch.
    /// </summary>
    public static bool focusable
    {
        get { return ReInput.controllers.joystickCount > 0; }
    }
}
