/*
 * Builds a vertical list of toggle rows cloned from Template under this object, placing each row
 * spacing units below the previous one. Toggles holds the live rows in display order, and count
 * only numbers the default labels. Start replaces Toggles with an empty list, so any entries
 * assigned in the inspector are dropped.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemList : MonoBehaviour
{
    public GameObject Template;
    public List<Toggle> Toggles;
    public int limit;
    public float spacing;

    private int count;

    // Start is called before the first frame update
    void Start()
    {
        count = 0;
        Toggles = new List<Toggle>();
    }

    public void AddItem()
    {
            // A limit of -1 means there is no cap; otherwise the limit counts the rows now in
            // Toggles. For example, with limit 3 and 3 rows, the call only logs.
            if (limit!=-1 && Toggles.Count < limit || limit==-1)
            {
                count++;
                GameObject NewItem = Instantiate(Template, transform);
                Toggles.Add(NewItem.GetComponent<Toggle>());

                //Prettify the list
                NewItem.SetActive(true);
                NewItem.transform.GetChild(1).GetComponent<Text>().text = "Enemy Group " + count;
                // Position uses the new list size, so the first row sits at -spacing and the third
                // at -3*spacing.
                NewItem.transform.localPosition = new Vector3(0, -spacing * Toggles.Count, 0);
            }
            else
            {
                Debug.Log("Item List Full");
            }
    }

    public void AddItem(string itemName)
    {
            if (limit != -1 && Toggles.Count < limit || limit == -1)
            {
                count++;
                GameObject NewItem = Instantiate(Template, transform);
                Toggles.Add(NewItem.GetComponent<Toggle>());

                NewItem.SetActive(true);
                NewItem.transform.GetChild(1).GetComponent<Text>().text = itemName;
                NewItem.transform.localPosition = new Vector3(0, -spacing * Toggles.Count, 0);
            }
            else
            {
                Debug.Log("Item List Full");
            }
    }

    public void RemoveItem()//Removes highlighted item from the list
    {
        int storedCount = Toggles.Count;
        bool flag = false;
        // Only the first toggled-on row is removed. Lowering i and storedCount keeps the loop on
        // the row that slid into the freed slot. For example, removing index 1 of 4 moves the old
        // rows 2 and 3 to -2*spacing and -3*spacing.
        for (int i=0; i<storedCount; i++)
        {
            Toggle curItem = Toggles[i];
            if (flag)
            {
                curItem.transform.localPosition = new Vector3(0, -spacing * (i + 1), 0);//Redo positions of each remaining item
            }
            if(curItem.isOn && !flag)//Remove the selected item
            {
                Toggles.Remove(curItem);
                Destroy(curItem.gameObject);
                i--;
                storedCount--;
                flag = true;
            }
        }
    }

    public void RemoveAllItems()//Clears the whole list
    {
        foreach (Toggle i in Toggles)
        {
            Destroy(i.gameObject);
        }
        Toggles = new List<Toggle>();
        count = 0;
    }

    public int CurrentlySelected()//Returns index of the current option selected
    {
        bool flag = false;
        int i;
        // The first toggle that is on wins; an empty list gives -1.
        for (i=0;i<Toggles.Count;i++)
        {
            if (Toggles[i].isOn)
            {
                flag = true;
                break;
            }
        }

        if (flag)//is something selected
        {
            return i;
        }
        else
        {
            return -1;
        }
    }
}
