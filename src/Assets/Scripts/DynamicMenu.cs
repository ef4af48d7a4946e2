/*
 * Fades groups of UI elements in and out as submenus open and close, and moves keyboard or
 * controller selection to match. MenuSystem keeps parentButtons and subMenus as parallel arrays:
 * the position of a button name in parentButtons picks the submenu at the same position. That
 * position is stored in the shared index field, which each animation coroutine reads once when it
 * starts. Children tagged "Menu" or "IgnoreSelectable" are left out of the fades, and
 * DynamicMenuItem.SetIgnore moves an object into or out of that tag. Each coroutine sorts the
 * children into control kinds, then every frame drives the alpha of each kind's images and texts
 * through the lerp helpers, staggered by child position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DynamicMenuItem : MonoBehaviour
{
    public bool invert = false;
    bool ignore;
    public void SetIgnore(bool val)
        {
        // invert flips the meaning of val: with invert set, SetIgnore(false) marks the object
        // ignored and SetIgnore(true) clears it.
        ignore = invert ? !val : val;
        // MenuSystem reads this tag when it gathers children to fade. Clearing sets "Untagged", so
        // any other tag the object had before is lost after the first call.
        tag = ignore ? "IgnoreSelectable" : "Untagged";
    }
}

public class MenuSystem : MonoBehaviour
{
    public GameObject menu;
    /// <summary>
    /// Entry i names the button that opens subMenus[i], so both arrays must be in the same order,
    /// and subMenus must be at least as long as parentButtons.
    /// </summary>
    public string[] parentButtons;
    public GameObject[] subMenus;
    /// <summary>
    /// Scratch colours that the lerp helpers overwrite on every call; they hold nothing between
    /// calls.
    /// </summary>
    Color textColor;
    Color imageColor;
    /// <summary>
    /// Position of the last matched name, shared by the open and close calls and read by the
    /// coroutine they start.
    /// </summary>
    int index;

    void Start()
    {
        // Gives navigation a starting point: the first active Button found on menu or under it is
        // selected when the scene starts.
        if (menu.GetComponentInChildren<Button>() != null)
        {
            menu.GetComponentInChildren<Button>().Select();
        }
    }

    public void OpenSubMenu(string name)
    {
        // If no name matches, index ends equal to parentButtons.Length and nothing opens.
        index = 0;
        foreach (string objectName in parentButtons)
        {
            if (name == objectName)
            {
                // Open
                subMenus[index].SetActive(true);
                // Only direct children are gathered. Nested submenus tagged "Menu" and objects
                // tagged "IgnoreSelectable" keep their current state and alpha.
                List<GameObject> menuObjects = new List<GameObject>();
                foreach (Transform t in subMenus[index].transform)
                {
                    if (t.tag != "Menu" && t.tag != "IgnoreSelectable")
                    {
                        menuObjects.Add(t.gameObject);
                    }
                }
                // 0.5 s is the whole open time and 0.2 s is the fade length of one child; see
                // AnimateOpen for how they are split. The return stops the search at the first
                // match.
                StartCoroutine(AnimateOpen(menuObjects.ToArray(), 0.5f, 0.2f));
                return;
            }
            index++;
        }
    }

    public void CloseSubMenu(string name)
    {
        index = 0;
        foreach (string objectName in parentButtons)
        {
            // A null entry in parentButtons is never treated as a match.
            if (name == objectName && objectName != null)
            {
                // Select parent menu button
                foreach (Button button in menu.GetComponentsInChildren<Button>())
                {
                    // Every button with the matching name gets Select called, so the last one
                    // found ends up selected.
                    if (button.name == objectName)
                    {
                        button.Select();
                    }
                }
                // Close
                List<GameObject> menuObjects = new List<GameObject>();
                // Uses the same filter as OpenSubMenu, so the same children fade back out.
                foreach (Transform t in subMenus[index].transform)
                {
                    if (t.tag != "Menu" && t.tag != "IgnoreSelectable")
                    {
                        menuObjects.Add(t.gameObject);
                    }
                }
                // The submenu object stays active until AnimateClose has finished; it is
                // deactivated on the coroutine's last step.
                StartCoroutine(AnimateClose(menuObjects.ToArray(), 0.5f, 0.2f));
                return;
            }
            index++;
        }
    }

    /// <summary>
    /// Hides every active submenu at once, with no fade, so alpha values stay wherever they were.
    /// The next open resets them, because the lerp helpers start from the lower limit.
    /// </summary>
    public void CloseAllSubMenus()
    {
        foreach (GameObject menu in subMenus)
        {
            if (menu.activeSelf)
            {
                // A submenu with its own MenuSystem closes its own nested submenus first, depth
                // first.
                MenuSystem ms = menu.GetComponent<MenuSystem>();
                if (ms != null)
                {
                    ms.CloseAllSubMenus();
                    foreach (Transform t in ms.transform)
                    {
                        // Children tagged "Menu" are skipped here, because the recursive call
                        // above has already closed them.
                        if (t.tag != "Menu" && t.tag != "IgnoreSelectable")
                        {
                            t.gameObject.SetActive(false);
                        }
                    }
                }
                else
                {
                    // Without a nested MenuSystem, "Menu"-tagged children are hidden as well; only
                    // "IgnoreSelectable" children keep their state.
                    foreach (Transform t in menu.transform)
                    {
                        if (t.tag != "IgnoreSelectable")
                        {
                            t.gameObject.SetActive(false);
                        }
                    }
                }
                menu.SetActive(false);
            }
        }
    }
    /// <summary>
    /// T is the total run time in seconds and Tn is the time one child takes to go from alpha 0 to
    /// full. Later children start later, so the group fades in as a wave.
    /// </summary>
    private IEnumerator AnimateOpen(GameObject[] gArray, float T, float Tn)
    {
        GameObject subMenu = subMenus[index]; // index changes when another menu opens during the fade
        int n = gArray.Length;
        // Ti is the spare time (T - Tn) divided per child. With T = 0.5, Tn = 0.2 and n = 3, Ti =
        // 0.1.
        float Ti = (T - Tn) / n;
        float t = 0f; // Elapsed time
        float a = 0f; // Normalised time
        float _n = 1f / n;
        float _Tn = 1f / Tn;
        List<int> types = new List<int>(); // Types: 0 = Button, 1 = Dropdown, 2 = ScrollRect, 3 = Panel, 4 = Text, 5 = Heading, 6 = Toggle, 7 = Slider, 8 = Rebind
        foreach (GameObject g in gArray)
        {
            Button button = g.GetComponent<Button>();
            Dropdown dropdown = g.GetComponent<Dropdown>();
            Image panel = g.GetComponent<Image>();
            Text text = g.GetComponent<Text>();
            ScrollRect scrollBar = g.GetComponent<ScrollRect>();
            Toggle toggle = g.GetComponent<Toggle>();
            Slider slider = g.GetComponent<Slider>();
            // Order matters: Button, Dropdown, ScrollRect, Toggle and Slider are tested before
            // Image, so a control that also carries an Image is not classed as a plain panel. Text
            // is tested before the Heading and RebindUI tags.
            if (button != null)
                types.Add(0);
            else if (dropdown != null)
                types.Add(1);
            else if (scrollBar != null)
            {
                types.Add(2);
                // The ScrollRect's first child is switched on at once instead of being faded.
                scrollBar.transform.GetChild(0).gameObject.SetActive(true);
            }
            else if (toggle != null)
                types.Add(6);
            else if (slider != null)
                types.Add(7);
            else if (panel != null)
                types.Add(3);
            else if (text != null)
                types.Add(4);
            else if (g.tag == "Heading")
                types.Add(5);
            else if (g.tag == "RebindUI")
                types.Add(8);
            else
                types.Add(-1); // None: shown as it is
        }
        // sel lets Select run only once. The lookup before it still runs every frame because &
        // does not short-circuit.
        bool sel = true;
        while (t < T)
        {
            // Children activated later in this frame are not yet seen by this lookup. If they all
            // start inactive, selection therefore happens on the second frame.
            if (subMenu.GetComponentInChildren<Selectable>() != null & sel)
            {
                sel = false;
                subMenu.GetComponentInChildren<Selectable>().Select();
            }
            float lp = t * _Tn;
            for (int i = 0; i < n; i++)
            {
                // a is this child's progress, where 0 is invisible and 1 is full. With T = 0.5, Tn
                // = 0.2 and n = 3, the start offset is i * 0.1 / 0.6, about 0.167 per child. At t
                // = 0.1, the children have a = 0.5, 0.333 and 0.167.
                a = lp - (i * Ti * _n * _Tn);
                Text text = null;
                Text text2 = null;
                Text text3 = null;
                Image bg = null;
                Image bg3 = null;
                ColorBlock cb = new ColorBlock();
                // Activation is repeated every frame, so a child turned off during the fade is
                // shown again.
                gArray[i].SetActive(true);

                switch (types[i])
                {
                    case 0:
                        bg = gArray[i].GetComponent<Image>();
                        text = gArray[i].GetComponentInChildren<Text>();
                        // Mathf.Lerp clamps a to [0, 1]. A negative a holds the alpha at the start
                        // value, and a above 1 holds it at the end value.
                        ImageLerp(bg, 0f, 1f, a);
                        TextLerp(text, 0f, 1f, a);
                        break;
                    case 1:
                        // Relies on a fixed child order: child 0 holds the caption Text and child
                        // 1 holds an Image. A different hierarchy throws or fades the wrong
                        // objects.
                        bg = gArray[i].transform.GetChild(1).GetComponent<Image>();
                        bg3 = gArray[i].GetComponent<Image>();
                        text = gArray[i].transform.GetChild(0).GetComponent<Text>();
                        ImageLerp(bg, 0f, 1f, a);
                        ImageLerp(bg3, 0f, 1f, a);
                        TextLerp(text, 0f, 1f, a);
                        break;
                    case 2:
                        bg = gArray[i].GetComponent<Image>();
                        bg3 = gArray[i].transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>();
                        // The scroll area background only reaches 0.25 alpha. The image three
                        // levels down through child 1 reaches full alpha.
                        ImageLerp(bg, 0f, 0.25f, a);
                        ImageLerp(bg3, 0f, 1f, a);
                        break;
                    case 3:
                        bg = gArray[i].GetComponent<Image>();
                        text = gArray[i].GetComponentInChildren<Text>();
                        // Panels stop at 0.25 alpha too. Their text is optional, so it is
                        // null-checked.
                        ImageLerp(bg, 0f, 0.25f, a);
                        if (text != null)
                            TextLerp(text, 0f, 1f, a);
                        break;
                    case 4:
                        text = gArray[i].GetComponent<Text>();
                        TextLerp(text, 0f, 1f, a);
                        break;
                    case 5:
                        text = gArray[i].transform.GetChild(0).GetComponent<Text>();
                        text2 = gArray[i].transform.GetChild(1).GetComponent<Text>();
                        text3 = gArray[i].transform.GetChild(2).GetComponent<Text>();
                        TextLerp(text, 0f, 1f, a);
                        TextLerp(text2, 0f, 1f, a);
                        TextLerp(text3, 0f, 1f, a);
                        break;
                    case 6:
                        bg = gArray[i].transform.GetChild(0).GetComponent<Image>();
                        bg3 = bg.transform.GetChild(0).GetComponent<Image>();
                        text = gArray[i].transform.GetChild(1).GetComponent<Text>();
                        ImageLerp(bg, 0f, 1f, a);
                        ImageLerp(bg3, 0f, 1f, a);
                        TextLerp(text, 0f, 1f, a);
                        break;
                    case 7:
                        Slider sl = gArray[i].GetComponent<Slider>();
                        bg = sl.transform.GetChild(0).GetComponent<Image>();
                        bg3 = sl.transform.GetChild(1).GetChild(0).GetComponent<Image>();
                        // The label is looked up by the name "Label" and may be absent.
                        Transform label = sl.transform.Find("Label");
                        if (label != null)
                        {
                            text = label.GetComponent<Text>();
                        }
                        cb = sl.colors;
                        cb = ColorBlockLerp(cb, 0f, 1f, a);
                        // ColorBlock is a struct, so the changed copy must be assigned back for
                        // the slider to use it.
                        sl.colors = cb;
                        ImageLerp(bg, 0f, 1f, a);
                        ImageLerp(bg3, 0f, 1f, a);
                        if (text != null)
                            TextLerp(text, 0f, 1f, a);
                        break;
                    case 8:
                        text = gArray[i].transform.GetChild(0).GetComponent<Text>();
                        bg = gArray[i].transform.GetChild(1).GetComponent<Image>();
                        text2 = bg.transform.GetChild(0).GetComponent<Text>();
                        ImageLerp(bg, 0f, 1f, a);
                        TextLerp(text, 0f, 1f, a);
                        TextLerp(text2, 0f, 1f, a);
                        break;

                }
            }
            yield return null;
            // Time advances after the yield, so the first frame draws at t = 0, with the first
            // child at alpha 0.
            t += Time.deltaTime;
        }

    }

    private IEnumerator AnimateClose(GameObject[] gArray, float T, float Tn)
    {
        // Read before the first yield, so a later OpenSubMenu or CloseSubMenu call that changes
        // index does not redirect this close.
        GameObject subMenu = subMenus[index];
        int n = gArray.Length;
        float Ti = (T - Tn) / n;
        float t = 0f; // Elapsed time
        float a = 0f; // Normalised time
        float _n = 1f / n;
        float _Tn = 1f / Tn;
        List<int> types = new List<int>(); // Types: 0 = Button, 1 = Dropdown, 2 = ScrollRect, 3 = Panel, 4 = Text, 5 = Heading, 6 = Toggle, 7 = Slider, 8 = Rebind
        foreach (GameObject g in gArray)
        {
            Button button = g.GetComponent<Button>();
            Dropdown dropdown = g.GetComponent<Dropdown>();
            Image panel = g.GetComponent<Image>();
            Text text = g.GetComponent<Text>();
            ScrollRect scrollBar = g.GetComponent<ScrollRect>();
            Toggle toggle = g.GetComponent<Toggle>();
            Slider slider = g.GetComponent<Slider>();
            if (button != null)
                types.Add(0);
            else if (dropdown != null)
                types.Add(1);
            else if (scrollBar != null)
            {
                types.Add(2);
                // The ScrollRect's first child is hidden immediately, before any fading starts.
                scrollBar.transform.GetChild(0).gameObject.SetActive(false);
            }
            else if (toggle != null)
                types.Add(6);
            else if (slider != null)
                types.Add(7);
            else if (panel != null)
                types.Add(3);
            else if (text != null)
                types.Add(4);
            else if (g.tag == "Heading")
                types.Add(5);
            else if (g.tag == "RebindUI")
                types.Add(8);
            else
                types.Add(-1); // None: shown as it is
        }
        // The bound adds one frame's delta so the loop runs one step past T. With T = 0.5 and n =
        // 3, the last child has a = 2.5 - 0.333, about 2.17, by then, so every child has passed 1
        // and been hidden.
        for (t = 0; t <= T + Time.deltaTime; t += Time.deltaTime)
        {
            float lp = t * _Tn;
            for (int i = 0; i < n; i++)
            {
                // Same schedule as the open fade, but each lerp runs from the full value down to
                // 0.
                a = lp - (i * Ti * _n * _Tn);
                Text text = null;
                Text text2 = null;
                Text text3 = null;
                Image bg = null;
                Image bg3 = null;
                ColorBlock cb = new ColorBlock();

                // Once a child's fade is complete it is deactivated rather than drawn at alpha 0.
                if (a > 1)
                {
                    if (gArray[i].activeSelf)
                    {
                        gArray[i].SetActive(false);
                    }
                }
                else
                {
                    switch (types[i])
                    {
                        case 0:
                            bg = gArray[i].GetComponent<Image>();
                            text = gArray[i].GetComponentInChildren<Text>();
                            ImageLerp(bg, 1f, 0f, a);
                            TextLerp(text, 1f, 0f, a);
                            break;
                        case 1:
                            bg = gArray[i].transform.GetChild(1).GetComponent<Image>();
                            bg3 = gArray[i].GetComponent<Image>();
                            text = gArray[i].transform.GetChild(0).GetComponent<Text>();
                            ImageLerp(bg, 1f, 0f, a);
                            ImageLerp(bg3, 1f, 0f, a);
                            TextLerp(text, 1f, 0f, a);
                            break;
                        case 2:
                            bg = gArray[i].GetComponent<Image>();
                            bg3 = gArray[i].transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>();
                            ImageLerp(bg, 0.25f, 0f, a);
                            ImageLerp(bg3, 1f, 0f, a);
                            break;
                        case 3:
                            bg = gArray[i].GetComponent<Image>();
                            text = gArray[i].GetComponentInChildren<Text>();
                            ImageLerp(bg, 0.25f, 0f, a);
                            if (text != null)
                                TextLerp(text, 1f, 0f, a);
                            break;
                        case 4:
                            text = gArray[i].GetComponent<Text>();
                            TextLerp(text, 1f, 0f, a);
                            break;
                        case 5:
                            text = gArray[i].transform.GetChild(0).GetComponent<Text>();
                            text2 = gArray[i].transform.GetChild(1).GetComponent<Text>();
                            text3 = gArray[i].transform.GetChild(2).GetComponent<Text>();
                            TextLerp(text, 1f, 0f, a);
                            TextLerp(text2, 1f, 0f, a);
                            TextLerp(text3, 1f, 0f, a);
                            break;
                        case 6:
                            bg = gArray[i].transform.GetChild(0).GetComponent<Image>();
                            bg3 = bg.transform.GetChild(0).GetComponent<Image>();
                            text = gArray[i].transform.GetChild(1).GetComponent<Text>();
                            ImageLerp(bg, 1f, 0f, a);
                            ImageLerp(bg3, 1f, 0f, a);
                            TextLerp(text, 1f, 0f, a);
                            break;
                        case 7:
                            Slider sl = gArray[i].GetComponent<Slider>();
                            bg = sl.transform.GetChild(0).GetComponent<Image>();
                            bg3 = sl.transform.GetChild(1).GetChild(0).GetComponent<Image>();
                            Transform label = sl.transform.Find("Label");
                            if (label != null)
                            {
                                text = label.GetComponent<Text>();
                            }
                            cb = sl.colors;
                            cb = ColorBlockLerp(cb, 1f, 0f, a);
                            sl.colors = cb;
                            ImageLerp(bg, 1f, 0f, a);
                            ImageLerp(bg3, 1f, 0f, a);
                            if (text != null)
                                TextLerp(text, 1f, 0f, a);
                            break;
                        case 8:
                            text = gArray[i].transform.GetChild(0).GetComponent<Text>();
                            bg = gArray[i].transform.GetChild(1).GetComponent<Image>();
                            text2 = bg.transform.GetChild(0).GetComponent<Text>();
                            ImageLerp(bg, 1f, 0f, a);
                            TextLerp(text, 1f, 0f, a);
                            TextLerp(text2, 1f, 0f, a);
                            break;
                    }
                }
            }
            yield return null;
        }
        // The submenu is hidden only after all its children have been handled.
        subMenu.SetActive(false);
    }

    /// <summary>
    /// Only normalColor's alpha changes; the highlighted, pressed and disabled colours are left as
    /// they are. The resulting alpha is Lerp(limA, limB, lp), whatever alpha the block had before.
    /// </summary>
    private ColorBlock ColorBlockLerp(ColorBlock cb, float limA, float limB, float lp)
    {
        imageColor = cb.normalColor;
        imageColor.a = limA;
        cb.normalColor = imageColor;
        imageColor.a = Mathf.Lerp(imageColor.a, limB, lp);
        cb.normalColor = imageColor;
        return cb;
    }

    /// <summary>
    /// The text is first set to limA and then to the lerped value, so the final alpha depends only
    /// on the limits and lp. For example, limA = 1, limB = 0 and lp = 0.25 give 0.75.
    /// </summary>
    private void TextLerp(Text t, float limA, float limB, float lp)
    {
        textColor = t.color;
        textColor.a = limA;
        t.color = textColor;
        textColor.a = Mathf.Lerp(textColor.a, limB, lp);
        t.color = textColor;
    }

    /// <summary>
    /// Same two-step write as TextLerp, applied to an Image's colour.
    /// </summary>
    private void ImageLerp(Image bg, float limA, float limB, float lp)
    {
        imageColor = bg.color;
        imageColor.a = limA;
        bg.color = imageColor;
        imageColor.a = Mathf.Lerp(imageColor.a, limB, lp);
        bg.color = imageColor;
    }
}
