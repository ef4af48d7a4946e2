/*
 * Gives a Selectable a list of navigation candidates for each direction, scrolls a Scrollbar to a
 * set value when it is selected, and shows description text for dropdown options.
 * UISelectableAdvanced keeps its Selectable's explicit navigation empty between moves. On each
 * move it fills every direction with the first active candidate, selects the one for the move's
 * direction, then empties the links again. AddSelectable and RemoveSelectable edit those candidate
 * arrays at run time. DropdownDescription writes the list entry at the dropdown's current value
 * into a child Text named "Description". ModeDescriptor overrides that to show the current game
 * mode's description instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UISelectableAdvanced : MonoBehaviour, IMoveHandler, ISelectHandler
{
    public bool autoFind = false;
    /// <summary>
    /// Each array is in priority order: the first entry that is active and enabled becomes the
    /// target for that direction.
    /// </summary>
    public Selectable[] up;
    public Selectable[] down;
    public Selectable[] left;
    public Selectable[] right;

    public Selectable instance;
    [Space(25)]
    public Scrollbar scrollbar;
    /// <summary>
    /// Scrollbar value applied on select, clamped to [0, 1].
    /// </summary>
    public float scrollVal;

    private void Start()
    {
        instance = GetComponent<Selectable>();
        Navigation nav = instance.navigation;
        nav.mode = Navigation.Mode.Explicit;
        // Clearing here sets Explicit mode with no targets, so the Selectable has no navigation
        // links until a move arrives.
        SetNavParameters(false);
    }

    public void OnMove(AxisEventData eventData)
    {
        MoveDirection dir = eventData.moveDir;
        // Links are filled just before the move so that candidates activated or deactivated since
        // the last move are taken into account.
        SetNavParameters();
        Navigation nav = instance.navigation;
        switch (dir)
        {
            case MoveDirection.Up:
                // If no candidate in a direction is active, that link keeps the null it was given
                // when the links were last cleared, so the move does nothing.
                if (nav.selectOnUp != null)
                {
                    nav.selectOnUp.Select();
                }
                break;
            case MoveDirection.Down:
                if (nav.selectOnDown != null)
                {
                    nav.selectOnDown.Select();
                }
                break;
            case MoveDirection.Left:
                if (nav.selectOnLeft != null)
                {
                    nav.selectOnLeft.Select();
                }
                break;
            case MoveDirection.Right:
                if (nav.selectOnRight != null)
                {
                    nav.selectOnRight.Select();
                }
                break;
        }

        // The links are emptied again after the move, which keeps them empty between moves.
        SetNavParameters(false);
    }

    /// <summary>
    /// val = true fills the four links from the arrays; val = false clears all four. In both cases
    /// the changed struct is written back to instance.navigation.
    /// </summary>
    private void SetNavParameters(bool val = true)
    {
        Navigation nav = instance.navigation;
        nav.mode = Navigation.Mode.Explicit;

        if (val)
        {
            //Select Up
            if (up != null)
            {
                foreach (Selectable sel in up)
                {
                    // IsActive is true only for a Selectable that is active and enabled, so hidden
                    // menu items are passed over.
                    if (sel.IsActive())
                    {
                        nav.selectOnUp = sel;
                        break;
                    }
                }
            }

            //Select Down
            if (down != null)
            {
                foreach (Selectable sel in down)
                {
                    if (sel.IsActive())
                    {
                        nav.selectOnDown = sel;
                        break;
                    }
                }
            }

            //Select Left
            if (left != null)
            {
                foreach (Selectable sel in left)
                {
                    if (sel.IsActive())
                    {
                        nav.selectOnLeft = sel;
                        break;
                    }
                }
            }

            //Select Right
            if (right != null)
            {
                foreach (Selectable sel in right)
                {
                    if (sel.IsActive())
                    {
                        nav.selectOnRight = sel;
                        break;
                    }
                }
            }
            instance.navigation = nav;
        }
        else
        {
            nav.selectOnUp = null;
            nav.selectOnDown = null;
            nav.selectOnLeft = null;
            nav.selectOnRight = null;
            instance.navigation = nav;
        }
    }

    void ISelectHandler.OnSelect(BaseEventData eventData)
    {
        ScrollOver(scrollVal);
    }

    public void ScrollOver(float val)
    {
        if (scrollbar != null)
        {
            // A value outside the range is clamped; for example, scrollVal = 1.3 sets the
            // scrollbar to 1.
            scrollbar.value = Mathf.Clamp(val, 0, 1f);
        }
    }

    public void AddSelectable(Selectable sel, MoveDirection dir)
    {
        // For a direction other than the four handled, newArray stays empty and neither switch
        // changes anything.
        Selectable[] newArray = new Selectable[0];
        switch (dir)
        {
            case MoveDirection.Up:
                newArray = new Selectable[up.Length + 1];
                up.CopyTo(newArray, 0);
                break;
            case MoveDirection.Down:
                newArray = new Selectable[down.Length + 1];
                down.CopyTo(newArray, 0);
                break;
            case MoveDirection.Left:
                newArray = new Selectable[left.Length + 1];
                left.CopyTo(newArray, 0);
                break;
            case MoveDirection.Right:
                newArray = new Selectable[right.Length + 1];
                right.CopyTo(newArray, 0);
                break;
        }

        if (newArray.Length != 0)
        {
            // The new entry goes at the end, so it has the lowest priority in the first-active
            // search.
            newArray[newArray.Length - 1] = sel;
        }

        switch (dir)
        {
            case MoveDirection.Up:
                up = new Selectable[newArray.Length];
                newArray.CopyTo(up, 0);
                break;
            case MoveDirection.Down:
                down = new Selectable[newArray.Length];
                newArray.CopyTo(down, 0);
                break;
            case MoveDirection.Left:
                left = new Selectable[newArray.Length];
                newArray.CopyTo(left, 0);
                break;
            case MoveDirection.Right:
                right = new Selectable[newArray.Length];
                newArray.CopyTo(right, 0);
                break;
        }
    }

    public void RemoveSelectable(Selectable sel, MoveDirection dir)
    {
        Selectable[] newArray = new Selectable[0];
        switch (dir)
        {
            case MoveDirection.Up:
                // Every entry equal to sel is removed, so duplicates go too, and the array shrinks
                // by that many.
                newArray = Array.FindAll(up, s => s != sel);
                up = new Selectable[newArray.Length];
                newArray.CopyTo(up, 0);
                break;
            case MoveDirection.Down:
                newArray = Array.FindAll(down, s => s != sel);
                down = new Selectable[newArray.Length];
                newArray.CopyTo(down, 0);
                break;

            case MoveDirection.Left:
                newArray = Array.FindAll(left, s => s != sel);
                left = new Selectable[newArray.Length];
                newArray.CopyTo(left, 0);
                break;
            case MoveDirection.Right:
                newArray = Array.FindAll(right, s => s != sel);
                right = new Selectable[newArray.Length];
                newArray.CopyTo(right, 0);
                break;
        }
    }
}


public class DropdownDescription : MonoBehaviour
{
    public Dropdown instance;
    public Text description;
    public List<string> descriptionList;

    void Start()
    {
        instance = GetComponent<Dropdown>();
        // Expects a child object named "Description" with a Text component.
        description = instance.transform.Find("Description").GetComponent<Text>();
        SetDescription();
    }

    public void SetDescriptionList(List<string> newList)
    {
        // The list is copied, so later changes to newList do not affect it. SetDescription must be
        // called afterwards to refresh the shown text.
        descriptionList = new List<string>(newList);
    }

    public virtual void SetDescription()
    {
        if (description != null)
            if (descriptionList != null)
                if (descriptionList.Count != 0)
                    description.text = descriptionList[instance.value];
    }
}

public class ModeDescriptor : DropdownDescription
{
    public SaveSystem saveSystem;

    public override void SetDescription()
    {
        // The first SaveSystem found in the scene is cached, so the search runs at most once while
        // one is found.
        if (saveSystem == null)
        {
            saveSystem = FindObjectOfType<SaveSystem>();
        }
        if (saveSystem.currentGameMode != null && description != null)
        {
            // Shows the current game mode's description field; the description list from the base
            // class is not used.
            description.text = saveSystem.currentGameMode.description;
        }
        if (saveSystem.currentGameMode == null)
        {
            // With no current game mode, the text is emptied.
            description.text = "";
        }
    }
}
