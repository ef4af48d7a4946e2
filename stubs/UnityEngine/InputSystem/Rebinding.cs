// Stands in for Unity's Input System (not Unity): interactive rebinding of an action's binding.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public static class InputActionRebindingExtensions
    {
        public static RebindingOperation PerformInteractiveRebinding(this InputAction action, int bindingIndex = -1)
        {
            return new RebindingOperation { action = action, bindingIndex = bindingIndex };
        }

        // Once started, the next matching pressed control becomes the binding's override
        public sealed class RebindingOperation : IDisposable
        {
            internal InputAction action;
            internal int bindingIndex;
            float timeout;
            float startTime;
            string cancelPath;
            readonly List<string> matchPaths = new List<string>();
            Action<RebindingOperation> onCancel;
            Action<RebindingOperation> onComplete;
            bool started;

            public RebindingOperation WithTimeout(float seconds)
            {
                timeout = seconds;
                return this;
            }

            public RebindingOperation WithCancelingThrough(string path)
            {
                cancelPath = path;
                return this;
            }

            // Each call adds a path; a control matches where its path starts with one
            public RebindingOperation WithControlsHavingToMatchPath(string path)
            {
                matchPaths.Add(path);
                return this;
            }

            public RebindingOperation OnCancel(Action<RebindingOperation> callback)
            {
                onCancel = callback;
                return this;
            }

            public RebindingOperation OnComplete(Action<RebindingOperation> callback)
            {
                onComplete = callback;
                return this;
            }

            // A running operation elsewhere is cancelled first
            public RebindingOperation Start()
            {
                // Start does not check whether the action is enabled, unlike the Input System,
                // which throws when an enabled action is rebound.
                if (started)
                    return this;
                if (Devices.rebinding != null)
                    Devices.rebinding.Cancel();
                started = true;
                startTime = Time.unscaledTime;
                Devices.rebinding = this;
                return this;
            }

            public void Cancel()
            {
                if (!Running)
                    return;
                Devices.rebinding = null;
                Action<RebindingOperation> call = onCancel;
                Devices.Safe(() => call?.Invoke(this));
            }

            // Stops it without callbacks
            public void Dispose()
            {
                if (Running)
                    Devices.rebinding = null;
            }

            bool Running => Devices.rebinding == this;

            // A pressed control, while this one runs
            internal void Offer(string path)
            {
                if (string.Equals(path, cancelPath, StringComparison.OrdinalIgnoreCase))
                {
                    Cancel();
                    return;
                }
                if (matchPaths.Count > 0 && !matchPaths.Exists(m => Matches(path, m)))
                    return;
                Devices.rebinding = null;
                action.ApplyBindingOverride(bindingIndex, path);
                Action<RebindingOperation> call = onComplete;
                Devices.Safe(() => call?.Invoke(this));
            }

            // "<Keyboard>" matches "<Keyboard>/k"
            static bool Matches(string path, string prefix)
            {
                // This is a plain prefix test on path segments; the Input System matches control
                // paths with its own path syntax, so wildcards such as "*" mean nothing here.
                return path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)
                    && (path.Length == prefix.Length || prefix.EndsWith("/") || path[prefix.Length] == '/');
            }

            internal void Tick()
            {
                if (timeout > 0 && Time.unscaledTime - startTime >= timeout - 0.0001f)
                    Cancel();
            }
        }
    }
}
