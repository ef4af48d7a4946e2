// Stands in for Unity's Input System (not Unity): bindings, actions, action maps and references.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine.InputSystem
{
    public struct InputBinding
    {
        [Flags]
        public enum DisplayStringOptions
        {
            DontUseShortDisplayNames = 1
        }

        public string path;
        public string overridePath;
        public string name;
        public bool isComposite;
        public bool isPartOfComposite;

        public InputBinding(string path)
        {
            this = default;
            this.path = path;
        }

        // The override where one is set, else the path
        public string effectivePath => string.IsNullOrEmpty(overridePath) ? path : overridePath;

        // A readable name of the control (long and short names alike); the device is the name inside <...>
        public string ToDisplayString(out string deviceLayoutName, out string controlPath, DisplayStringOptions options = 0)
        {
            string p = effectivePath ?? "";
            deviceLayoutName = null;
            controlPath = p;
            int close = p.IndexOf('>');
            if (p.StartsWith("<") && close > 0)
            {
                deviceLayoutName = p.Substring(1, close - 1);
                controlPath = p.Substring(close + 1).TrimStart('/');
            }
            // options is ignored and the name comes from the path alone, so <Gamepad>/dpad/up
            // gives the device Gamepad, the control dpad/up and the name Dpad Up, while Unity
            // takes names from its control layouts.
            return Readable(controlPath);
        }

        // "buttonSouth" -> "Button South", "dpad/up" -> "Dpad Up"
        static string Readable(string control)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string part in control.Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                if (sb.Length > 0)
                    sb.Append(' ');
                for (int i = 0; i < part.Length; i++)
                {
                    char c = part[i];
                    if (i == 0)
                        c = char.ToUpperInvariant(c);
                    else if (char.IsUpper(c) && char.IsLower(part[i - 1]))
                        sb.Append(' ');
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
    }

    public class InputAction
    {
        public string name;
        public InputActionMap actionMap;
        internal readonly List<InputBinding> list = new List<InputBinding>();

        // Raised when a control bound to the action is pressed while it is enabled
        public event Action<CallbackContext> started;

        public InputAction(string name = null)
        {
            this.name = name;
        }

        public IReadOnlyList<InputBinding> bindings => list;
        public bool enabled { get; internal set; }

        public struct CallbackContext
        {
            public InputAction action;

            public TValue ReadValue<TValue>() where TValue : struct => action.ReadValue<TValue>();
        }

        // Appends a part binding after the composite's
        public struct CompositeSyntax
        {
            internal InputAction action;

            public CompositeSyntax With(string partName, string path)
            {
                action.list.Add(new InputBinding(path) { name = partName, isPartOfComposite = true });
                return this;
            }
        }

        public void Enable()
        {
            if (enabled)
                return;
            enabled = true;
            Devices.actions.Add(this);
        }

        public void Disable()
        {
            enabled = false;
            Devices.actions.Remove(this);
        }

        // A copy of the binding
        public void AddBinding(InputBinding binding) => list.Add(binding);

        // Interactions, processors and groups are not modelled
        public void AddBinding(string path = null, string interactions = null, string processors = null, string groups = null) =>
            list.Add(new InputBinding(path));

        public CompositeSyntax AddCompositeBinding(string composite)
        {
            list.Add(new InputBinding(composite) { name = composite, isComposite = true });
            return new CompositeSyntax { action = this };
        }

        public void ApplyBindingOverride(int bindingIndex, string path)
        {
            InputBinding b = list[bindingIndex];
            b.overridePath = path;
            list[bindingIndex] = b;
        }

        public void RemoveAllBindingOverrides()
        {
            for (int i = 0; i < list.Count; i++)
                ApplyBindingOverride(i, null);
        }

        // A composite shows its parts joined by "/"
        public string GetBindingDisplayString(int bindingIndex, InputBinding.DisplayStringOptions options = 0)
        {
            if (!list[bindingIndex].isComposite)
                return list[bindingIndex].ToDisplayString(out _, out _, options);
            List<string> parts = new List<string>();
            for (int i = bindingIndex + 1; i < list.Count && list[i].isPartOfComposite; i++)
                parts.Add(list[i].ToDisplayString(out _, out _, options));
            return string.Join("/", parts);
        }

        // A bound button held (composite parts included); nothing while disabled
        public bool IsPressed() => enabled && list.Any(b => Devices.IsHeld(b.effectivePath));

        // Vector2: the bound control of largest magnitude; float: 1 while a bound button is held
        public TValue ReadValue<TValue>() where TValue : struct
        {
            // A float is 1 or 0 from held buttons only, so a stick bound to the action reads 0,
            // while Unity reads the control's actual value.
            if (typeof(TValue) == typeof(float))
                return (TValue)(object)(IsPressed() ? 1f : 0f);
            if (typeof(TValue) != typeof(Vector2) || !enabled)
                return default;
            Vector2 best = Vector2.zero;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].isPartOfComposite)
                    continue;
                Vector2 v = list[i].isComposite ? Composite(i) : Devices.Value(list[i].effectivePath);
                if (v.sqrMagnitude > best.sqrMagnitude)
                    best = v;
            }
            return (TValue)(object)best;
        }

        // A 2DVector from its held parts, normalized when diagonal
        Vector2 Composite(int index)
        {
            Vector2 v = Vector2.zero;
            for (int i = index + 1; i < list.Count && list[i].isPartOfComposite; i++)
            {
                if (!Devices.IsHeld(list[i].effectivePath))
                    continue;
                switch (list[i].name?.ToLowerInvariant())
                {
                    case "up": v.y += 1; break;
                    case "down": v.y -= 1; break;
                    case "left": v.x -= 1; break;
                    case "right": v.x += 1; break;
                }
            }
            return v.x != 0 && v.y != 0 ? v.normalized : v;
        }

        internal bool Bound(string path) => list.Any(b => string.Equals(b.effectivePath, path, StringComparison.OrdinalIgnoreCase));

        internal void Raise()
        {
            Action<CallbackContext> call = started;
            // Only started is raised, once for each press of a bound control; Unity also raises
            // performed and, on release, canceled, which this stub never does.
            Devices.Safe(() => call?.Invoke(new CallbackContext { action = this }));
        }
    }

    public class InputActionMap
    {
        public string name;
        readonly List<InputAction> list = new List<InputAction>();

        public InputActionMap(string name = null)
        {
            this.name = name;
        }

        public IReadOnlyList<InputAction> actions => list;

        // All of the map's bindings, action by action
        public IReadOnlyList<InputBinding> bindings => list.SelectMany(a => a.list).ToList();

        public InputAction AddAction(string name)
        {
            InputAction action = new InputAction(name) { actionMap = this };
            list.Add(action);
            return action;
        }

        // Names, actions and binding paths (not overrides), as {"maps":[...]}
        public string ToJson()
        {
            JArray actions = new JArray(), binds = new JArray();
            foreach (InputAction a in list)
            {
                actions.Add(new JObject { ["name"] = a.name });
                foreach (InputBinding b in a.list)
                    binds.Add(new JObject
                    {
                        ["name"] = b.name,
                        ["path"] = b.path,
                        ["action"] = a.name,
                        ["isComposite"] = b.isComposite,
                        ["isPartOfComposite"] = b.isPartOfComposite
                    });
            }
            JObject map = new JObject { ["name"] = name, ["actions"] = actions, ["bindings"] = binds };
            return new JObject { ["maps"] = new JArray(map) }.ToString();
        }

        // Reads {"maps":[...]} or a single map
        public static InputActionMap[] FromJson(string json)
        {
            JObject root = JObject.Parse(json);
            List<InputActionMap> maps = new List<InputActionMap>();
            foreach (JToken m in root["maps"] as JArray ?? new JArray(root))
            {
                InputActionMap map = new InputActionMap((string)m["name"]);
                foreach (JToken a in m["actions"] as JArray ?? new JArray())
                    map.AddAction((string)a["name"]);
                foreach (JToken b in m["bindings"] as JArray ?? new JArray())
                {
                    InputAction action = map.list.Find(x => x.name == (string)b["action"]) ?? map.list.FirstOrDefault();
                    action?.AddBinding(new InputBinding((string)b["path"])
                    {
                        name = (string)b["name"],
                        isComposite = (bool?)b["isComposite"] ?? false,
                        isPartOfComposite = (bool?)b["isPartOfComposite"] ?? false
                    });
                }
                maps.Add(map);
            }
            return maps.ToArray();
        }
    }

    public class InputActionReference : ScriptableObject
    {
        public InputAction action;

        // For scenes: a reference to an action
        public static InputActionReference Create(InputAction action) => new InputActionReference { action = action, name = action?.name };

        public static implicit operator InputAction(InputActionReference reference) => reference?.action;
    }
}
