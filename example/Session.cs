/*
 * Drives the game from typed lines. Start restores every writable static field of the game to the
 * value captured on the first run, resets the engine, registers the scenes and loads Home. Do
 * splits each line and turns it into simulated input or a direct method call. Press, Tap and Drag
 * locate objects through Find and Collect, act through reflection or SendMessage, and then call
 * Settle so the input's frames run before the next command. Show and Board print the live state,
 * and invocation, format, cast and overflow errors are returned as text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's input: a fresh game on the example's scenes, and the typed commands a player gives.
/// </summary>
public static class Session
{
    /// <summary>
    /// Filled once per process, the first time Start runs. Each entry maps one writable static
    /// field to its value at that moment.
    /// </summary>
    private static Dictionary<FieldInfo, object> initialStatics;

    /// <summary>
    /// Starts the game afresh in this process: the game's static fields go back to their first
    /// values, the engine is emptied, and Home loads as Unity's first scene.
    /// </summary>
    public static void Start(string prefsPath, string dataPath)
    {
        // The static fields are restored first, so that Register, which reads
        // Controller.themesName, sees the restored value.
        ResetStatics();
        Player.Reset();
        PlayerPrefs.path = prefsPath;
        Application.dataPath = dataPath;
        Scenes.Register();
        Player.LoadNow("Home");
        Settle();
    }

    private static void ResetStatics()
    {
        if (initialStatics == null)
        {
            initialStatics = new Dictionary<FieldInfo, object>();
            // Types with open generic parameters are skipped, because the static fields of an open
            // generic type cannot be read.
            foreach (Type type in typeof(Controller).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // Const and readonly fields are left out and are never written back.
                    if (!field.IsLiteral && !field.IsInitOnly)
                    {
                        object value = field.GetValue(null);
                        // Arrays are stored as shallow clones, so writes into a live array during
                        // play do not change the saved copy. Element objects are still shared
                        // between the copy and the live array.
                        initialStatics[field] = value is Array array ? array.Clone() : value;
                    }
                }
            }
        }
        foreach (KeyValuePair<FieldInfo, object> entry in initialStatics)
        {
            // Each restore hands out a fresh clone, so the saved array stays as it was captured
            // for every later Start.
            entry.Key.SetValue(null, entry.Value is Array array ? array.Clone() : entry.Value);
        }
        // These three are reset separately after the field restore.
        Firebase.Analytics.FirebaseAnalytics.events.Clear();
        AndroidJavaObject.Reset();
        Ads.main = null;
    }

    /// <summary>
    /// Runs one typed command and returns what it prints.
    /// </summary>
    public static string Do(string command)
    {
        // A null separator splits on any whitespace, and RemoveEmptyEntries drops the empty
        // pieces. For example, "press  Home  Sound" yields three words.
        string[] words = command.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return "";
        }
        try
        {
            switch (words[0])
            {
                case "press":
                    // The fourth word, when present, is the single argument; any words after it
                    // are ignored.
                    return words.Length < 3 ? "usage: press OBJECT METHOD [ARG]" : Press(words[1], words[2], words.Length > 3 ? words[3] : null);
                case "drag":
                    return Drag(words.Skip(1).ToArray());
                case "tap":
                    return words.Length < 2 ? "usage: tap OBJECT" : Tap(words[1]);
                case "back":
                    Input.PressKey(KeyCode.Escape);
                    Settle();
                    return "";
                case "wait":
                    float seconds;
                    // The invariant culture reads "0.5" the same way whatever the system's locale
                    // is.
                    if (words.Length < 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    {
                        return "usage: wait SECONDS";
                    }
                    Player.Run(seconds);
                    return "";
                case "show":
                    return Show();
                default:
                    return "unknown command: " + words[0];
            }
        }
        catch (TargetInvocationException e)
        {
            // Invoke wraps the called method's exception, so the inner exception's message is the
            // one reported.
            return "error: " + e.InnerException.Message;
        }
        catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
        {
            // These come mostly from Convert.ChangeType in Press. For example, "abc" passed to an
            // int parameter raises a FormatException.
            return "bad argument: " + e.Message;
        }
    }

    /// <summary>
    /// One frame, and one more after a scene load, so the new scene has started before the next
    /// command.
    /// </summary>
    private static void Settle()
    {
        string scene = Player.SceneName;
        Player.Step();
        // The second step runs only when the first step changed the scene.
        if (Player.SceneName != scene)
        {
            Player.Step();
        }
    }

    /// <summary>
    /// The scene object of that name (a clone answers to its prefab's name): the newest active
    /// one first, else an inactive one.
    /// </summary>
    public static GameObject Find(string name)
    {
        // All objects are collected in Collect's order. The last active match is taken; if there
        // is none, every match is inactive and the first of them is returned.
        List<GameObject> all = new List<GameObject>();
        foreach (GameObject root in Player.Roots)
        {
            Collect(root.transform, all);
        }
        Func<GameObject, bool> named = g => g.name == name || g.name == name + "(Clone)";
        return all.LastOrDefault(g => named(g) && g.activeInHierarchy) ?? all.FirstOrDefault(named);
    }

    /// <summary>
    /// Depth first, parent before its children, and children in index order.
    /// </summary>
    private static void Collect(Transform t, List<GameObject> all)
    {
        all.Add(t.gameObject);
        for (int i = 0; i < t.childCount; i++)
        {
            Collect(t.GetChild(i), all);
        }
    }

    private static string Press(string objectName, string method, string arg)
    {
        GameObject go = Find(objectName);
        if (go == null)
        {
            return "no object " + objectName;
        }
        // SetActive is handled directly instead of through reflection. Any argument other than
        // "false", including no argument at all, activates the object.
        if (method == "SetActive")
        {
            go.SetActive(arg != "false");
            Settle();
            return "";
        }
        // Only direct children are checked. A direct child named like the method that is itself
        // inactive counts as a hidden button, and nothing is called.
        for (int i = 0; i < go.transform.childCount; i++)
        {
            GameObject child = go.transform.GetChild(i).gameObject;
            if (child.name == method && !child.activeSelf)
            {
                return method + " is hidden";
            }
        }
        // A popup's own button comes before the back-stack Escape that every popup carries.
        foreach (Component component in go.GetComponents<Component>().OrderBy(c => c is EscapeController))
        {
            // GetMethods includes inherited public methods. The one chosen must take no parameter
            // when no argument was typed, or exactly one parameter when one was.
            MethodInfo info = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == (arg == null ? 0 : 1));
            if (info != null)
            {
                // The text is converted to the parameter's type, so "3" becomes 3 for an int
                // parameter. A type that cannot be converted raises InvalidCastException, which Do
                // reports.
                object[] parameters = arg == null ? new object[0] : new[] { Convert.ChangeType(arg, info.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
                info.Invoke(component, parameters);
                Settle();
                return "";
            }
        }
        return objectName + " has no button " + method;
    }

    /// <summary>
    /// Press on the first cell, move the pointer over each next one, release on the last.
    /// </summary>
    private static string Drag(string[] cells)
    {
        if (GameController.main == null || GameController.main.dots == null)
        {
            return "no board here";
        }
        List<Dot> path = new List<Dot>();
        foreach (string cell in cells)
        {
            // A cell such as "2,3" gives x = 2 and y = 3. It is checked against the matrix bounds
            // before dots is indexed.
            string[] xy = cell.Split(',');
            int x, y;
            if (xy.Length != 2 || !int.TryParse(xy[0], out x) || !int.TryParse(xy[1], out y)
                || x < 0 || y < 0 || x >= GameController.main.spots.LengthX || y >= GameController.main.spots.LengthY)
            {
                return "no cell " + cell;
            }
            Dot dot = GameController.main.dots[x, y];
            // Every cell is checked before any input is sent, so one bad cell ends the command
            // with the board untouched.
            if (dot == null || !dot.gameObject.activeInHierarchy)
            {
                return "no dot at " + cell;
            }
            path.Add(dot);
        }
        if (path.Count == 0)
        {
            return "usage: drag X,Y X,Y ...";
        }
        // The button is held for the whole drag, and OnMouseDown on the first dot happens in its
        // own frame.
        Input.SetMouseButton(0, true);
        path[0].SendMessage("OnMouseDown");
        Settle();
        for (int i = 1; i < path.Count; i++)
        {
            // Each step leaves the previous dot and enters the next one, then runs a frame.
            path[i - 1].SendMessage("OnMouseExit");
            path[i].SendMessage("OnMouseEnter");
            Settle();
        }
        Dot last = path[path.Count - 1];
        // The last dot is entered again and the button is released during the frame that follows.
        // OnMouseExit comes only after that frame, so a one-cell drag is simply press, enter and
        // release on the same dot.
        last.SendMessage("OnMouseEnter");
        Input.SetMouseButton(0, false);
        Settle();
        last.SendMessage("OnMouseExit");
        return "";
    }

    private static string Tap(string objectName)
    {
        GameObject go = Find(objectName);
        if (go == null || go.GetComponent<ButtonOnCamera>() == null)
        {
            return "no button " + objectName;
        }
        // One touch with finger 0 is present for the down and up messages. touchCount is set back
        // to 0 before Settle, so the frame that follows sees no touch.
        Input.touches = new[] { new Touch { fingerId = 0 } };
        Input.touchCount = 1;
        go.SendMessage("OnMouseDown");
        go.SendMessage("OnMouseUp");
        Input.touchCount = 0;
        Settle();
        return "";
    }

    /// <summary>
    /// What the screen holds: the scene, open popups, saved counts and settings, the map's level
    /// buttons, a gift, the win stars, visible texts and, on a level, the board.
    /// </summary>
    public static string Show()
    {
        StringBuilder s = new StringBuilder();
        s.AppendLine("scene: " + Player.SceneName);
        List<GameObject> all = new List<GameObject>();
        foreach (GameObject root in Player.Roots)
        {
            Collect(root.transform, all);
        }
        // Any active object that has an EscapeController is counted, which includes the Home
        // panels as well as popups. Clone suffixes are removed from the names.
        IEnumerable<string> popups = all.Where(g => g.activeInHierarchy && g.GetComponent<EscapeController>() != null).Select(g => g.name.Replace("(Clone)", ""));
        s.AppendLine("popups: " + string.Join(", ", popups));
        DataController data = DataController.main;
        // The search covers only the first three sources, the music tracks. The index of the first
        // one playing is printed, and -1 prints as none.
        int track = Array.FindIndex(Controller.main.GetComponents<AudioSource>(), 0, 3, a => a.isPlaying);
        s.AppendLine(string.Format("data: diamonds {0}, lives {1}, boosters {2} {3} {4} {5}, spins {6}, sound {7}, music {8}, track {9}", data.diamond, data.live, data.item1, data.item2, data.item3, data.item4, data.luckyWheel,
            PopupSetting.CheckSound() ? "on" : "off", PopupSetting.CheckMusic() ? "on" : "off", track < 0 ? "none" : track.ToString()));
        if (MapController.main != null)
        {
            foreach (ButtonOnCamera button in MapController.main.buttons)
            {
                s.AppendLine(button.name + ": " + (button.onClick == null ? "locked" : button.stars.Count(star => star.enabled) + " stars"));
            }
        }
        if (all.Any(g => g.activeInHierarchy && g.GetComponent<GifController>() != null))
        {
            s.AppendLine("gift: press Gift OnClick");
        }
        if (PopupButton.main != null)
        {
            // A win star counts only when its colour is exactly white.
            s.AppendLine("win stars: " + PopupButton.main.imgStars.Count(image => image.color == Color.white));
        }
        foreach (GameObject go in all.Where(g => g.activeInHierarchy))
        {
            Text text = go.GetComponent<Text>();
            if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
            {
                // Newlines are replaced with spaces, so each text takes one output line.
                s.AppendLine(go.name + ": " + text.text.Replace("\n", " "));
            }
        }
        if (GameController.main != null && GameController.main.spots != null && GameController.main.spots.spots != null)
        {
            s.Append(Board());
        }
        // TrimEnd removes the final line break so the output does not end with a blank line.
        return s.ToString().TrimEnd();
    }

    /// <summary>
    /// One row a line, top row first. Each cell: colour (B G P R W Y, 1 and 2 for hard items,
    /// . for a space, o for an empty cell), then | or - for a line dot or * for a dot raised by
    /// the hint or a pick, then # cage, an ice number or ~ cloud.
    /// </summary>
    public static string Board()
    {
        MatrixSpots m = GameController.main.spots;
        StringBuilder s = new StringBuilder();
        // Rows run from the highest y down, so the top of the board is printed first.
        for (int y = m.LengthY - 1; y >= 0; y--)
        {
            for (int x = 0; x < m.LengthX; x++)
            {
                // Each cell is three characters followed by a space.
                s.Append(Cell(m, x, y)).Append(' ');
            }
            s.AppendLine();
        }
        return s.ToString();
    }

    private static string Cell(MatrixSpots m, int x, int y)
    {
        const string letters = ".BGPRWYo12";
        // The cell's value is used as an index into letters. For example, a value of 1 gives B and
        // a value of 0 gives '.'.
        char colour = letters[(int)m.spots[x, y]];
        Dot dot = m.dots[x, y];
        bool shown = dot != null && dot.gameObject.activeInHierarchy;
        // A visible line dot shows | when vertical and - when not. Otherwise a visible dot whose x
        // scale is above its effect's root scale shows *, and anything else shows a space.
        char line = shown && dot.isLineDot ? (dot.isLineDotVertical ? '|' : '-') : shown && dot.transform.localScale.x > dot.dotEffect.rootScale.x ? '*' : ' ';
        char block = ' ';
        Cage cage = m.cages != null ? m.cages[x, y] : null;
        // Cloud wins over ice, and ice wins over cage. An ice number above 9 prints as '+'; for
        // example, a number of 3 prints 3 and a number of 12 prints +.
        if (m.clound != null && m.clound[x, y]) block = '~';
        else if (m.ice != null && m.ice[x, y] && cage != null) block = cage.number > 9 ? '+' : (char)('0' + cage.number);
        else if (m.cage != null && m.cage[x, y]) block = '#';
        // The leading empty string makes this string concatenation; adding two chars alone would
        // produce an int.
        return "" + colour + line + block;
    }
}
