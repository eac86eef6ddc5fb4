// The host's part: starts the engine stand-in, which runs the game's start, and runs frames. It is
// the player's screen, printing the visible canvases top first whenever they change, and the
// player's input, one command a line: "back" presses Back for a frame, "click NAME" clicks the
// button on the active object named NAME. It ends when the game quits or the input ends.
using System;
using Object = UnityEngine.Object;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    const int FramesPerCommand = 30;
    static string shown = "";

    static void Main()
    {
        Engine.Start();
        RunFrames();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "back")
            {
                Rewired.ReInput.players.GetPlayer(0).SetButton(PlayerInput.Back, true);
                RunFrames(1);
                Rewired.ReInput.players.GetPlayer(0).SetButton(PlayerInput.Back, false);
            }
            else if (line.StartsWith("click "))
            {
                string name = line.Substring("click ".Length);
                Button button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.isActiveAndEnabled && b.name == name);
                if (button == null) Console.WriteLine("No button " + name);
                else button.onClick.Invoke();
            }
            else if (line.Length > 0)
            {
                Console.WriteLine("Commands: back, click NAME");
            }
            RunFrames();
        }
        Console.WriteLine(Engine.quit ? "Quit." : "End of input.");
    }

    static void RunFrames(int frames = FramesPerCommand)
    {
        for (int i = 0; i < frames && !Engine.quit; i++)
        {
            Engine.Step();
            PrintCanvases();
        }
    }

    static void PrintCanvases()
    {
        string visible = string.Join(" | ", Object.FindObjectsOfType<Canvas>()
            .Where(c => c.enabled)
            .OrderByDescending(c => c.sortingOrder)
            .Select(c => c.name));
        if (visible == shown) return;
        shown = visible;
        Console.WriteLine("[screen] " + (visible.Length == 0 ? "(nothing)" : visible));
    }
}
