using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using AntWar.Example;
using UnityEngine;

/// <summary>
/// The start: plays Unity's part. It registers the scene builders, loads scene 0, then reads one command a line from standard
/// input (press PATH, set PATH VALUE, key KEYCODE, wait SECONDS, quit) and after each prints what a player would see.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        int seedAt = Array.IndexOf(args, "--seed");
        if (seedAt >= 0 && seedAt + 1 < args.Length) UnityEngine.Random.InitState(int.Parse(args[seedAt + 1], CultureInfo.InvariantCulture));

        Scenes.Register();
        EngineHost.LoadFirstScene();
        Print("start");
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
            Run(line.Trim());
            Print(line.Trim());
        }
        Application.Quit();
        return 0;
    }

    private static GameObject Active(string path)
    {
        GameObject go = EngineHost.Find(path);
        if (go == null || !go.activeInHierarchy) Console.WriteLine("! no active object at '" + path + "'");
        return go != null && go.activeInHierarchy ? go : null;
    }

    private static void Run(string line)
    {
        string[] words = line.Split(' ');
        string rest = line.Substring(words[0].Length).Trim();
        switch (words[0])
        {
            case "press":
                GameObject pressed = Active(rest);
                if (pressed != null) { EngineHost.Press(pressed); EngineHost.RunFrame(); }
                break;
            case "set":
                int cut = rest.LastIndexOf(' ');
                GameObject target = cut > 0 ? Active(rest.Substring(0, cut)) : null;
                UISlider slider = target != null ? target.GetComponent<UISlider>() : null;
                if (slider == null || !float.TryParse(rest.Substring(cut + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
                    Console.WriteLine("! usage: set PATH-OF-SLIDER VALUE");
                else { slider.value = value; EngineHost.RunFrame(); }
                break;
            case "key":
                if (Enum.TryParse(rest, true, out KeyCode key)) { EngineHost.PressKey(key); EngineHost.RunFrame(); }
                else Console.WriteLine("! unknown key '" + rest + "'");
                break;
            case "wait":
                if (float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) EngineHost.RunSeconds(seconds);
                else Console.WriteLine("! usage: wait SECONDS");
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                Console.WriteLine("! unknown command '" + words[0] + "'");
                break;
        }
    }

    /// <summary>
    /// Each active label as "PATH: text" (without NGUI's colour codes, which a player sees as colours), each active sprite as
    /// "PATH [sprite NAME]", each active object that takes a press as "[press] PATH".
    /// </summary>
    private static void Print(string command)
    {
        Console.WriteLine("> " + command);
        foreach (GameObject go in EngineHost.AllObjects().Where(g => g.activeInHierarchy))
        {
            UILabel label = go.GetComponent<UILabel>();
            if (label != null && label.enabled && !string.IsNullOrEmpty(label.text))
                Console.WriteLine("  " + EngineHost.PathOf(go) + ": " + Regex.Replace(label.text, @"\[([0-9a-fA-F]{6}|-)\]", "").Replace("\n", "\n    "));
            UISprite sprite = go.GetComponent<UISprite>();
            if (sprite != null && sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName))
                Console.WriteLine("  " + EngineHost.PathOf(go) + " [sprite " + sprite.spriteName + "]");
            if (EngineHost.TakesPress(go)) Console.WriteLine("  [press] " + EngineHost.PathOf(go));
        }
    }
}
