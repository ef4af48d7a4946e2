using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StyleSelector : MonoBehaviour
{
    public Dropdown dropdown;
    public SaveSystem saveSystem;

    public Material[] matList;

    public List<Style> styleList; //All styles. Styles defaults included since they are stored in savedata
    public Style currentStyle;//use this to pull data for colors

    public int capacity = 13;

    void Start()
    {
        List<Style> styles = saveSystem.LoadStyles();//Fill the styles with already stored styles, or give an empty list
        if (styles != null)//Lists must be set through the constructor, list should never be null
        {
            styleList = new List<Style>(styles);
        }
        else
        {
            styleList = new List<Style>();
        }
        FillDropdown();
        ChangeStyle();
    }

    public void ChangeStyle()//Sets the material colors to the current selected style
    {
        if (styleList.Count != 0 && dropdown.value<styleList.Count)
        {
            currentStyle = styleList[dropdown.value];
            ApplyToAllMaterials();
        }
    }

    public void FillDropdown()//Adds the style names to the dropdown 
    {
        dropdown.ClearOptions();
        List<string> optionName = new List<string>();
        if (styleList != null)
        {
            if (styleList.Count != 0)
            {
                foreach (Style style in styleList)
                {
                    optionName.Add(style.name);
                }
            }
            else
            {
                optionName.Add("Nothing here...");
            }
        }
        else
        {
            styleList = new List<Style>();
            optionName.Add("Nothing here...");
        }
        dropdown.AddOptions(optionName);
    }

    public void ApplyToAllMaterials()//Goes through each material preset to a Style
    {
        if (matList.Length != this.capacity)
        {
            Debug.Log("Check The Lengths Of Material List and Styles List");
            return;
        }
        for(int i=0;i<capacity;i++)
        {
            ColorToMaterial(matList[i], StyleEditor.ToColor(styleList[dropdown.value].colors[i]), styleList[dropdown.value].colors[i].emission);
        }
    }

    private void ColorToMaterial(Material m, Color albedo, bool enableEmission)//Sets the specific color properties
    {
        m.SetColor("_Color",albedo);
        if(m.HasProperty("_EmissionColor"))
        {
            if(enableEmission)
            {
                m.SetColor("_EmissionColor", albedo);
            }
            else
            {
                m.SetColor("_EmissionColor", new Color(0, 0, 0, 0));
            }
        }
    }
}
