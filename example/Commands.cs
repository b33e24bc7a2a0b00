// The engine host's input side: a player's typed commands become clicks, keys, mouse and touch,
// and frames run after each one.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Commands
{
    /// <summary>Registers the levels, opens the saved progress (null: memory only) and loads level 0.</summary>
    public static void Start(string prefsFile)
    {
        // Parsing and formatting in the whole run then use a dot as the decimal separator whatever
        // the machine's locale, which Convert.ToString in Get relies on.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Register();
        // Scenes must be registered before Load(0), which looks up scenes[0]; Register adds the
        // garage first, so level 0 is the garage.
        PlayerPrefs.Open(prefsFile);
        Host.Load(0);
    }

    /// <summary>Carries out one command line and runs its frames; returns what it prints.</summary>
    public static string Run(string line)
    {
        // RemoveEmptyEntries keeps repeated spaces from making empty words; a blank line gives no
        // words, falls to the default case and runs no frame.
        string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var output = new StringBuilder();
        int frames = 1;
        switch (word.Length == 0 ? "" : word[0])
        {
            case "send":
                // With no fourth word the argument is null, so SendMessage tries a parameterless
                // method first; a whole number becomes an int; anything else is the rest of the
                // line rejoined, e.g. "send Garage SetName Red Car" passes "Red Car".
                object argument = word.Length < 4 ? null : int.TryParse(word[3], out int number) ? number : (object)string.Join(" ", word.Skip(3));
                Need(word[1]).SendMessage(word[2], argument);
                break;
            case "click":
                Need(word[1]).GetComponent<Button>().onClick.Invoke();
                break;
            case "key":
                Input.Press(Enum.Parse<KeyCode>(word[1], true));
                break;
            case "mouse":
                Input.HoldMouse(Point(word));
                break;
            case "release":
                Input.HoldMouse(null);
                break;
            case "touch":
                Input.HoldTouch(Point(word));
                break;
            case "untouch":
                Input.HoldTouch(null);
                break;
            case "wait":
                // Seconds become whole frames: "wait 1" gives 1 / 0.02 = 50 frames, while "wait
                // 0.01" rounds to 0 and runs none.
                frames = (int)Math.Round(float.Parse(word[1], CultureInfo.InvariantCulture) / Host.FixedStep);
                break;
            case "show":
                // Only active objects with a Text are listed, in the order the host keeps them.
                foreach (Text text in Host.Active().Select(o => o.GetComponent<Text>()).Where(t => t != null))
                    output.AppendLine(text.name + ": " + text.text);
                break;
            case "get":
                output.AppendLine(Get(Need(word[1]), word[2], word[3]));
                break;
            default:
                return "unknown command: " + line + Environment.NewLine;
        }
        // Every command but wait runs exactly one frame after its effect, so a click's result can
        // be seen with show.
        for (int i = 0; i < frames; i++)
            Host.Step();
        return output.ToString();
    }

    static Vector2 Point(string[] word) => new Vector2(float.Parse(word[1], CultureInfo.InvariantCulture), float.Parse(word[2], CultureInfo.InvariantCulture));

    /// <summary>An active object by name, else by tag.</summary>
    static GameObject Need(string name) =>
        GameObject.Find(name) ?? GameObject.FindGameObjectWithTag(name) ?? throw new ArgumentException("no active object " + name);

    static string Get(GameObject go, string componentName, string memberName)
    {
        // The component is matched by its short type name, and the first match wins; the word
        // GameObject picks the object itself.
        object target = componentName == "GameObject" ? go : go.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == componentName)
            ?? throw new ArgumentException(go.name + " has no " + componentName);
        Type type = target.GetType();
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;
        // A public field is tried before a property; if neither exists the value is null and an
        // empty line is printed.
        object value = type.GetField(memberName, flags)?.GetValue(target) ?? type.GetProperty(memberName, flags)?.GetValue(target);
        // Unity objects print as their names and arrays as space-joined items, e.g. the Hatch's
        // Gear gives "50 75 105 140 180".
        return value is UnityEngine.Object o ? o.name : value is Array array ? string.Join(" ", array.Cast<object>()) : Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}
