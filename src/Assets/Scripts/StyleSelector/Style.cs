/*
 * Serializable colour records and named styles; a Style built with cap holds cap entries of
 * transparent black with emission on.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public struct SerializableColor
{
    public float r;
    public float g;
    public float b;
    public float a;
    public bool emission;
    /// <summary>
    /// With every default, the result is transparent black with emission set.
    /// </summary>
    public SerializableColor(float _r = 0f, float _g = 0f, float _b = 0f, float _a = 0f, bool _emission = true)
    {
        r = _r;
        g = _g;
        b = _b;
        a = _a;
        emission = _emission;
    }
}

[System.Serializable]
public struct Style
{
    public string name;
    public List<SerializableColor> colors;

    public Style(int cap)
    {
        name = "Default Name";
        colors = new List<SerializableColor>();
        for (int i = 0; i < cap; i++)
        {
            colors.Add(new SerializableColor(_emission: true));
        }
    }
}
