using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Chum.Input
{
    public enum MouseButtons
    {
        LeftButton,
        MiddleButton,
        RightButton
    }

    /// <summary>
    /// The mouse, keyboard and game pads as they are this frame and as they were the frame
    /// before, so a screen can tell a new press or release from a held button. Update reads the
    /// devices; the states are public fields so that they can also be set by hand.
    /// </summary>
    public class InputState
    {
        public const int MaxInputs = 4;

        public MouseState CurrentMouseState;
        public MouseState LastMouseState;

        public KeyboardState CurrentKeyboardState;
        public KeyboardState LastKeyboardState;

        public readonly GamePadState[] CurrentGamePadStates = new GamePadState[MaxInputs];
        public readonly GamePadState[] LastGamePadStates = new GamePadState[MaxInputs];

        public void Update()
        {
            LastMouseState = CurrentMouseState;
            CurrentMouseState = Mouse.GetState();

            LastKeyboardState = CurrentKeyboardState;
            CurrentKeyboardState = Keyboard.GetState();

            for (int i = 0; i < MaxInputs; i++)
            {
                LastGamePadStates[i] = CurrentGamePadStates[i];
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);
            }
        }

        public bool IsNewMouseButtonPress(MouseButtons button)
        {
            return GetButton(CurrentMouseState, button) == ButtonState.Pressed &&
                   GetButton(LastMouseState, button) == ButtonState.Released;
        }

        public bool IsNewMouseButtonRelease(MouseButtons button)
        {
            return GetButton(CurrentMouseState, button) == ButtonState.Released &&
                   GetButton(LastMouseState, button) == ButtonState.Pressed;
        }

        /// <summary>
        /// The one keyboard belongs to the controlling player, or to player one when there is none.
        /// </summary>
        public bool IsNewKeyPress(Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            playerIndex = controllingPlayer ?? PlayerIndex.One;

            return CurrentKeyboardState.IsKeyDown(key) && LastKeyboardState.IsKeyUp(key);
        }

        /// <summary>
        /// Checks the controlling player's pad, or every pad when there is none; playerIndex tells
        /// whose pad it was.
        /// </summary>
        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;
                int i = (int)playerIndex;

                return CurrentGamePadStates[i].IsButtonDown(button) && LastGamePadStates[i].IsButtonUp(button);
            }

            for (int i = 0; i < MaxInputs; i++)
            {
                if (IsNewButtonPress(button, (PlayerIndex)i, out playerIndex))
                {
                    return true;
                }
            }

            playerIndex = PlayerIndex.One;
            return false;
        }

        /// <summary>
        /// Escape, or Back on a pad.
        /// </summary>
        public bool IsMenuCancel(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex);
        }

        private static ButtonState GetButton(MouseState state, MouseButtons button)
        {
            switch (button)
            {
                case MouseButtons.MiddleButton: return state.MiddleButton;
                case MouseButtons.RightButton: return state.RightButton;
                default: return state.LeftButton;
            }
        }
    }
}
