// Stand-in for the input package: player 0's buttons and the joystick count are the input device's
// state, which the host sets.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public class Player
    {
        readonly HashSet<int> held = new HashSet<int>();
        readonly Dictionary<int, int> pressedFrame = new Dictionary<int, int>();

        public bool GetButton(int actionId) { return held.Contains(actionId); }

        /// <summary>True on the frame the button went down.</summary>
        public bool GetButtonDown(int actionId)
        {
            int frame;
            return held.Contains(actionId) && pressedFrame.TryGetValue(actionId, out frame) && frame == Time.frameCount;
        }

        /// <summary>The host presses or releases a button; a press counts from the next frame.</summary>
        public void SetButton(int actionId, bool down)
        {
            if (down && held.Add(actionId)) pressedFrame[actionId] = Time.frameCount + 1;
            if (!down) held.Remove(actionId);
        }
    }

    public static class ReInput
    {
        public class PlayerHelper
        {
            readonly Player player = new Player();

            public Player GetPlayer(int playerId) { return player; }
        }

        public class ControllerHelper
        {
            public int joystickCount { get; set; }
        }

        public static PlayerHelper players { get; private set; } = new PlayerHelper();
        public static ControllerHelper controllers { get; private set; } = new ControllerHelper();

        internal static void Reset()
        {
            players = new PlayerHelper();
            controllers = new ControllerHelper();
        }
    }
}
