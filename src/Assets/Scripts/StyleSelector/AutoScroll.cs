/*
 * Keeps an open Dropdown's scrollbar following the selected item: Start attaches a SelectHandler
 * linked back to this script to the list's template item, and Scroll maps the selected item's
 * position to a scrollbar value.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

public class AutoScroll : MonoBehaviour
{
    private Dropdown dropdown;
    private int len;
    
    void Start()
    {
        dropdown = GetComponent<Dropdown>();
        len = dropdown.options.Count - 1;

        GameObject templateItem = transform.GetChild(2).GetChild(0).GetChild(0).GetChild(0).gameObject;
        templateItem.AddComponent<SelectHandler>().autoScrollScript = this;
        
    }

    public void Scroll()
    {
        len = dropdown.options.Count - 1;
        int index = GetSelectedOptionIndex();
        // Example: 5 options give len 4, and the item at index 1 gives div 0.25 and a scrollbar
        // value of 0.75, with 1 at the top.
        float div = len > 0 ? (float)index / len : 0;
        
        if (index != -1)
        {
            SetScrollBarValue(1 - div);
        }
    }

    public float GetScrollBarValue()
    {
        Transform TheDropdownList = transform.Find("Dropdown List");
        if (TheDropdownList != null)
        {
            Scrollbar sb = TheDropdownList.GetChild(1).GetComponent<Scrollbar>();
            return sb.value;
        }
        // -1 is returned when no "Dropdown List" child exists.
        return -1;
    }

    public void SetScrollBarValue(float val)
    {
        Transform TheDropdownList = transform.Find("Dropdown List");
        if (TheDropdownList != null)
        {
            Scrollbar sb = TheDropdownList.GetChild(1).GetComponent<Scrollbar>();
            sb.value = val;
        }
            
    }

    private int GetSelectedOptionIndex()
    {
        int index = -1;
        Transform TheDropDownList = transform.Find("Dropdown List");
        if (TheDropDownList != null)
        {
            
            // Counting starts at -1, so the first child returns -1 and the second returns 0,
            // matching option 0.
            foreach (Transform child in TheDropDownList.GetChild(0).GetChild(0))
            {
                if (child.gameObject == EventSystem.current.currentSelectedGameObject)
                {
                    return index;
                }
                index++;
            }
        }
        return -1;
    }
}
