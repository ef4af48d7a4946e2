// Stand-in for Unity UI (not Unity): selectables and the controls built on them.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;
        public Color selectedColor;
        public Color disabledColor;
        public float colorMultiplier;
        public float fadeDuration;

        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = Color.white,
            highlightedColor = new Color(0.96f, 0.96f, 0.96f),
            pressedColor = new Color(0.78f, 0.78f, 0.78f),
            selectedColor = new Color(0.96f, 0.96f, 0.96f),
            disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f),
            colorMultiplier = 1,
            fadeDuration = 0.1f
        };
    }

    public struct Navigation
    {
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

        public Mode mode;
        public Selectable selectOnUp;
        public Selectable selectOnDown;
        public Selectable selectOnLeft;
        public Selectable selectOnRight;

        public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
    }

    public class Selectable : UIBehaviour, IMoveHandler
    {
        public bool interactable = true;
        /// <summary>
        /// colors and targetGraphic are only stored here and nothing tints the graphic, while Unity
        /// fades targetGraphic through these colors as the selection state changes.
        /// </summary>
        public ColorBlock colors = ColorBlock.defaultColorBlock;
        public Navigation navigation = Navigation.defaultNavigation;
        public Graphic targetGraphic;

        protected virtual void Start()
        {
        }

        // Interactable, and no enclosing CanvasGroup forbids it
        public virtual bool IsInteractable()
        {
            if (!interactable)
                return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.interactable)
                    return false;
            }
            return true;
        }

        public virtual void Select()
        {
            EventSystem.current?.SetSelectedGameObject(gameObject);
        }

        // Only explicit navigation is followed
        public virtual void OnMove(AxisEventData eventData)
        {
            Selectable next = Neighbour(eventData.moveDir);
            if (next != null && next.IsActive())
                next.Select();
        }

        protected Selectable Neighbour(MoveDirection dir)
        {
            // Automatic, Horizontal and Vertical modes give no neighbour, so with the default
            // Automatic mode a move does nothing, while Unity searches for the nearest selectable
            // in that direction.
            if (navigation.mode != Navigation.Mode.Explicit)
                return null;
            switch (dir)
            {
                case MoveDirection.Up: return navigation.selectOnUp;
                case MoveDirection.Down: return navigation.selectOnDown;
                case MoveDirection.Left: return navigation.selectOnLeft;
                case MoveDirection.Right: return navigation.selectOnRight;
                default: return null;
            }
        }
    }

    public class Button : Selectable, ISubmitHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (IsActive() && IsInteractable())
                onClick.Invoke();
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        /// <summary>
        /// The group never switches a toggle on by itself, while Unity's group turns one on when
        /// none is on and switching off is not allowed.
        /// </summary>
        public bool allowSwitchOff;

        // The group's toggles are the active ones that name it
        internal void TurnOthersOff(Toggle on)
        {
            foreach (Component c in Host.components.ToArray())
                if (c is Toggle t && t != on && t.group == this && t.isOn && t.IsActive())
                    t.isOn = false;
        }
    }

    public class Toggle : Selectable, ISubmitHandler
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleGroup group;
        public Graphic graphic;
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;

        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value, true); }
        }

        public void SetIsOnWithoutNotify(bool value)
        {
            Set(value, false);
        }

        void Set(bool value, bool notify)
        {
            if (m_IsOn == value)
                return;
            m_IsOn = value;
            // Setting isOn to false in code switches this toggle off even in a group that forbids
            // switching off, while Unity's setter keeps it on when no other toggle of that group
            // is on.
            if (value && group != null && group.IsActive() && IsActive())
                group.TurnOthersOff(this);
            if (notify)
                onValueChanged.Invoke(value);
        }

        // Flips; the on toggle of a group that can't switch off stays on
        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
                return;
            if (m_IsOn && group != null && !group.allowSwitchOff && group.IsActive())
                return;
            isOn = !m_IsOn;
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        public SliderEvent onValueChanged = new SliderEvent();
        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] float m_Value;

        public float minValue
        {
            get { return m_MinValue; }
            set { m_MinValue = value; Set(m_Value); }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; Set(m_Value); }
        }

        public bool wholeNumbers
        {
            get { return m_WholeNumbers; }
            set { m_WholeNumbers = value; Set(m_Value); }
        }

        public float value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        void Set(float input, bool notify = true)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers)
                v = Mathf.Round(v);
            if (v == m_Value)
                return;
            m_Value = v;
            if (notify)
                onValueChanged.Invoke(v);
        }

    }

    public class Scrollbar : Selectable
    {
        public class ScrollEvent : UnityEvent<float>
        {
        }

        public ScrollEvent onValueChanged = new ScrollEvent();
        [SerializeField] float m_Value;

        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (v == m_Value)
                    return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public class SubmitEvent : UnityEvent<string>
        {
        }

        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public Text textComponent;
        [SerializeField] string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? "";
                if (v == m_Text)
                    return;
                m_Text = v;
                if (textComponent != null)
                    textComponent.text = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
