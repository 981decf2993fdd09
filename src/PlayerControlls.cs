using UnityEngine.InputSystem;

/// <summary>
/// The game's input actions (in Unity, the class generated from its input actions asset): the
/// Ingame map with its buttons and the Steering value, whose x steers.
/// </summary>
public class PlayerControlls
{
    public PlayerControlls()
    {
        Ingame = new IngameActions();
    }

    public IngameActions Ingame { get; }

    public void Enable() => Ingame.Enable();

    public void Disable() => Ingame.Disable();

    public class IngameActions
    {
        public InputAction Action { get; } = new InputAction("Action", InputActionType.Button, "<Keyboard>/space");
        public InputAction StartGame { get; } = new InputAction("StartGame", InputActionType.Button, "<Keyboard>/enter");
        public InputAction Debug_Die { get; } = new InputAction("Debug_Die", InputActionType.Button, "<Keyboard>/k");
        public InputAction LeftSelect { get; } = new InputAction("LeftSelect", InputActionType.Button, "<Keyboard>/leftArrow");
        public InputAction RightSelect { get; } = new InputAction("RightSelect", InputActionType.Button, "<Keyboard>/rightArrow");
        public InputAction Restart { get; } = new InputAction("Restart", InputActionType.Button, "<Keyboard>/r");
        public InputAction Debug_LevelUp { get; } = new InputAction("Debug_LevelUp", InputActionType.Button, "<Keyboard>/l");
        public InputAction Steering { get; } = new InputAction("Steering", InputActionType.Value);

        public IngameActions()
        {
            Steering.AddCompositeBinding("2DVector").With("Left", "<Keyboard>/a").With("Right", "<Keyboard>/d");
        }

        InputAction[] All => new[] { Action, StartGame, Debug_Die, LeftSelect, RightSelect, Restart, Debug_LevelUp, Steering };

        public void Enable()
        {
            foreach (InputAction action in All) action.Enable();
        }

        public void Disable()
        {
            foreach (InputAction action in All) action.Disable();
        }
    }
}
