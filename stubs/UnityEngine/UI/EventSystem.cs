// Stand-in for Unity UI (not Unity): the EventSystem, its handler interfaces and event data.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface ISelectHandler : IEventSystemHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public interface IDeselectHandler : IEventSystemHandler
    {
        void OnDeselect(BaseEventData eventData);
    }

    public interface IMoveHandler : IEventSystemHandler
    {
        void OnMove(AxisEventData eventData);
    }

    public interface ISubmitHandler : IEventSystemHandler
    {
        void OnSubmit(BaseEventData eventData);
    }

    public enum MoveDirection { Left, Up, Right, Down, None }

    public class BaseEventData
    {
        public EventSystem eventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            this.eventSystem = eventSystem;
        }
    }

    public class AxisEventData : BaseEventData
    {
        public MoveDirection moveDir = MoveDirection.None;
        public Vector2 moveVector;

        public AxisEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        GameObject selected;
        bool selecting;

        public GameObject currentSelectedGameObject => selected;

        void OnEnable()
        {
            current = this;
        }

        void OnDisable()
        {
            // Once this system is disabled, no system is current even if another is enabled; in
            // Unity, the next enabled EventSystem becomes current.
            if (current == this)
                current = null;
        }

        // Deselect goes to the old object's handlers, then select to the new one's
        public void SetSelectedGameObject(GameObject go)
        {
            if (go == selected)
                return;
            if (selecting)
            {
                Debug.LogWarning("Attempting to select " + go + " while already selecting an object.");
                return;
            }
            selecting = true;
            try
            {
                GameObject old = selected;
                Execute<IDeselectHandler>(old, h => h.OnDeselect(new BaseEventData(this)));
                selected = go;
                Execute<ISelectHandler>(go, h => h.OnSelect(new BaseEventData(this)));
            }
            finally
            {
                selecting = false;
            }
        }

        // Called by the Input System stand-in for the move control (arrows, d-pad)
        internal void Move(MoveDirection dir)
        {
            Vector2 v = dir == MoveDirection.Left ? new Vector2(-1, 0) : dir == MoveDirection.Right ? new Vector2(1, 0)
                : dir == MoveDirection.Up ? new Vector2(0, 1) : dir == MoveDirection.Down ? new Vector2(0, -1) : new Vector2(0, 0);
            AxisEventData data = new AxisEventData(this) { moveDir = dir, moveVector = v };
            Execute<IMoveHandler>(selected, h => h.OnMove(data));
        }

        // Called by the Input System stand-in for the submit control (Enter, gamepad south)
        internal void Submit()
        {
            BaseEventData data = new BaseEventData(this);
            Execute<ISubmitHandler>(selected, h => h.OnSubmit(data));
        }

        // Every active and enabled component of the object that handles T, in component order
        static void Execute<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
        {
            if (go == null)
                return;
            foreach (Component c in go.GetComponents<Component>())
            {
                if (!(c is T h) || c is Behaviour b && !b.isActiveAndEnabled)
                    continue;
                try
                {
                    call(h);
                }
                catch (Exception e)
                {
                    Host.Error(e);
                }
            }
        }
    }
}

namespace UnityEngine
{
    public static partial class Host
    {
        static partial void ResetUI()
        {
            EventSystem.current = null;
        }
    }
}
