// Stand-in for Unity's engine (not Unity): UnityEvent, with the persistent listeners a scene file
// holds (set through UnityEditor.Events.UnityEventTools, kept by RemoveAllListeners and by a clone)
// and the runtime ones added by AddListener.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal List<UnityAction> persistentVoid = new List<UnityAction>();

        // A clone of an object keeps the listeners its scene gave it
        internal UnityEventBase Copy()
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            copy.persistentVoid.AddRange(persistentVoid);
            CopyPersistent(copy);
            return copy;
        }

        internal abstract void CopyPersistent(UnityEventBase copy);

        protected void InvokePersistentVoid()
        {
            foreach (UnityAction call in persistentVoid.ToArray())
                call();
        }
    }

    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        public void RemoveAllListeners()
        {
            calls.Clear();
        }

        public void Invoke()
        {
            InvokePersistentVoid();
            foreach (UnityAction call in calls.ToArray())
                call();
        }

        internal override void CopyPersistent(UnityEventBase copy)
        {
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        internal List<UnityAction<T0>> persistent = new List<UnityAction<T0>>();
        List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            calls.Add(call);
        }

        public void RemoveAllListeners()
        {
            calls.Clear();
        }

        public void Invoke(T0 arg0)
        {
            // All void persistent listeners run before the typed ones here, whatever order they
            // were added in. Unity keeps a scene's persistent calls in one list and runs them in
            // that order.
            InvokePersistentVoid();
            foreach (UnityAction<T0> call in persistent.ToArray())
                call(arg0);
            foreach (UnityAction<T0> call in calls.ToArray())
                call(arg0);
        }

        internal override void CopyPersistent(UnityEventBase copy)
        {
            ((UnityEvent<T0>)copy).persistent.AddRange(persistent);
        }
    }
}

namespace UnityEditor.Events
{
    // Stand-in for the editor's tools that write a scene's listeners
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call)
        {
            unityEvent.persistentVoid.Add(call);
        }

        public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call)
        {
            unityEvent.persistent.Add(call);
        }
    }
}
