// Stand-in for Unity's Input System package: devices, controls, actions with bindings, rebinding.
// Input comes from the engine side (InputStandIn) and is applied at the start of each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.RegularExpressions;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem.Utilities
{
    public struct ReadOnlyArray<TValue> : IReadOnlyList<TValue>
    {
        readonly TValue[] array;
        public ReadOnlyArray(TValue[] array) { this.array = array; }
        public int Count => array?.Length ?? 0;
        public TValue this[int index] => array[index];
        public IEnumerator<TValue> GetEnumerator() => ((IEnumerable<TValue>)(array ?? Array.Empty<TValue>())).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace UnityEngine.InputSystem.Interactions
{
    // Interactions are not modelled: a binding acts when its control is pressed.
    public class PressInteraction { }
}

namespace UnityEngine.InputSystem.Controls
{
    public class ButtonControl : InputControl<float>
    {
        internal bool pressed, down, up;
        internal ButtonControl(InputDevice device, string name, string displayName) : base(device, name, displayName) { }
        public bool isPressed => pressed;
        public bool wasPressedThisFrame => down;
        public bool wasReleasedThisFrame => up;
        public override float ReadValue() => pressed ? 1 : 0;
        public override float EvaluateMagnitude() => ReadValue();
    }

    public class KeyControl : ButtonControl
    {
        internal KeyControl(InputDevice device, Key key) : base(device, ControlName(key), DisplayName(key)) { }

        // Control names as in binding paths: "b", "space", "leftShift", "1", "f1".
        static string ControlName(Key k) { string n = k.ToString(); return n.StartsWith("Digit") ? n.Substring(5) : char.ToLowerInvariant(n[0]) + n.Substring(1); }

        static readonly string[] symbolKeys = { "Backquote", "Quote", "Semicolon", "Comma", "Period", "Slash", "Backslash", "LeftBracket", "RightBracket", "Minus", "Equals" };
        static string DisplayName(Key k)
        {
            string n = k.ToString();
            int i = Array.IndexOf(symbolKeys, n);
            if (i >= 0) return "`';,./\\[]-="[i].ToString();
            return n.StartsWith("Digit") ? n.Substring(5) : Regex.Replace(n, "(?<=[a-z])(?=[A-Z0-9])", " ");
        }
    }

    public class Vector2Control : InputControl<Vector2>
    {
        internal Vector2 value;
        internal Vector2Control(InputDevice device, string name, string displayName) : base(device, name, displayName) { }
        public override Vector2 ReadValue() => value;
        public override float EvaluateMagnitude() => value.magnitude;
    }
}

namespace UnityEngine.InputSystem
{
    public abstract class InputControl
    {
        public string name { get; }
        public string displayName { get; }
        public InputDevice device { get; }
        public string path => $"<{device.name}>/{name}";
        protected InputControl(InputDevice device, string name, string displayName) { this.device = device; this.name = name; this.displayName = displayName; }
        public abstract object ReadValueAsObject();
        public abstract float EvaluateMagnitude();
        public override string ToString() => path;
    }

    public abstract class InputControl<TValue> : InputControl where TValue : struct
    {
        protected InputControl(InputDevice device, string name, string displayName) : base(device, name, displayName) { }
        public abstract TValue ReadValue();
        public override object ReadValueAsObject() => ReadValue();
    }

    public class InputDevice
    {
        public string name { get; }
        internal readonly List<InputControl> controls = new List<InputControl>();
        protected InputDevice(string name) { this.name = name; }
        protected T Add<T>(T control) where T : InputControl { controls.Add(control); return control; }
        internal InputControl Find(string controlName) => controls.Find(c => string.Equals(c.name, controlName, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Only some of Unity's keys exist here (there is no NumLock, PrintScreen or NumpadDivide, for
    /// example), so a binding path that names another key finds no control and never acts.
    /// </summary>
    public enum Key
    {
        None, Space, Enter, Tab, Backquote, Quote, Semicolon, Comma, Period, Slash, Backslash, LeftBracket, RightBracket, Minus, Equals,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Digit1, Digit2, Digit3, Digit4, Digit5, Digit6, Digit7, Digit8, Digit9, Digit0,
        LeftShift, RightShift, LeftAlt, RightAlt, LeftCtrl, RightCtrl, LeftMeta, RightMeta, ContextMenu, Escape,
        LeftArrow, RightArrow, UpArrow, DownArrow, Backspace, PageDown, PageUp, Home, End, Insert, Delete, CapsLock,
        NumpadEnter, NumpadPlus, NumpadMinus, Numpad0, Numpad1, Numpad2, Numpad3, Numpad4, Numpad5, Numpad6, Numpad7, Numpad8, Numpad9,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
    }

    public class Keyboard : InputDevice
    {
        /// <summary>
        /// Keyboard.current and Mouse.current always exist in this stub, whereas in Unity they are
        /// null when no such device is present.
        /// </summary>
        public static Keyboard current { get; } = new Keyboard();
        readonly Dictionary<Key, KeyControl> keys = new Dictionary<Key, KeyControl>();
        Keyboard() : base("Keyboard") { foreach (Key k in Enum.GetValues(typeof(Key))) if (k != Key.None) keys[k] = Add(new KeyControl(this, k)); }
        /// <summary>
        /// Only the left Shift key has a property here, and other keys are reached through binding
        /// paths, whereas Unity's Keyboard has a property for each key and an indexer by Key.
        /// </summary>
        public KeyControl leftShiftKey => keys[Key.LeftShift];
    }

    public class Pointer : InputDevice
    {
        // In this stand-in the position is in world units (the camera is identity).
        public Vector2Control position { get; protected set; }
        protected Pointer(string name) : base(name) { position = Add(new Vector2Control(this, "position", "Position")); }
    }

    public class Mouse : Pointer
    {
        public static Mouse current { get; } = new Mouse();
        public ButtonControl leftButton { get; protected set; }
        public ButtonControl rightButton { get; protected set; }
        public ButtonControl middleButton { get; protected set; }
        public Vector2Control scroll { get; protected set; }
        Mouse() : base("Mouse")
        {
            leftButton = Add(new ButtonControl(this, "leftButton", "LMB"));
            rightButton = Add(new ButtonControl(this, "rightButton", "RMB"));
            middleButton = Add(new ButtonControl(this, "middleButton", "MMB"));
            scroll = Add(new Vector2Control(this, "scroll", "Scroll"));
        }
    }

    public struct InputControlScheme { }

    public struct InputBinding
    {
        public string name, path, overridePath, groups, interactions, processors, action;
        public bool isComposite, isPartOfComposite;
        public InputBinding(string path, string action = null, string groups = null, string processors = null, string interactions = null, string name = null)
        {
            this.path = path; this.action = action; this.groups = groups; this.processors = processors; this.interactions = interactions; this.name = name;
            overridePath = null; isComposite = isPartOfComposite = false;
        }
        public string effectivePath => string.IsNullOrEmpty(overridePath) ? path : overridePath;
        public override string ToString() => $"{action}:{effectivePath}";
        [Flags] public enum DisplayStringOptions { DontUseShortDisplayNames = 1, DontOmitDevice = 2, DontIncludeInteractions = 4, IgnoreBindingOverrides = 8 }
    }

    public enum InputActionType { Value, Button, PassThrough }

    // Fires performed when a bound control (or a composite) becomes actuated, and again when the value
    // of a non-Button action changes while actuated. The strongest binding gives the value.
    public class InputAction
    {
        internal readonly List<InputBinding> bindingList = new List<InputBinding>();
        bool actuated; object lastValue;

        public string name { get; }
        public InputActionType type { get; }
        public bool enabled { get; private set; }
        public bool triggered { get; private set; }
        public ReadOnlyArray<InputBinding> bindings => new ReadOnlyArray<InputBinding>(bindingList.ToArray());
        /// <summary>
        /// Only performed is raised in this stub; there are no started or canceled callbacks as in
        /// Unity, so a release raises nothing.
        /// </summary>
        public event Action<CallbackContext> performed;

        public InputAction(string name = null, InputActionType type = default, string binding = null, string interactions = null, string processors = null, string expectedControlType = null)
        {
            this.name = name; this.type = type;
            if (binding != null) this.AddBinding(binding, interactions, null, processors);
        }

        public void Enable()
        {
            if (enabled) return;
            enabled = true; triggered = false;
            var (value, magnitude) = Evaluate();
            lastValue = value; actuated = magnitude > 0;
            InputStandIn.enabledActions.Add(this);
        }

        public void Disable()
        {
            if (!enabled) return;
            InputStandIn.enabledActions.Remove(this);
            actuated = false;
            enabled = false; triggered = false;
        }

        /// <summary>
        /// A value of another type gives default here, whereas Unity throws when TValue does not
        /// match the type the control produces.
        /// </summary>
        public TValue ReadValue<TValue>() where TValue : struct => enabled && Evaluate().value is TValue v ? v : default;
        public override string ToString() => name;

        // One frame: compare the bound controls with the previous frame and raise the callbacks.
        internal void Update()
        {
            var (value, magnitude) = Evaluate();
            bool now = magnitude > 0, was = actuated, changed = !Equals(value, lastValue);
            actuated = now; lastValue = value;
            triggered = now && (!was || (changed && type != InputActionType.Button));
            if (triggered) performed?.Invoke(new CallbackContext(this));
        }

        // Value of the strongest binding: a button gives a float, a Vector2 control or a 2D vector composite
        // (parts Up/Down/Left/Right, normalised) gives a Vector2. Nothing actuated gives (null, 0).
        (object value, float magnitude) Evaluate()
        {
            object best = null; float mag = 0;
            for (int i = 0; i < bindingList.Count; i++)
            {
                var b = bindingList[i];
                if (b.isPartOfComposite) continue;
                object v; float m;
                // Every composite is read as a 2D vector whatever its type, whereas Unity chooses
                // the composite's behaviour from its registered name.
                if (b.isComposite)
                {
                    Vector2 vec = Vector2.zero;
                    for (int j = i + 1; j < bindingList.Count && bindingList[j].isPartOfComposite; j++)
                    {
                        float p = InputStandIn.Control(bindingList[j].effectivePath)?.EvaluateMagnitude() ?? 0;
                        switch (bindingList[j].name?.ToLowerInvariant())
                        {
                            case "up": vec.y += p; break;
                            case "down": vec.y -= p; break;
                            case "left": vec.x -= p; break;
                            case "right": vec.x += p; break;
                        }
                    }
                    v = vec.normalized; m = vec.normalized.magnitude;
                }
                else
                {
                    var c = InputStandIn.Control(b.effectivePath);
                    if (c == null) continue;
                    v = c.ReadValueAsObject(); m = c.EvaluateMagnitude();
                }
                if (m > mag) { best = v; mag = m; }
            }
            return (best, mag);
        }

        public struct CallbackContext
        {
            public InputAction action { get; }
            internal CallbackContext(InputAction action) { this.action = action; }
        }
    }

    public static class InputActionSetupExtensions
    {
        /// <summary>
        /// Processors and interactions are stored on the binding but never applied when it is
        /// evaluated here, unlike Unity, which applies both.
        /// </summary>
        public static void AddBinding(this InputAction action, string path, string interactions = null, string groups = null, string processors = null)
            => action.bindingList.Add(new InputBinding(path, action.name, groups, processors, interactions));

        // e.g. AddCompositeBinding("2DVector").With("Up", "<Keyboard>/w").With("Down", "<Keyboard>/s")...
        public static CompositeSyntax AddCompositeBinding(this InputAction action, string composite, string interactions = null, string processors = null)
        {
            // Parameters in parentheses, such as a composite's mode, are dropped here, so they
            // have none of the effect they have in Unity.
            string name = composite.Split('(')[0];
            action.bindingList.Add(new InputBinding(name, action.name, null, processors, interactions, name) { isComposite = true });
            return new CompositeSyntax(action);
        }

        public struct CompositeSyntax
        {
            readonly InputAction action;
            internal CompositeSyntax(InputAction action) { this.action = action; }
            public CompositeSyntax With(string name, string binding, string groups = null, string processors = null)
            {
                action.bindingList.Add(new InputBinding(binding, action.name, groups, processors, null, name) { isPartOfComposite = true });
                return this;
            }
        }
    }

    public class InputActionReference : ScriptableObject
    {
        [SerializeField] InputAction m_Action;
        public InputAction action => m_Action;
        public void Set(InputAction action) { m_Action = action; name = action?.name; }
        public static InputActionReference Create(InputAction action)
        {
            var reference = CreateInstance<InputActionReference>();
            reference.Set(action);
            return reference;
        }
        public override string ToString() => name;
    }

    public interface IInputActionCollection : IEnumerable<InputAction>
    {
        InputBinding? bindingMask { get; set; }
        ReadOnlyArray<InputDevice>? devices { get; set; }
        ReadOnlyArray<InputControlScheme> controlSchemes { get; }
        bool Contains(InputAction action);
        void Enable();
        void Disable();
    }

    // Action maps are not read from the JSON (the game's InputMaster has none): the asset holds only its name.
    public class InputActionAsset : ScriptableObject, IInputActionCollection
    {
        readonly List<InputAction> actions = new List<InputAction>();
        public InputBinding? bindingMask { get; set; }
        public ReadOnlyArray<InputDevice>? devices { get; set; }
        /// <summary>
        /// Control schemes are never read from the JSON here, so this list is always empty.
        /// </summary>
        public ReadOnlyArray<InputControlScheme> controlSchemes => new ReadOnlyArray<InputControlScheme>(Array.Empty<InputControlScheme>());

        public static InputActionAsset FromJson(string json)
        {
            var asset = CreateInstance<InputActionAsset>();
            using var doc = JsonDocument.Parse(json);
            if (doc.RootElement.TryGetProperty("name", out var n)) asset.name = n.GetString();
            return asset;
        }

        public bool Contains(InputAction action) => actions.Contains(action);
        /// <summary>
        /// No action is ever added to this asset, so Enable and Disable do nothing and enumeration
        /// yields nothing, unlike Unity, where the asset holds the actions of its maps.
        /// </summary>
        public void Enable() => actions.ForEach(a => a.Enable());
        public void Disable() => actions.ForEach(a => a.Disable());
        public IEnumerator<InputAction> GetEnumerator() => actions.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static class InputActionRebindingExtensions
    {
        // All bindings (of the group, if given) joined with " | ".
        public static string GetBindingDisplayString(this InputAction action, InputBinding.DisplayStringOptions options = 0, string group = null)
        {
            var parts = new List<string>();
            for (int i = 0; i < action.bindingList.Count; i++)
            {
                var b = action.bindingList[i];
                if (!b.isPartOfComposite && (group == null || Array.IndexOf((b.groups ?? "").Split(';'), group) >= 0))
                    parts.Add(action.GetBindingDisplayString(i, options));
            }
            return string.Join(" | ", parts);
        }

        // The key of the (override) path, e.g. "<Keyboard>/b" -> "B", "<Mouse>/leftButton" -> "LMB";
        // a composite shows its parts joined with "/".
        public static string GetBindingDisplayString(this InputAction action, int bindingIndex, InputBinding.DisplayStringOptions options = 0)
        {
            var b = action.bindingList[bindingIndex];
            if (b.isComposite)
            {
                var parts = new List<string>();
                for (int j = bindingIndex + 1; j < action.bindingList.Count && action.bindingList[j].isPartOfComposite; j++)
                    parts.Add(action.GetBindingDisplayString(j, options));
                return string.Join("/", parts);
            }
            // Only IgnoreBindingOverrides among the options has any effect here; Unity also
            // honours the others, such as DontOmitDevice.
            string path = (options & InputBinding.DisplayStringOptions.IgnoreBindingOverrides) != 0 ? b.path : b.effectivePath;
            var control = InputStandIn.Control(path);
            if (control != null) return control.displayName;
            string last = path?.Substring(path.LastIndexOf('/') + 1) ?? "";
            return last.Length > 0 ? char.ToUpperInvariant(last[0]) + last.Substring(1) : last;
        }

        public static void ApplyBindingOverride(this InputAction action, int bindingIndex, string path)
        {
            var b = action.bindingList[bindingIndex];
            b.overridePath = path;
            action.bindingList[bindingIndex] = b;
        }

        public static RebindingOperation PerformInteractiveRebinding(this InputAction action, int bindingIndex = -1)
            => new RebindingOperation(action, bindingIndex);

        // After Start, the next button pressed (keyboard or mouse, unless excluded) becomes the override
        // path of the target binding and OnComplete is called. One operation listens at a time.
        public sealed class RebindingOperation : IDisposable
        {
            readonly List<string> excluded = new List<string>();
            Action<RebindingOperation> onComplete;
            int bindingIndex;
            public InputAction action { get; }

            internal RebindingOperation(InputAction action, int bindingIndex) { this.action = action; this.bindingIndex = bindingIndex; }

            public RebindingOperation WithTargetBinding(int bindingIndex) { this.bindingIndex = bindingIndex; return this; }
            /// <summary>
            /// Exclusion here is a case-insensitive substring test on the control path with the
            /// angle brackets stripped, not Unity's control path matching.
            /// </summary>
            public RebindingOperation WithControlsExcluding(string path) { excluded.Add(path.Trim('<', '>')); return this; }
            // A match completes at once: there are never two candidate controls to wait for here.
            public RebindingOperation OnMatchWaitForAnother(float seconds) => this;
            public RebindingOperation OnComplete(Action<RebindingOperation> callback) { onComplete = callback; return this; }

            public RebindingOperation Start() { InputStandIn.rebinding = this; return this; }
            public void Dispose() => Stop();
            void Stop() { if (InputStandIn.rebinding == this) InputStandIn.rebinding = null; }

            internal bool Accepts(InputControl control) => !excluded.Exists(e => control.path.Contains(e, StringComparison.OrdinalIgnoreCase));

            internal void Complete(InputControl control)
            {
                Stop();
                action.ApplyBindingOverride(Math.Max(bindingIndex, 0), control.path);
                onComplete?.Invoke(this);
            }
        }
    }

    // Engine side (not Unity API): the host and tests queue input here; StandIn.Step calls BeginFrame first.
    // Key names are Input System control names: "b", "space", "escape", "leftShift", "tab", "e", "1", "f1"...
    public static class InputStandIn
    {
        static readonly List<(InputControl control, Vector2 value)> queue = new List<(InputControl, Vector2)>();
        internal static readonly List<InputAction> enabledActions = new List<InputAction>();
        internal static InputActionRebindingExtensions.RebindingOperation rebinding;
        static IEnumerable<InputDevice> devices => new InputDevice[] { Keyboard.current, Mouse.current };

        public static void PressKey(string keyName) => queue.Add((Key(keyName), Vector2.right));
        public static void ReleaseKey(string keyName) => queue.Add((Key(keyName), Vector2.zero));
        public static void SetMousePosition(Vector2 world) => queue.Add((Mouse.current.position, world));
        public static void SetMouseButton(int button, bool down)
            => queue.Add((button == 0 ? Mouse.current.leftButton : button == 1 ? Mouse.current.rightButton : Mouse.current.middleButton, down ? Vector2.right : Vector2.zero));
        public static void Scroll(float amount) => queue.Add((Mouse.current.scroll, new Vector2(0, amount)));

        // Applies the queued input in order until a control would change twice (the rest waits for the
        // next frame), so a press and release given together span two frames. Then updates the enabled
        // actions and a listening rebinding operation.
        public static void BeginFrame()
        {
            foreach (var d in devices) foreach (var c in d.controls) if (c is ButtonControl b) b.down = b.up = false;
            Mouse.current.scroll.value = Vector2.zero;
            var touched = new HashSet<InputControl>();
            var pressed = new List<ButtonControl>();
            while (queue.Count > 0 && touched.Add(queue[0].control))
            {
                var (control, value) = queue[0];
                queue.RemoveAt(0);
                if (control is ButtonControl b)
                {
                    bool p = value.x > 0;
                    b.down = p && !b.pressed; b.up = !p && b.pressed; b.pressed = p;
                    if (b.down) pressed.Add(b);
                }
                else ((Vector2Control)control).value = value;
            }
            foreach (var a in enabledActions.ToArray()) if (a.enabled) a.Update();
            var op = rebinding;
            if (op != null && pressed.Find(op.Accepts) is ButtonControl hit) op.Complete(hit);
        }

        // Clears queued input, device state, enabled actions and rebinding (for tests).
        public static void Reset()
        {
            queue.Clear();
            foreach (var a in enabledActions.ToArray()) a.Disable();
            rebinding = null;
            foreach (var d in devices)
                foreach (var c in d.controls)
                    if (c is ButtonControl b) b.pressed = b.down = b.up = false; else ((Vector2Control)c).value = Vector2.zero;
        }

        // A binding path such as "<Keyboard>/b" or "<Mouse>/leftButton" to its control (null if unknown).
        internal static InputControl Control(string path)
        {
            int slash = path?.IndexOf('/') ?? -1;
            if (slash < 0) return null;
            string device = path.Substring(0, slash).Trim('<', '>');
            InputDevice d = device.Equals("Keyboard", StringComparison.OrdinalIgnoreCase) ? Keyboard.current
                : device.Equals("Mouse", StringComparison.OrdinalIgnoreCase) || device.Equals("Pointer", StringComparison.OrdinalIgnoreCase) ? Mouse.current : null;
            return d?.Find(path.Substring(slash + 1));
        }

        static KeyControl Key(string keyName)
            => Keyboard.current.Find(keyName.Substring(keyName.LastIndexOf('/') + 1)) as KeyControl ?? throw new ArgumentException($"Unknown key '{keyName}'");
    }
}
