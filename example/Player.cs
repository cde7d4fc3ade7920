// The host's part that Unity plays: builds the scenes from the outlines in Scenes/, runs frames,
// and turns the commands listed in the README ("tap", "click", "drag", ...) into touches.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Player
{
    /// <summary>
    /// Sets the data folder and installs the scene builder, which reads Scenes/&lt;name&gt;.scene
    /// from beside the executable, before the first scene is loaded; then runs frames until things
    /// settle and returns what was logged meanwhile.
    /// </summary>
    public static string Start(string dataPath)
    {
        Directory.CreateDirectory(dataPath);
        EngineHost.persistentDataPath = dataPath;
        EngineHost.sceneBuilder = name => EngineHost.Build(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Scenes", name + ".scene")));
        EngineHost.LoadScene("Splash");
        EngineHost.Settle();
        return EngineHost.TakeLog();
    }

    public static string Run(string command)
    {
        // Runs of spaces count as one, so "drag  Shirt 0 50" and "drag Shirt 0 50" give the same
        // words.
        var words = command.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        var output = "";
        try
        {
            output = Do(words);
        }
        catch (Exception e)
        {
            // MethodInfo.Invoke in "tap" wraps the script's exception in a
            // TargetInvocationException, so the inner one is logged when there is one; frames
            // still settle afterwards.
            Debug.Log("Exception: " + (e.InnerException ?? e));
        }
        EngineHost.Settle();
        // Empty parts are dropped, so a command that logs nothing and returns "" yields "" and
        // nothing is printed.
        return string.Join("\n", new[] { EngineHost.TakeLog(), output }.Where(s => s.Length > 0));
    }

    static string Do(string[] words)
    {
        // An empty line maps to "" and falls to "unknown command"; a missing argument throws
        // IndexOutOfRangeException, which Run logs.
        switch (words.Length == 0 ? "" : words[0])
        {
            case "tap":
                // The word is "Type[#n].Method": in "ShopPanel#1.Open" the text before the last
                // dot picks the second object holding a component whose simple type name is
                // ShopPanel, and "Open" is the method.
                var dot = words[1].LastIndexOf('.');
                var target = Pick(words[1].Substring(0, dot), o => o.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == Name(words[1].Substring(0, dot))));
                // Takes the first public method of that name with at least as many parameters as
                // arguments given, so overloads are tried in GetMethods order.
                var method = target.GetType().GetMethods().First(m => m.Name == words[1].Substring(dot + 1) && m.GetParameters().Length >= words.Length - 2);
                // Given words are converted to the parameter types, and trailing parameters with
                // no word take their declared defaults.
                var args = method.GetParameters().Select((p, i) => i + 2 < words.Length ? Convert(words[i + 2], p.ParameterType) : p.DefaultValue).ToArray();
                method.Invoke(target, args);
                return "";
            case "click":
                // GetComponentInChildren lets the name of a parent stand for a button below it;
                // the listeners run directly, with no pointer events.
                var button = Pick(words[1], o => o.name == Name(words[1]) ? o.GetComponentInChildren<Button>() : null);
                button.onClick.Invoke();
                return "";
            case "drag":
                var dragged = Pick(words[1], o => o.name == Name(words[1]) ? o : null);
                // The press starts 100 units to the right of the object. With the object at (0,0),
                // "drag X 0 50" drags from (100,0) to (100,50), which TouchRotateObject turns into
                // about 26.57 degrees.
                var start = (Vector2)dragged.transform.position + new Vector2(100, 0);
                var delta = new Vector2(float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture));
                // Begin, drag and end go in that order, each only to the enabled handlers on the
                // dragged object itself, with a single drag step carrying the whole delta.
                Handlers<IBeginDragHandler>(dragged).ForEach(h => h.OnBeginDrag(new PointerEventData { position = start, pointerDrag = dragged }));
                Handlers<IDragHandler>(dragged).ForEach(h => h.OnDrag(new PointerEventData { position = start + delta, delta = delta, pointerDrag = dragged }));
                Handlers<IEndDragHandler>(dragged).ForEach(h => h.OnEndDrag(new PointerEventData { position = start + delta, pointerDrag = dragged }));
                return "";
            case "drop":
                var drop = Pick(words[1], o => o.name == Name(words[1]) ? o : null);
                var on = Pick(words[2], o => o.name == Name(words[2]) ? o : null);
                Handlers<IDropHandler>(on).ForEach(h => h.OnDrop(new PointerEventData { position = drop.transform.position, pointerDrag = drop }));
                return "";
            case "slide":
                Pick(words[1], o => o.name == Name(words[1]) ? o.GetComponent<Slider>() : null).value = float.Parse(words[2], CultureInfo.InvariantCulture);
                return "";
            case "look":
                var text = new StringBuilder();
                // With no name, every root object in EngineHost.Objects is printed with its tree;
                // with a name, only that object's tree.
                foreach (var root in words.Length > 1 ? new[] { Pick(words[1], o => o.name == Name(words[1]) ? o : null) } : EngineHost.Objects.Where(o => o.transform.parent == null))
                {
                    Look(root, 0, text);
                }
                return text.ToString().TrimEnd();
            case "wait":
                // Runs frames until their total time reaches the given seconds, so "wait 0" runs
                // none and a value between two steps runs one frame more.
                for (var t = 0f; t < float.Parse(words[1], CultureInfo.InvariantCulture); t += EngineHost.FrameStep)
                {
                    EngineHost.Frame();
                }
                return "";
            case "quit":
                Application.Quit();
                return "";
            default:
                return "unknown command";
        }
    }

    static string Name(string word)
    {
        // "Button#2" gives "Button"; a word with no '#' is returned whole.
        return word.Split('#')[0];
    }

    static T Pick<T>(string word, Func<GameObject, T> match) where T : class
    {
        // The number after '#' is a zero-based index into the matches, in EngineHost.Objects
        // order: "Item#2" gives the third match; a non-numeric index throws FormatException.
        var index = word.Contains('#') ? int.Parse(word.Split('#')[1]) : 0;
        // The cast through object uses UnityEngine.Object's == operator, so destroyed objects
        // count as null and are skipped.
        var found = EngineHost.Objects.Select(match).Where(x => x != null && !(x is UnityEngine.Object && (UnityEngine.Object)(object)x == null)).ToList();
        if (index >= found.Count)
        {
            throw new ArgumentException("nothing active matches " + word);
        }
        return found[index];
    }

    static List<T> Handlers<T>(GameObject o)
    {
        // Behaviours count only while active and enabled; other components, such as a Transform,
        // always count.
        return o.GetComponents<Component>().Where(c => c is T && (!(c is Behaviour) || ((Behaviour)c).isActiveAndEnabled)).Cast<T>().ToList();
    }

    static object Convert(string word, Type type)
    {
        // Enums parse by member name, case-sensitive; everything else uses the invariant culture,
        // so "1.5" is 1.5 whatever the machine's locale.
        return type.IsEnum ? Enum.Parse(type, word) : System.Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
    }

    static void Look(GameObject o, int depth, StringBuilder text)
    {
        // Each line is indented two spaces per level and reads like Panel "Hello\nthere" [icon],
        // where the bracket holds the sprite's name or, when that is empty, its texture's name.
        text.Append(new string(' ', depth * 2)).Append(o.name);
        var label = o.GetComponent<Text>();
        var image = o.GetComponent<Image>();
        if (label != null && label.text.Length > 0)
        {
            text.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"');
        }
        if (image != null && image.enabled && image.sprite != null)
        {
            text.Append(" [").Append(image.sprite.name.Length > 0 ? image.sprite.name : image.sprite.texture.name).Append(']');
        }
        text.AppendLine();
        foreach (Transform child in o.transform)
        {
            // An inactive child is skipped along with its whole subtree.
            if (child.gameObject.activeSelf)
            {
                Look(child.gameObject, depth + 1, text);
            }
        }
    }
}
