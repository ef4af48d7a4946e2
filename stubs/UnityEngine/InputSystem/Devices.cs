// Stands in for Unity's Input System (not Unity): the devices' state, the mouse, and the host's input calls.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

namespace UnityEngine.InputSystem
{
    // What the devices hold right now
    internal static class Devices
    {
        internal static readonly List<InputAction> actions = new List<InputAction>();
        internal static readonly HashSet<string> held = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        internal static readonly Dictionary<string, Vector2> sticks = new Dictionary<string, Vector2>(StringComparer.OrdinalIgnoreCase);
        internal static Vector2 mouse;
        internal static Vector2 mouseDelta;
        internal static InputActionRebindingExtensions.RebindingOperation rebinding;

        internal static bool IsHeld(string path) => !string.IsNullOrEmpty(path) && held.Contains(path);

        // The value of a Vector2 control
        internal static Vector2 Value(string path)
        {
            if (string.IsNullOrEmpty(path))
                return Vector2.zero;
            if (path.Equals("<Mouse>/position", StringComparison.OrdinalIgnoreCase))
                return mouse;
            if (path.Equals("<Mouse>/delta", StringComparison.OrdinalIgnoreCase))
                return mouseDelta;
            return sticks.TryGetValue(path, out Vector2 v) ? v : Vector2.zero;
        }

        // A running rebinding gets the press alone; else the enabled actions bound to it raise started, and the UI moves
        internal static void Pressed(string path)
        {
            if (rebinding != null)
            {
                rebinding.Offer(path);
                return;
            }
            foreach (InputAction a in actions.ToArray())
                if (a.enabled && a.Bound(path))
                    a.Raise();
            Navigate(path);
        }

        // Arrows and the d-pad move the UI selection; Enter and the south button submit
        internal static void Navigate(string path)
        {
            EventSystem es = EventSystem.current;
            if (es == null)
                return;
            switch (path.ToLowerInvariant())
            {
                case "<keyboard>/uparrow": case "<gamepad>/dpad/up": es.Move(MoveDirection.Up); break;
                case "<keyboard>/downarrow": case "<gamepad>/dpad/down": es.Move(MoveDirection.Down); break;
                case "<keyboard>/leftarrow": case "<gamepad>/dpad/left": es.Move(MoveDirection.Left); break;
                case "<keyboard>/rightarrow": case "<gamepad>/dpad/right": es.Move(MoveDirection.Right); break;
                case "<keyboard>/enter": case "<gamepad>/buttonsouth": es.Submit(); break;
            }
        }

        // Callbacks' exceptions are logged, as the Input System does
        internal static void Safe(Action call)
        {
            try
            {
                call();
            }
            catch (Exception e)
            {
                Host.Error(e);
            }
        }
    }

    public class Mouse
    {
        public static Mouse current { get; } = new Mouse();
        public readonly Controls.Vector2Control position = new Controls.Vector2Control { path = "<Mouse>/position" };
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class Vector2Control
    {
        internal string path;

        public Vector2 ReadValue() => Devices.Value(path);
    }
}

namespace UnityEngine
{
    // The devices' part of the host: tests and scenes press controls through these
    public static partial class Host
    {
        // A press and release
        public static void Press(string path)
        {
            Hold(path);
            Release(path);
        }

        // Pressed and kept held until Release
        public static void Hold(string path)
        {
            if (Devices.held.Add(path))
                Devices.Pressed(path);
        }

        public static void Release(string path) => Devices.held.Remove(path);

        // The mouse position, and the move from the last one as its delta
        public static void SetMouse(Vector2 position)
        {
            Devices.mouseDelta = position - Devices.mouse;
            Devices.mouse = position;
        }

        // A stick's value; leaving zero counts as a press
        public static void SetStick(string path, Vector2 value)
        {
            Devices.sticks.TryGetValue(path, out Vector2 old);
            Devices.sticks[path] = value;
            if (old == Vector2.zero && value != Vector2.zero)
                Devices.Pressed(path);
        }

        static partial void TickInput() => Devices.rebinding?.Tick();

        static partial void ResetInput()
        {
            foreach (InputAction a in Devices.actions)
                a.enabled = false;
            Devices.actions.Clear();
            Devices.held.Clear();
            Devices.sticks.Clear();
            Devices.mouse = Devices.mouseDelta = Vector2.zero;
            Devices.rebinding = null;
        }
    }
}
