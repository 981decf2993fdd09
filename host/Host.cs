// The start: a short host that does Unity's part for this game. It registers the scenes (built in
// code, there are no scene files), loads the first, runs frames at a fixed 1/60 s and turns typed
// commands into menu clicks and key presses, printing a status line after each.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public class Host
{
    /// <summary>
    /// Each Engine.Frame call advances the game by this step, so "wait 60" runs one simulated
    /// second.
    /// </summary>
    public const float FrameTime = 1f / 60;

    /// <summary>
    /// Maps a command's key word to the control name after "&lt;Keyboard&gt;/"; any word not listed
    /// here makes a press command not understood.
    /// </summary>
    static readonly Dictionary<string, string> Keys = new Dictionary<string, string>
    {
        ["enter"] = "enter", ["space"] = "space", ["left"] = "leftArrow", ["right"] = "rightArrow",
        ["a"] = "a", ["d"] = "d", ["r"] = "r", ["k"] = "k", ["l"] = "l",
    };

    const string Usage = "commands: click NAME (menu, maingame, credit, quit), press KEY [N] (enter, space, left, right, a, d, r, k, l), wait N";

    /// <summary>
    /// Set by the Application.quitting handler registered in the constructor; Main stops reading
    /// commands once it is true.
    /// </summary>
    public bool quit;

    public Host()
    {
        Engine.Reset();
        Application.quitting += () => quit = true;
        // Registration order is the build order, so index 0 in the LoadScene call below is Menu.
        SceneManager.AddScene("Menu", Scenes.Menu);
        SceneManager.AddScene("maingame", Scenes.MainGame);
        SceneManager.AddScene("Credits", Scenes.Credits);
        SceneManager.AddScene("Soil", Scenes.Soil);
        SceneManager.LoadScene(0);
        // LoadScene only queues the load, so this frame is what builds the Menu scene before the
        // first status line.
        Engine.Frame(FrameTime);
    }

    public static void Main()
    {
        var host = new Host();
        Console.WriteLine(host.Status());
        // The loop ends on quit or at end of input; blank lines get no answer.
        for (string line; !host.quit && (line = Console.ReadLine()) != null;)
            if (line.Trim().Length > 0) Console.WriteLine(host.Execute(line));
    }

    /// <summary>Runs one command and answers with the status line, or one line saying what is wrong.</summary>
    public string Execute(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Stays 1 for "press KEY" with no count; TryParse overwrites it, so "press right 30" holds
        // the right arrow for 30 frames.
        int frames = 1;
        string command = words.Length > 0 ? words[0] : "";
        if (command == "click" && words.Length == 2)
        {
            // Only the first Menu found is used; click works only in a scene that builds one.
            Menu menu = UnityEngine.Object.FindObjectsOfType<Menu>().FirstOrDefault();
            if (menu == null) return "no menu is loaded here";
            Action handler = words[1] switch
            {
                "menu" => menu.menu,
                "maingame" => menu.maingame,
                "credit" => menu.credit,
                "quit" => menu.quit,
                _ => null,
            };
            if (handler == null) return $"the menu has no button {words[1]}; its buttons are menu, maingame, credit and quit";
            handler();
            // A quit handler ends the session here, without running another frame.
            if (quit) return "quit";
            Engine.Frame(FrameTime);
        }
        else if (command == "press" && (words.Length == 2 || words.Length == 3 && int.TryParse(words[2], out frames) && frames > 0)
                 && Keys.TryGetValue(words[1], out string key))
        {
            // The key is held for every frame, so a composite's ReadValue sees it each frame,
            // while button actions fire once, on the press.
            Keyboard.Press("<Keyboard>/" + key);
            for (int i = 0; i < frames; i++) Engine.Frame(FrameTime);
            Keyboard.Release("<Keyboard>/" + key);
        }
        else if (command == "wait" && words.Length == 2 && int.TryParse(words[1], out frames) && frames >= 0)
        {
            // "wait 0" runs no frames here, but still lets queued loads finish below.
            for (int i = 0; i < frames; i++) Engine.Frame(FrameTime);
        }
        else
        {
            return $"not understood: {line.Trim()} ({Usage})";
        }
        while (SceneManager.loadPending) Engine.Frame(FrameTime);
        // The loop above runs any load queued by a click or key, so the status names the new
        // scene.
        return Status();
    }

    public string Status()
    {
        string scene = SceneManager.GetActiveScene().name;
        string status = $"scene={scene} window={Screen.width}x{Screen.height}";
        // Only the maingame scene adds the game's own status to the line.
        return scene == "maingame" ? status + " " + Scenes.MainGameStatus() : status;
    }
}
