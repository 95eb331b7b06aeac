// The start: does the host's part that the Unity player does for the scripts. It sets the data
// folders, registers a builder for each scene the scripts load, loads "SceneMenu" and then runs
// frames and input from commands typed on standard input, one a line.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        Application.persistentDataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "persistent");
        Directory.CreateDirectory(Application.persistentDataPath);
        Start(FindData());
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            try { Command(line.Trim()); }
            catch (Exception e) { Console.WriteLine("error: " + e); }
        }
        Stop();
        return 0;
    }

    /// <summary>The repository's Data folder, looked for upward from the current folder and from the program.</summary>
    public static string FindData()
    {
        foreach (string start in new[] { Environment.CurrentDirectory, AppDomain.CurrentDomain.BaseDirectory })
            for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "Data", "Managed"))) return Path.Combine(d.FullName, "Data");
        throw new DirectoryNotFoundException("Data folder not found");
    }

    /// <summary>Sets the data folders, registers the scenes and loads the menu, as the player does at launch.</summary>
    public static void Start(string dataPath)
    {
        Engine.Reset();
        Application.dataPath = dataPath;
        if (UnityWebRequest.WebRoot == null) UnityWebRequest.WebRoot = Path.Combine(dataPath, "web");
        Input.Bind("Cancel", "Escape");
        Engine.RegisterScene("SceneMenu", Scenes.BuildMenu);
        Engine.RegisterScene("SceneNewRandom", Scenes.BuildGame);
        Engine.LoadSceneNow("SceneMenu");
    }

    /// <summary>Ends every object (the scripts stop their worker threads in OnDestroy) and the run.</summary>
    public static void Stop()
    {
        Engine.Reset();
        Console.Out.Flush();
        Environment.Exit(0);
    }

    public static void Command(string line)
    {
        string[] p = line.Split(new[] { ' ' }, 2);
        string rest = p.Length > 1 ? p[1] : "";
        Engine.StartPending();
        switch (p[0])
        {
            case "": break;
            case "frames": Engine.Frames(int.Parse(rest)); break;
            case "key": Input.Press(rest); Engine.Frame(); break;
            case "click": Click(rest); Engine.Frame(); break;
            case "type":
                if (!rest.Contains(" ")) rest += " "; // no text: the field is emptied
                int i = rest.LastIndexOf(' ');
                Find<InputField>(rest.Substring(0, i)).Type(rest.Substring(i + 1));
                Engine.Frame();
                break;
            case "show": foreach (string t in Show()) Console.WriteLine(t); break;
            case "quit": Engine.QuitRequested = true; break;
            default: Console.WriteLine("unknown command: " + p[0]); break;
        }
    }

    static T Find<T>(string name) where T : Component
    {
        T c = UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(x => x.name == name);
        if (c == null) throw new ArgumentException("no active " + typeof(T).Name + " named " + name);
        return c;
    }

    /// <summary>Clicks the Button or Toggle on the object of that name, or else the one whose label reads so.</summary>
    public static void Click(string name)
    {
        Selectable s = UnityEngine.Object.FindObjectsOfType<Selectable>().Where(x => x is Button || x is Toggle)
            .OrderBy(x => x.name == name ? 0 : 1).FirstOrDefault(x => x.name == name || x.GetComponentInChildren<Text>()?.text == name);
        if (s == null) throw new ArgumentException("no active Button or Toggle named " + name);
        if (s is Button b) b.Click(); else ((Toggle)s).Click();
    }

    /// <summary>The texts on screen: every active Text and InputField, in the order of the scene.</summary>
    public static string[] Show()
    {
        return UnityEngine.Object.FindObjectsOfType<Component>().Select(c => c is Text t ? t.text : c is InputField f ? "[" + f.text + "]" : "")
            .Where(t => t.Trim().Length > 0).ToArray();
    }
}
