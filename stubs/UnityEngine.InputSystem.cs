// Stand-in for the game engine's Input System package (InputAction); not the package itself.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// Bound to one keyboard key ("&lt;Keyboard&gt;/escape"); EngineLoop.PressKey raises started, the release a frame
    /// later raises canceled, on enabled actions.
    /// </summary>
    public class InputAction
    {
        internal static readonly List<InputAction> all = new List<InputAction>();
        readonly string key;
        bool enabled;

        public InputAction(string name, string binding)
        {
            key = binding.Substring(binding.LastIndexOf('/') + 1);
            all.Add(this);
        }

        public event Action<CallbackContext> started;

        public event Action<CallbackContext> canceled;

        public void Enable()
        {
            enabled = true;
        }

        public void Disable()
        {
            enabled = false;
        }

        internal static void KeyChanged(KeyCode code, bool down)
        {
            foreach (InputAction action in all.ToArray())
            {
                if (action.enabled && string.Equals(action.key, code.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    try
                    {
                        (down ? action.started : action.canceled)?.Invoke(default);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }

        public struct CallbackContext
        {
        }
    }
}
