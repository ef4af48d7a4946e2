// Stand-in for Unity UI (not Unity): the dropdown and the list it opens.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable, ISubmitHandler
    {
        public class OptionData
        {
            public string text;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        public class DropdownEvent : UnityEvent<int>
        {
        }

        public RectTransform template;
        public Text captionText;
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        [SerializeField] int m_Value;
        GameObject list;

        public int value
        {
            get { return m_Value; }
            set { Set(value, true); }
        }

        void Set(int input, bool notify)
        {
            if (options.Count == 0)
                return;
            int v = Mathf.Clamp(input, 0, options.Count - 1);
            if (v == m_Value)
                return;
            m_Value = v;
            RefreshShownValue();
            if (notify)
                onValueChanged.Invoke(v);
        }

        // The template stays hidden: only its clone, the list, is shown
        void Awake()
        {
            FindTemplate()?.gameObject.SetActive(false);
        }

        protected override void Start()
        {
            Awake();
            RefreshShownValue();
        }

        // The list goes with the dropdown, without selecting anything
        void OnDisable()
        {
            Close();
        }

        Transform FindTemplate()
        {
            // Falls back to a child named "Template", as RefreshShownValue does for "Label";
            // Unity's Dropdown uses only its assigned fields and logs an error when no template is
            // set.
            if (template == null && transform.Find("Template") is Transform t)
                template = Graphic.Rect(t.gameObject);
            return template;
        }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        public void AddOptions(List<string> names)
        {
            foreach (string n in names)
                options.Add(new OptionData(n));
            RefreshShownValue();
        }

        // The caption (default: the child "Label") shows the chosen option
        public void RefreshShownValue()
        {
            if (captionText == null && transform.Find("Label") is Transform label)
                captionText = label.GetComponent<Text>();
            if (captionText != null)
                captionText.text = options.Count > 0 ? options[Mathf.Clamp(m_Value, 0, options.Count - 1)].text : "";
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            Show();
        }

        // "Dropdown List": a clone of the template whose Content holds the inactive
        // template item, then one item per option; the current one is selected
        public void Show()
        {
            if (list != null || !IsActive() || !IsInteractable() || FindTemplate() == null)
                return;
            // Unlike Unity's Show, no blocker goes behind the list, so a click outside does not
            // close it, and items are neither laid out nor faded in.
            GameObject l = Instantiate(template.gameObject, transform);
            Toggle item = l.GetComponentInChildren<Toggle>(true);
            if (item == null)
            {
                Destroy(l);
                return;
            }
            list = l;
            l.name = "Dropdown List";
            l.SetActive(true);
            item.gameObject.SetActive(true);
            Toggle prev = null;
            Toggle current = null;
            for (int i = 0; i < options.Count; i++)
            {
                Toggle t = Instantiate(item, item.transform.parent);
                t.name = "Item " + i + ": " + options[i].text;
                Text label = t.GetComponentInChildren<Text>(true);
                if (label != null)
                    label.text = options[i].text;
                t.SetIsOnWithoutNotify(i == m_Value);
                int index = i;
                t.onValueChanged.AddListener(on => Pick(index));
                t.navigation = new Navigation { mode = Navigation.Mode.Explicit };
                if (prev != null)
                {
                    prev.navigation.selectOnDown = t;
                    t.navigation.selectOnUp = prev;
                }
                prev = t;
                if (i == m_Value)
                    current = t;
            }
            item.gameObject.SetActive(false);
            if (current != null)
                current.Select();
        }

        void Pick(int index)
        {
            if (list == null)
                return;
            value = index;
            Hide();
        }

        public void Hide()
        {
            // The list closes at once, whereas Unity's Hide fades it out and destroys it after a
            // short delay.
            if (Close())
                Select();
        }

        // Off at once, out of the hierarchy, destroyed at the end of the frame
        bool Close()
        {
            if (list == null)
                return false;
            GameObject l = list;
            list = null;
            l.SetActive(false);
            l.transform.SetParent(null, false);
            Destroy(l);
            return true;
        }
    }
}
