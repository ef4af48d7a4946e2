/*
 * Edits the color styles held by a StyleSelector through one working copy, tempStyle, which stores
 * Unity Colors for inspector editing. LoadStyle copies the selected Style into it, and SaveChanges
 * writes it back over that entry, or appends it when the list is empty or null. AddStyle appends
 * it, and RemoveStyle deletes the selected entry; each list change refills the dropdown.
 * SaveToFile and LoadFromFile pass the whole list through the selector's SaveSystem. Conversions
 * walk styleSelector.capacity colors, so both sides need at least that many.
 */
using System.Collections.Generic;
using UnityEngine;

public class StyleEditor : MonoBehaviour
{
    public StyleSelector styleSelector;
    public StylePicker tempStyle;
    

    void Start()
    {
        tempStyle = new StylePicker(styleSelector.capacity);
    }

    private Style StylePickerToStyle(StylePicker sp)
    {
        Style tempStyle = new Style(styleSelector.capacity);
        tempStyle.name = sp.name;
        for (int i = 0; i < styleSelector.capacity; i++)
        {
            tempStyle.colors[i] = ToSerializableColor(sp.colors[i]);
        }
        return tempStyle;
    }

    private StylePicker StyleToStylePicker(Style s)
    {
        StylePicker tempStyle = new StylePicker(styleSelector.capacity);
        tempStyle.name = s.name;
        for (int i = 0; i < styleSelector.capacity; i++)
        {
            tempStyle.colors[i] = ToColor(s.colors[i]);
        }
        return tempStyle;

    }

    public static Color ToColor(SerializableColor sc)
    {
        return new Color(sc.r, sc.g, sc.b, sc.a);
    }

    public static SerializableColor ToSerializableColor(Color c)
    {
        // A color is flagged as emissive when any channel exceeds 1, which only HDR colors do; for
        // example, (2, 0.5, 0.5) is stored as emissive.
        bool emission = (c.maxColorComponent > 1) ? true : false;
        return new SerializableColor(c.r, c.g, c.b, c.a, emission);
    }

    public void LoadStyle()
    {
        if (styleSelector.styleList.Count != 0)
        {
            tempStyle = StyleToStylePicker(styleSelector.styleList[styleSelector.dropdown.value]);
        }
    }

    public void SaveChanges()
    {
        if (styleSelector.styleList != null)
        {
            if (styleSelector.styleList.Count != 0)
            {
                styleSelector.styleList[styleSelector.dropdown.value] = StylePickerToStyle(tempStyle);
            }
            else
            {
                styleSelector.styleList.Add(StylePickerToStyle(tempStyle));
            }

        }
        else
        {
            styleSelector.styleList = new List<Style>();
            styleSelector.styleList.Add(StylePickerToStyle(tempStyle));
        }
        // The index is saved before FillDropdown and restored after it, so the edited entry stays
        // selected.
        int val = styleSelector.dropdown.value;
        styleSelector.FillDropdown();
        styleSelector.dropdown.value = val;
    }

    public void AddStyle()
    {
        styleSelector.styleList.Add(StylePickerToStyle(tempStyle));
        styleSelector.FillDropdown();
        styleSelector.dropdown.value = styleSelector.dropdown.options.Count - 1;
    }
    
    public void RemoveStyle()
    {
        if (styleSelector.styleList.Count > 0)
        {
            styleSelector.styleList.RemoveAt(styleSelector.dropdown.value);
            // Selection moves to the previous entry; removing index 2 selects 1, while removing
            // index 0 leaves whatever FillDropdown sets.
            int val = styleSelector.dropdown.value - 1;
            styleSelector.FillDropdown();
            if (val >= 0)
            {
                styleSelector.dropdown.value = val;
            }
        }
    }

    public void SaveToFile()
    {
        styleSelector.saveSystem.SaveStyles(styleSelector.styleList);
    }

    public void LoadFromFile()
    {
        styleSelector.styleList = styleSelector.saveSystem.LoadStyles();

        if (styleSelector.styleList == null)
        {
            styleSelector.styleList = new List<Style>();
        }

        styleSelector.FillDropdown();
    }

    [System.Serializable]
    public struct StylePicker
    {
        public string name;
        /// <summary>
        /// Shows an HDR picker with alpha, so channels above 1 can be chosen and later stored as
        /// emissive.
        /// </summary>
        [ColorUsageAttribute(true, true)]
        public List<Color> colors;

        public StylePicker(int cap)
        {
            name = "Default Name";
            colors = new List<Color>();
            for (int i = 0; i < cap; i++)
            {
                colors.Add(new Color());
            }
        }
    }
}
