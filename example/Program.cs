// The host's part for the game's scripts: loads the menu, runs the frames, and reads typed
// commands from standard input (see README.md).
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        // Start leaves the menu built and one frame run; from then on frames advance only through
        // the commands read here, one per input line, until a script quits or ReadLine gives null
        // at the end of input.
        Start();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Do(line);
        }
    }

    /// <summary>A new run: the engine emptied, the scenes registered, the menu loaded and its first frame run.</summary>
    public static void Start()
    {
        Engine.Reset();
        Scenes.Register();
        Application.version = typeof(Program).Assembly.GetName().Version.ToString(3);
        Application.LoadLevel("Menu");
        Engine.Frame();
    }

    public static void Do(string line)
    {
        // Empty words are dropped, and rest keeps the text after the first word so that names with
        // spaces survive: "click  Btn Fire " gives rest "Btn Fire". A blank line has no words, so
        // FirstOrDefault gives null and the null case does nothing.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var rest = words.Length > 1 ? line.Trim().Substring(words[0].Length).Trim() : "";
        switch (words.FirstOrDefault())
        {
            case "click":
                Click(rest);
                break;
            case "slide":
                // The last word is the value, read with a dot as the decimal mark, and the words
                // between form the name, so "slide ForwardPowerSlider 12" sets 12.
                Find(string.Join(' ', words[1..^1]))?.GetComponent<Slider>().value = Number(words[^1]);
                break;
            case "type":
                var field = Find(words[1])?.GetComponent<InputField>();
                if (field != null)
                {
                    // The text is every word after the name, joined again with single spaces;
                    // onEndEdit is then invoked by hand, as if an edit had ended.
                    field.text = string.Join(' ', words[2..]);
                    field.onEndEdit.Invoke(field.text);
                }
                break;
            case "key":
                // The key is held for one frame, so only that frame's scripts see it; Enum.Parse
                // is case-sensitive and throws on a name that is not a KeyCode member.
                var key = Enum.Parse<KeyCode>(rest);
                Input.keysHeld.Add(key);
                Engine.Frame();
                Input.keysHeld.Remove(key);
                break;
            case "wait":
                // With no count it waits FrameRate frames, which is one second at 30 frames a
                // second.
                Frames(words.Length > 1 ? int.Parse(words[1]) : Engine.FrameRate);
                break;
            case "drag":
                Drag(new Vector3(Number(words[1]), Number(words[2]), 0), new Vector3(Number(words[3]), Number(words[4]), 0), words.Length > 5 ? int.Parse(words[5]) : 10);
                break;
            case "show":
                Show();
                break;
            case null:
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
        // This is checked after every command, so quit is printed as soon as a script sets it.
        if (Engine.quit)
        {
            Console.WriteLine("quit");
        }
    }

    private static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    private static void Frames(int count)
    {
        for (var i = 0; i < count && !Engine.quit; i++)
        {
            Engine.Frame();
        }
    }

    private static GameObject Find(string name)
    {
        var go = GameObject.Find(name);
        if (go == null)
        {
            Console.WriteLine(name + " is not shown");
        }
        return go;
    }

    /// <summary>The element drawn last that has a size and holds the point.</summary>
    private static GameObject TopAt(Vector3 point) => Engine.All().LastOrDefault(go =>
        go.activeInHierarchy && go.transform is RectTransform r && r.sizeDelta.x > 0
        && Math.Abs(point.x - r.position.x) * 2 <= r.sizeDelta.x && Math.Abs(point.y - r.position.y) * 2 <= r.sizeDelta.y);

    private static void Click(string name)
    {
        var go = Find(name);
        if (go == null)
        {
            return;
        }
        var point = go.transform.position;
        // The screen is 800 by 480 pixels, and an element whose centre lies outside it cannot be
        // pressed.
        if (point.x < 0 || point.x > 800 || point.y < 0 || point.y > 480)
        {
            Console.WriteLine(name + " is off screen");
            return;
        }
        Input.mousePosition = point;
        Input.mouseHeld = true;
        Engine.Frame();
        // The release is handled as the next frame starts, as the engine's event system does.
        Input.mouseHeld = false;
        // The button and the top element are read after the press frame. A script that hid,
        // switched off or covered the element during that frame therefore stops the click, and the
        // reason is printed. TopAt takes the last match because All lists objects in draw order,
        // and only sized elements can cover: a button at x 750 that is 90 wide holds x 705 to 795.
        var button = go.GetComponent<Button>();
        var top = TopAt(point);
        if (!go.activeInHierarchy)
        {
            Console.WriteLine(name + " is not shown");
        }
        else if (button == null || !button.interactable)
        {
            Console.WriteLine(name + " is off");
        }
        else if (top != go)
        {
            Console.WriteLine(name + " is covered by " + top?.name);
        }
        else
        {
            button.onClick.Invoke();
        }
        // The second frame makes the release visible and lets the listeners' changes settle before
        // the next command.
        Engine.Frame();
    }

    private static void Drag(Vector3 from, Vector3 to, int frames)
    {
        // The target is found once, at the start point, so it is still driven if the pointer
        // leaves it. For example, (0, 0) to (100, 0) in 10 steps moves 10 pixels a frame and ends
        // exactly on to.
        var binding = TopAt(from)?.GetComponent<DragBinding>();
        Input.mousePosition = from;
        Input.mouseHeld = true;
        Engine.Frame();
        for (var i = 1; i <= frames; i++)
        {
            Input.mousePosition = from + (to - from) * ((float)i / frames);
            Engine.Frame();
            binding?.drag();
        }
        Input.mouseHeld = false;
        Engine.Frame();
    }

    /// <summary>
    /// Colours match on r, g and b exactly, and alpha is ignored. With no match, FirstOrDefault
    /// gives the default tuple, whose name is null, so the colour's own text is used.
    /// </summary>
    private static string Name(Color c) =>
        Scenes.Palette.FirstOrDefault(p => p.color.r == c.r && p.color.g == c.g && p.color.b == c.b).name ?? c.ToString();

    /// <summary>The screen as text: a line for each active element, tank, part with a colour, bullet and camera.</summary>
    private static void Show()
    {
        foreach (var go in Engine.All().Where(go => go.activeInHierarchy))
        {
            var parts = new List<string>();
            if (go.GetComponent<Text>() is Text text) parts.Add("\"" + text.text.Replace("\n", " ") + "\"");
            if (go.GetComponent<Selectable>() is Selectable selectable) parts.Add(selectable.interactable ? "on" : "off");
            if (go.GetComponent<Slider>() is Slider slider) parts.Add("= " + slider.value);
            if (go.GetComponent<InputField>() is InputField field) parts.Add("\"" + field.text + "\"");
            if (go.GetComponent<Image>() is Image image) parts.Add(Name(image.color));
            if (go.GetComponent<Renderer>() is Renderer renderer) parts.Add(Name(renderer.material.color));
            if (go.GetComponent<TankGlowParts>() != null) parts.Add("glow " + Name(go.GetComponent<Renderer>().material.GetColor("_MKGlowColor")));
            // Angles print with at most one decimal. The turret's yaw is its world yaw, so it
            // includes the hull's turn.
            if (go.GetComponent<TankScript>() is TankScript tank) parts.Add($"{Name(tank.color)} health {tank.health} hull {go.transform.eulerAngles.y:0.#} turret {go.transform.Find("Turret").eulerAngles.y:0.#}");
            if (go.GetComponent<Camera>() != null) parts.Add($"camera yaw {go.transform.eulerAngles.y:0.#}");
            if (go.tag == "Bullet") parts.Add("bullet");
            if (parts.Count > 0)
            {
                Console.WriteLine($"{go.name} {string.Join(" ", parts)} at {go.transform.position}");
            }
        }
    }
}
