using UnityEngine.InputSystem;

/// <summary>
/// Written by hand in the form the Input System generates from the project's actions asset.
/// </summary>
public class PlayerControls
{
    public UIActions UI { get; } = new UIActions();
    public PlayerActions Player { get; } = new PlayerActions();

    /// <summary>
    /// The UI map: one keyboard key per action.
    /// </summary>
    public class UIActions
    {
        public InputAction Cancel { get; } = new InputAction("Cancel", "<Keyboard>/escape");
        public InputAction Test { get; } = new InputAction("Test", "<Keyboard>/y");
        public InputAction HideUI { get; } = new InputAction("HideUI", "<Keyboard>/h");
        public InputAction SpeedUp { get; } = new InputAction("SpeedUp", "<Keyboard>/f");
        public InputAction SpeedDown { get; } = new InputAction("SpeedDown", "<Keyboard>/s");
        public InputAction SpeedZero { get; } = new InputAction("SpeedZero", "<Keyboard>/n");

        private InputAction[] Actions => new[] { Cancel, Test, HideUI, SpeedUp, SpeedDown, SpeedZero };

        public void Enable()
        {
            foreach (InputAction action in Actions)
            {
                action.Enable();
            }
        }

        public void Disable()
        {
            foreach (InputAction action in Actions)
            {
                action.Disable();
            }
        }
    }

    /// <summary>
    /// The Player map; no code reads its actions.
    /// </summary>
    public class PlayerActions
    {
        public void Enable()
        {
        }

        public void Disable()
        {
        }
    }
}
