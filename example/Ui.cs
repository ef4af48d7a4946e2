/*
 * Creates each UI control as a tree of RectTransform objects under a given parent, through Node,
 * which every builder but Options calls for the control and for its named children. Where a
 * control has a starting value, its callback is attached only after that value is set, so building
 * the control does not fire it. Dropdown reuses Toggle and Scrollbar for its template, and Options
 * turns loose strings into the list Dropdown takes.
 */
using System;
using System.Collections.Generic;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// Builds the UI widgets of the scenes, laid out as Unity's default controls are
// (the child indexes MenuSystem and AutoScroll read), one control a line.
public static class Ui
{
    public static GameObject Node(string name, Transform parent, params Type[] types)
    {
        // The RectTransform is given at creation, so the object never has a plain Transform;
        // SetParent with false keeps the local values as they are instead of adjusting them to
        // hold the world position.
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        foreach (Type t in types)
            go.AddComponent(t);
        return go;
    }

    public static Text Label(string name, Transform parent, string text)
    {
        // The text sits on a child node of its own under parent, so a control's caption is one of
        // that control's children rather than a component on it.
        Text t = Node(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    // A panel with a title, inactive where it starts closed
    public static GameObject Panel(string name, Transform parent, bool open = true)
    {
        GameObject go = Node(name, parent, typeof(Image));
        // The title is added before SetActive, so a panel that starts closed still holds it as its
        // first child.
        Label(name + " Title", go.transform, name);
        go.SetActive(open);
        return go;
    }

    public static Button Button(string name, Transform parent, UnityAction onClick)
    {
        Button b = Node(name, parent, typeof(Image)).AddComponent<Button>();
        Label(name + " Text", b.transform, name);
        // A persistent listener belongs to the event's serialized data, unlike one added with
        // AddListener.
        UnityEventTools.AddPersistentListener(b.onClick, onClick);
        return b;
    }

    public static Toggle Toggle(string name, Transform parent, bool on, UnityAction<bool> onChange = null, ToggleGroup group = null)
    {
        Toggle t = Node(name, parent).AddComponent<Toggle>();
        Image bg = Node("Background", t.transform, typeof(Image)).GetComponent<Image>();
        t.graphic = Node("Checkmark", bg.transform, typeof(Image)).GetComponent<Image>();
        Label("Label", t.transform, name);
        // The state is set before the listener is attached, so the starting value does not call
        // onChange.
        t.isOn = on;
        t.group = group;
        if (onChange != null)
            UnityEventTools.AddPersistentListener(t.onValueChanged, onChange);
        return t;
    }

    public static T Slider<T>(string name, Transform parent, float min, float max, float value, bool whole, UnityAction<float> onChange = null) where T : Slider
    {
        GameObject go = Node(name, parent);
        Node("Background", go.transform, typeof(Image));
        Node("Fill", Node("Fill Area", go.transform).transform, typeof(Image));
        Label("Label", go.transform, name);
        T s = go.AddComponent<T>();
        s.minValue = min;
        s.maxValue = max;
        s.wholeNumbers = whole;
        // value is set after the range and wholeNumbers, so it is clamped and rounded against
        // them: min 0, max 10, whole, value 3.6 gives 4. Set first, it would be clamped to the
        // default 0..1 range. The listener comes afterwards, so this does not fire it.
        s.value = value;
        if (onChange != null)
            UnityEventTools.AddPersistentListener(s.onValueChanged, onChange);
        return s;
    }

    public static InputField Field(string name, Transform parent, string text, UnityAction<string> onChange = null)
    {
        InputField f = Node(name, parent, typeof(Image)).AddComponent<InputField>();
        Label("Placeholder", f.transform, name);
        // textComponent is set before text, so the starting text goes to that label, while the
        // Placeholder stays the first child.
        f.textComponent = Label(name + " Text", f.transform, text);
        f.text = text;
        if (onChange != null)
            UnityEventTools.AddPersistentListener(f.onValueChanged, onChange);
        return f;
    }

    public static Scrollbar Scrollbar(string name, Transform parent)
    {
        return Node(name, parent, typeof(Image)).AddComponent<Scrollbar>();
    }

    // Label, Arrow, Template (Viewport/Content/Item and a Scrollbar), as Unity's dropdown
    public static Dropdown Dropdown(string name, Transform parent, List<string> options, UnityAction<int> onChange = null)
    {
        GameObject go = Node(name, parent, typeof(Image));
        Text caption = Label("Label", go.transform, "");
        Node("Arrow", go.transform, typeof(Image));
        GameObject template = Node("Template", go.transform, typeof(Image));
        Transform content = Node("Content", Node("Viewport", template.transform).transform).transform;
        Toggle("Item", content, false);
        Scrollbar("Scrollbar", template.transform);
        // The template is inactive because it only serves as the pattern the open list is built
        // from.
        template.SetActive(false);
        Dropdown dd = go.AddComponent<Dropdown>();
        dd.captionText = caption;
        dd.template = (RectTransform)template.transform;
        // Options are added after captionText is set, so the caption can show the chosen option,
        // and onChange is attached afterwards, so this does not fire it.
        dd.AddOptions(options);
        if (onChange != null)
            UnityEventTools.AddPersistentListener(dd.onValueChanged, onChange);
        return dd;
    }

    public static List<string> Options(params string[] texts)
    {
        return new List<string>(texts);
    }
}
