using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part. Registers the scenes and assets, loads Menu, then reads one
/// command a line from standard input and steps frames. The first argument, if any, names the
/// PlayerPrefs file.
/// </summary>
public static class Program
{
    private static Vector2[] lastTouches = new Vector2[0];

    public static void Main(string[] args)
    {
        Engine.Verbose = true;
        PlayerPrefs.Open(args.Length > 0 ? args[0] : null);
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        Engine.Step();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            try
            {
                Run(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine("Cannot read '" + line + "': " + e.Message);
            }
        }
        PlayerPrefs.Save();
    }

    public static void Run(string[] words)
    {
        switch (words[0])
        {
            case "click": Click(string.Join(" ", words.Skip(1))); break;
            case "touch": Touch(words.Skip(1).ToArray()); break;
            case "swipe":
                Swipe(Number(words[1]), Number(words[2]), Number(words[3]), Number(words[4]), words.Length > 5 ? int.Parse(words[5]) : 8);
                break;
            case "wait": Wait(Number(words[1])); break;
            case "ad": Advertisement.nextResult = (ShowResult)Enum.Parse(typeof(ShowResult), words[1]); break;
            case "show": Show(string.Join(" ", words.Skip(1))); break;
            default: Console.WriteLine("Unknown command " + words[0]); break;
        }
    }

    private static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

    /// <summary>Presses the button of a shown object of that name, then steps a frame.</summary>
    public static void Click(string name)
    {
        var button = GameObject.Find(name) != null ? GameObject.Find(name).GetComponent<Button>() : null;
        if (button == null) Console.WriteLine(name + " is not shown");
        else if (!button.interactable || !button.enabled) Console.WriteLine(name + " is not interactable");
        else button.onClick.Invoke();
        Engine.Step();
    }

    /// <summary>One frame of touches: PHASE X Y for each finger.</summary>
    public static void Touch(params string[] words)
    {
        var count = words.Length / 3;
        var touches = new Touch[count];
        var positions = new Vector2[count];
        for (var i = 0; i < count; i++)
        {
            positions[i] = new Vector2(Number(words[i * 3 + 1]), Number(words[i * 3 + 2]));
            var phase = (TouchPhase)Enum.Parse(typeof(TouchPhase), words[i * 3], true);
            var previous = phase != TouchPhase.Began && i < lastTouches.Length ? lastTouches[i] : positions[i];
            touches[i] = new Touch { fingerId = i, phase = phase, position = positions[i], deltaPosition = positions[i] - previous };
        }
        lastTouches = positions;
        Input.touches = touches;
        Engine.Step();
    }

    /// <summary>A one-finger swipe: Began, then Moved over the frames, then Ended.</summary>
    public static void Swipe(float x1, float y1, float x2, float y2, int frames = 8)
    {
        Touch("Began", Format(x1), Format(y1));
        for (var i = 1; i <= frames; i++)
        {
            Touch("Moved", Format(x1 + (x2 - x1) * i / frames), Format(y1 + (y2 - y1) * i / frames));
        }
        Touch("Ended", Format(x2), Format(y2));
    }

    private static string Format(float value) { return value.ToString(CultureInfo.InvariantCulture); }

    /// <summary>Steps frames for that many seconds of frame time.</summary>
    public static void Wait(float seconds)
    {
        var frames = (int)Math.Round(seconds * (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60));
        for (var i = 0; i < frames; i++) Engine.Step();
    }

    /// <summary>Prints an object's state: shown or not, its texts, its components' fields.</summary>
    public static void Show(string name)
    {
        var go = Engine.Find(name);
        if (go == null)
        {
            Console.WriteLine("No object " + name);
            return;
        }
        Console.WriteLine(name + (go.activeInHierarchy ? " (shown)" : " (hidden)") + " at " + go.transform.position);
        if (Camera.main != null) Console.WriteLine("  on screen at " + Camera.main.WorldToScreenPoint(go.transform.position));
        foreach (var text in go.GetComponentsInChildren<Text>()) Console.WriteLine("  text " + text.name + ": " + text.text);
        foreach (var component in go.GetComponents<Component>())
        {
            var type = component.GetType();
            if (type.Namespace != null && !(component is Button) && !(component is Animator) && !(component is Camera)) continue;
            var fields = type.GetFields(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Where(f => !f.Name.Contains("<"))
                .Select(f => f.Name + "=" + Describe(f.GetValue(f.IsStatic ? null : component)));
            var properties = component is Button ? new[] { "interactable=" + ((Button)component).interactable } : new string[0];
            Console.WriteLine("  " + type.Name + ": " + string.Join(", ", fields.Concat(properties)));
        }
    }

    private static string Describe(object value)
    {
        var obj = value as UnityEngine.Object;
        if (obj != null && !(obj is Team)) return obj.name;
        var team = value as Team;
        if (team != null) return team.teamName + " (" + team.scores + " pts, " + team.games + " games)";
        if (value is string || value == null) return value == null ? "null" : "\"" + value + "\"";
        var list = value as IEnumerable;
        if (list != null) return "[" + string.Join("; ", list.Cast<object>().Select(Describe)) + "]";
        return value.ToString();
    }
}
