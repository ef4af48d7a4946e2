/*
 * Reads commands one line at a time, drives Host's input and frames, and prints what changed on
 * screen. Run splits a line into a verb and the rest, then acts through Host or on a UI control
 * found by name. It then advances frames through Frames, which calls Report after each frame.
 * Report compares every Text and every panel in Scenes.panels with the state last recorded in
 * shown and open. SceneLoaded empties both dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Turns typed lines into the player's input, and tells what a player would see change.
public static class Commands
{
    /// <summary>
    /// Every printed line goes through this delegate, which writes to the console unless it is
    /// reassigned.
    /// </summary>
    public static Action<string> output = Console.WriteLine;
    /// <summary>
    /// Last text seen for each Text, read and updated by Report.
    /// </summary>
    static readonly Dictionary<Text, string> shown = new Dictionary<Text, string>();
    static readonly Dictionary<GameObject, bool> open = new Dictionary<GameObject, bool>();

    public const string Help = "press|hold|release PATH, mouse X Y, stick PATH X Y, click NAME, type NAME TEXT, choose NAME OPTION, slide NAME VALUE, wait SECONDS, records, quit";

    // Runs one line; false once the player quits
    public static bool Run(string line)
    {
        // Empty entries are dropped, so "  press   a" gives two words; blank lines and lines
        // starting with # do nothing and keep the loop running.
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#"))
            return true;
        // The rest keeps its inner spacing, so names with spaces reach Find and Named whole.
        string rest = w.Length > 1 ? line.Trim().Substring(w[0].Length).Trim() : "";
        switch (w[0])
        {
            case "press":
                Host.Press(rest);
                break;
            case "hold":
                Host.Hold(rest);
                break;
            case "release":
                Host.Release(rest);
                break;
            case "mouse":
                Host.SetMouse(new Vector2(Number(w[1]), Number(w[2])));
                break;
            case "stick":
                Host.SetStick(w[1], new Vector2(Number(w[2]), Number(w[3])));
                break;
            case "click":
                Click(Find<Selectable>(rest));
                break;
            case "type":
                InputField field = Named<InputField>(rest, out string text);
                field.text = text;
                field.onEndEdit.Invoke(text);
                break;
            case "choose":
                Dropdown dd = Named<Dropdown>(rest, out string option);
                // "choose Colour Style 3" matches the shown text and "choose Colour 2" falls back
                // to parsing, and both select index 2; text that matches no option and is not a
                // number throws, and Main prints the message.
                int index = dd.options.FindIndex(o => o.text == option);
                dd.value = index >= 0 ? index : int.Parse(option);
                break;
            case "slide":
                Named<Slider>(rest, out string value).value = Number(value);
                break;
            case "wait":
                Frames(Number(rest));
                return !Host.quitRequested;
            case "records":
                Records();
                return true;
            case "quit":
                return false;
            default:
                output("? " + Help);
                return true;
        }
        // For acting commands this works out to one frame, since ceil(1 - 0.001) = 1.
        Frames(Host.frameTime);
        return !Host.quitRequested;
    }

    // The records the save system keeps, mode by mode
    static void Records()
    {
        SaveSystem save = UnityEngine.Object.FindObjectOfType<SaveSystem>();
        // Type 0 pairs the default modes with row 0 of each saveData list, and type 1 pairs the
        // custom modes with row 1; a null mode list prints nothing.
        for (int type = 0; type < 2; type++)
        {
            List<GameMode> modes = type == 0 ? save.LoadAllDefaultModes() : save.LoadAllCustomModes();
            for (int i = 0; modes != null && i < modes.Count; i++)
                output(modes[i].name + ": high score " + save.saveData.highScoreList[type][i] + " (" + save.saveData.scoreDates[type][i]
                    + "), best time " + save.saveData.bestTimeList[type][i] + " s (" + save.saveData.timeDates[type][i] + ")");
        }
    }

    // The name is the longest run of first words that names a shown control
    static T Named<T>(string rest, out string value) where T : Component
    {
        string[] w = rest.Split(' ');
        // The loop tries the longest prefix first and always leaves at least one word for the
        // value: "Mode Name my mode" tries "Mode Name my", then "Mode Name", which returns the
        // field with value "my mode". A one-word rest never matches and throws.
        for (int k = w.Length - 1; k > 0; k--)
        {
            string name = string.Join(" ", w.Take(k));
            T found = UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name);
            if (found != null)
            {
                value = string.Join(" ", w.Skip(k));
                return found;
            }
        }
        throw new ArgumentException("Nothing like '" + rest + "' is shown");
    }

    static float Number(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    public static T Find<T>(string name) where T : Component
    {
        // An exact object name wins; only if none matches is a control whose child Text shows the
        // name accepted.
        T found = UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name)
            ?? UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.GetComponentsInChildren<Text>().Any(t => t.text == name));
        if (found == null)
            throw new ArgumentException("Nothing called '" + name + "' is shown");
        return found;
    }

    // A click selects the control, then presses a button or flips a toggle
    static void Click(Selectable s)
    {
        if (!s.interactable)
            return;
        s.Select();
        // A toggle flips, except that an on toggle in a group that disallows switching off stays
        // on.
        if (s is Button b)
            b.onClick.Invoke();
        else if (s is Toggle t)
            t.isOn = !t.isOn || (t.group != null && !t.group.allowSwitchOff);
        else if (s is Dropdown d)
            d.Show();
    }

    public static void Frames(float seconds)
    {
        // With a frame time of 0.1, wait 0.35 gives ceil(3.499) = 4 frames; the 0.001 keeps a
        // float quotient like 3.0000002 from adding a frame.
        int n = Math.Max(1, Mathf.CeilToInt(seconds / Host.frameTime - 0.001f));
        for (int i = 0; i < n && !Host.quitRequested; i++)
        {
            Host.Frame();
            Report();
        }
    }

    // Texts that changed, panels opened or closed (Debug.Log writes its own lines)
    public static void Report()
    {
        foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            // A Text not seen before counts as changed, so its first appearance is printed.
            if (!shown.TryGetValue(t, out string before) || before != t.text)
                output(t.name + ": " + t.text);
            shown[t] = t.text;
        }
        foreach (GameObject panel in Scenes.panels.ToArray())
        {
            bool now = panel != null && panel.activeInHierarchy;
            // A panel's first sighting is stored silently; only later changes print.
            if (open.TryGetValue(panel, out bool was) && was != now)
                output("[" + panel.name + (now ? " opens]" : " closes]"));
            open[panel] = now;
        }
    }

    // A new scene: what is shown now counts as seen
    public static void SceneLoaded(int scene)
    {
        output("-- scene " + scene + (scene == 0 ? " (title)" : " (level)") + " --");
        // With both empty, the next Report prints every Text in the scene and records panel states
        // without announcing them.
        shown.Clear();
        open.Clear();
    }
}
