using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Unity's part: starts the player on the Loading scene and carries out the typed commands. Time
/// passes only on wait and while a key is held, 60 frames a second; a tap is handled within a frame.
/// </summary>
public static class Host
{
    /// <summary>The scene's buttons: each works only while its object is visible.</summary>
    public static readonly List<(string name, GameObject owner, Action press)> Buttons = new List<(string, GameObject, Action)>();

    public static void Start()
    {
        Scenes.Register();
        Engine.Start("Loading");
        Engine.Frame();
    }

    /// <summary>Carries out one command; false once the game has quit or quit was typed.</summary>
    public static bool Execute(string line)
    {
        var words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        string command = words.FirstOrDefault(), argument = words.ElementAtOrDefault(1);
        if (command == "tap") Tap(argument);
        else if (command == "key" && (argument + " ").StartsWith("escape "))
        {
            double.TryParse(argument.Substring(6), NumberStyles.Float, CultureInfo.InvariantCulture, out var held);
            Engine.HeldKeys.Add(KeyCode.Escape);
            Engine.KeysDown.Add(KeyCode.Escape);
            RunFrames(held, 1);
            Engine.HeldKeys.Clear();
        }
        else if (command == "wait" && double.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
            RunFrames(seconds);
        else if (command == "background" || command == "foreground") Engine.SendToAll("OnApplicationPause", command == "background");
        else if (command == "gizmos") Engine.SendToAll("OnDrawGizmos");
        else if (command == "show") Show();
        else if (command == "quit") return false;
        else if (command != null) Console.WriteLine("unknown command: " + line);
        return !Engine.QuitRequested;
    }

    /// <summary>Runs that many seconds of frames, at least the given number, until the game quits.</summary>
    static void RunFrames(double seconds, int atLeast = 0)
    {
        for (int frames = Math.Max(atLeast, (int)Math.Round(seconds * 60)); frames > 0 && !Engine.QuitRequested; frames--)
            Engine.Frame();
    }

    static void Tap(string name)
    {
        var buttons = Buttons.Where(b => b.name == name).ToList();
        var button = buttons.FirstOrDefault(b => b.owner && b.owner.activeInHierarchy);
        if (buttons.Count == 0) Console.WriteLine("no button " + name + " in " + Engine.SceneName);
        else if (button.press == null) Console.WriteLine(name + " is not visible");
        else
        {
            try
            {
                button.press();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            Engine.EndFrame();
        }
    }

    /// <summary>The renderer's part: every visible text and sprite.</summary>
    static void Show()
    {
        Console.WriteLine("scene " + Engine.SceneName);
        foreach (var go in Engine.ActiveObjects())
        {
            var text = go.GetComponent<tk2dTextMesh>();
            if (text) Console.WriteLine("text " + go.name + ": " + text.text);
            var sprite = go.GetComponent<tk2dBaseSprite>();
            if (sprite)
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "sprite {0}: {1} at ({2:0.#}, {3:0.#})",
                    go.name, sprite.spriteName, go.transform.position.x, go.transform.position.y));
        }
    }
}
