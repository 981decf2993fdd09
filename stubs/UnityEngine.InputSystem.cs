// Stand-in for Unity's Input System (UnityEngine.InputSystem, and its Utilities namespace): actions
// bound to keyboard controls. Keyboard is the host's side: a press fires `performed` on every
// enabled button action bound to the key, and a 2D-vector composite reads the keys held.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public enum InputActionType { Value, Button }

    public class InputAction
    {
        internal static readonly List<InputAction> s_Enabled = new List<InputAction>();
        readonly List<(string part, string path)> m_Bindings = new List<(string, string)>();
        readonly InputActionType m_Type;

        public InputAction(string name = null, InputActionType type = default, string binding = null)
        {
            m_Type = type;
            if (binding != null) m_Bindings.Add((null, binding));
        }

        public bool enabled => s_Enabled.Contains(this);
        public event Action<CallbackContext> performed;

        public void Enable()
        {
            if (!enabled) s_Enabled.Add(this);
        }

        public void Disable() => s_Enabled.Remove(this);

        public CompositeSyntax AddCompositeBinding(string composite) => new CompositeSyntax(this);

        /// <summary>A 2D-vector composite of Left and Right parts: each held part adds its direction.</summary>
        public TValue ReadValue<TValue>() where TValue : struct
        {
            var value = Vector2.zero;
            foreach (var (part, path) in m_Bindings.Where(b => Keyboard.s_Held.Contains(b.path)))
                value += new Vector2(part == "Left" ? -1 : part == "Right" ? 1 : 0, 0);
            return (TValue)(object)value;
        }

        internal void Press(string path)
        {
            if (m_Type != InputActionType.Button || !m_Bindings.Any(b => b.path == path)) return;
            try
            {
                performed?.Invoke(default);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        public struct CallbackContext
        {
        }

        public struct CompositeSyntax
        {
            readonly InputAction m_Action;
            internal CompositeSyntax(InputAction action) { m_Action = action; }

            public CompositeSyntax With(string name, string binding)
            {
                m_Action.m_Bindings.Add((name, binding));
                return this;
            }
        }
    }

    /// <summary>The keyboard, driven by the host with control paths such as "&lt;Keyboard&gt;/space".</summary>
    public static class Keyboard
    {
        internal static readonly HashSet<string> s_Held = new HashSet<string>();

        public static void Press(string path)
        {
            s_Held.Add(path);
            foreach (InputAction action in InputAction.s_Enabled.ToArray()) action.Press(path);
        }

        public static void Release(string path) => s_Held.Remove(path);
    }
}

namespace UnityEngine.InputSystem.Utilities
{
}
