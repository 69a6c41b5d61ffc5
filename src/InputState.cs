/*
 * Keeps the current and previous keyboard and gamepad snapshots for each of the four player slots,
 * and answers "was this pressed just now" by comparing the two. Update must run once per frame
 * before any query because it shifts current into last and then polls fresh state; calling it
 * twice in one frame would make every press look old. The Menu and Pause properties test only the
 * player stored in TheCollector.controllingPlayer[0]. The overloads without a PlayerIndex scan all
 * four slots, and IsMenuSelect and IsMenuCancel take the player as an argument.
 */
#region Using Statements
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
#endregion

namespace TheCollector
{
    public class InputState
    {
        /// <summary>
        /// Four minus One plus one gives 4, the length of every state array; the arrays are indexed
        /// by casting PlayerIndex to int.
        /// </summary>
        public const int MaxInputs = PlayerIndex.Four - PlayerIndex.One + 1;

        public readonly KeyboardState[] CurrentKeyboardStates;
        public readonly GamePadState[] CurrentGamePadStates;

        /// <summary>
        /// These hold the previous frame's snapshots and start as defaults with nothing down, so a
        /// key already held when the game starts reads as a new press on the first Update.
        /// </summary>
        public readonly KeyboardState[] LastKeyboardStates;
        public readonly GamePadState[] LastGamePadStates;

        public InputState()
        {
            CurrentKeyboardStates = new KeyboardState[MaxInputs];
            CurrentGamePadStates = new GamePadState[MaxInputs];

            LastKeyboardStates = new KeyboardState[MaxInputs];
            LastGamePadStates = new GamePadState[MaxInputs];
        }

        /// <summary>
        /// Pushing the left stick up counts once per push, the same as a d-pad or arrow key press.
        /// </summary>
        public bool MenuUp
        {
            get { return IsNewKeyPress(Keys.Up, TheCollector.controllingPlayer[0]) || IsNewButtonPress(Buttons.DPadUp, TheCollector.controllingPlayer[0]) || IsNewButtonPress(Buttons.LeftThumbstickUp, TheCollector.controllingPlayer[0]); }
        }

        public bool MenuDown
        {
            get { return IsNewKeyPress(Keys.Down, TheCollector.controllingPlayer[0]) || IsNewButtonPress(Buttons.DPadDown, TheCollector.controllingPlayer[0]) || IsNewButtonPress(Buttons.LeftThumbstickDown, TheCollector.controllingPlayer[0]); }
        }

        public bool MenuRight
        {
            get { return IsNewKeyPress(Keys.Right, TheCollector.controllingPlayer[0]) || IsNewButtonPress(Buttons.DPadRight, TheCollector.controllingPlayer[0]) || IsNewButtonPress(Buttons.LeftThumbstickRight, TheCollector.controllingPlayer[0]); }
        }

        public bool MenuLeft
        {
            get { return IsNewKeyPress(Keys.Left, TheCollector.controllingPlayer[0]) || IsNewButtonPress(Buttons.DPadLeft, TheCollector.controllingPlayer[0]) || IsNewButtonPress(Buttons.LeftThumbstickLeft, TheCollector.controllingPlayer[0]); }
        }

        public bool MenuSelect
        {
            get { return IsNewKeyPress(Keys.Space, TheCollector.controllingPlayer[0]) || IsNewKeyPress(Keys.Enter, TheCollector.controllingPlayer[0]) || IsNewButtonPress(Buttons.Start, TheCollector.controllingPlayer[0]) || IsNewButtonPress(Buttons.A, TheCollector.controllingPlayer[0]); }
        }


        public bool MenuCancel
        {
            get { return IsNewKeyPress(Keys.Escape, TheCollector.controllingPlayer[0]) || IsNewButtonPress(Buttons.Back, TheCollector.controllingPlayer[0]) || IsNewButtonPress(Buttons.B, TheCollector.controllingPlayer[0]); }
        }

        /// <summary>
        /// Escape and Back also satisfy MenuCancel, and Start also satisfies MenuSelect, so if both
        /// are checked one press can fire a pause and a menu action in the same frame.
        /// </summary>
        public bool PauseGame
        {
            get { return IsNewKeyPress(Keys.Escape, TheCollector.controllingPlayer[0]) || IsNewButtonPress(Buttons.Back, TheCollector.controllingPlayer[0]) || IsNewButtonPress(Buttons.Start, TheCollector.controllingPlayer[0]); }
        }


        /// <summary>
        /// Reads the latest state of the keyboard and gamepad.
        /// </summary>
        public void Update()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                // The copy must come before polling; reversing the two steps would make current
                // and last equal, and no press would ever register as new.
                LastKeyboardStates[i] = CurrentKeyboardStates[i];
                LastGamePadStates[i] = CurrentGamePadStates[i];

                CurrentKeyboardStates[i] = Keyboard.GetState((PlayerIndex)i);
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);
            }
        }


        /// <summary>
        /// Helper for checking if a key was newly pressed during this update
        /// by any player.
        /// </summary>
        public bool IsNewKeyPress(Keys key)
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                // This stops at the first slot that reports the press, so the result does not say
                // which player pressed; use the PlayerIndex overload for that.
                if (IsNewKeyPress(key, (PlayerIndex)i))
                    return true;
            }

            return false;
        }


        /// <summary>
        /// Helper for checking if a key was newly pressed during this update
        /// by the specified player.
        /// </summary>
        public bool IsNewKeyPress(Keys key, PlayerIndex playerIndex)
        {
            // This is true only on the frame the key goes from up to down; holding the key returns
            // false on later frames until it is released and pressed again.
            return (CurrentKeyboardStates[(int)playerIndex].IsKeyDown(key) &&
                    LastKeyboardStates[(int)playerIndex].IsKeyUp(key));
        }


        /// <summary>
        /// Helper for checking if a button was newly pressed during this update
        /// by any player.
        /// </summary>
        public bool IsNewButtonPress(Buttons button)
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                if (IsNewButtonPress(button, (PlayerIndex)i))
                    return true;
            }

            return false;
        }


        /// <summary>
        /// Helper for checking if a button was newly pressed during this update
        /// by the specified player.
        /// </summary>
        public bool IsNewButtonPress(Buttons button, PlayerIndex playerIndex)
        {
            return (CurrentGamePadStates[(int)playerIndex].IsButtonDown(button) &&
                    LastGamePadStates[(int)playerIndex].IsButtonUp(button));
        }


        /// <summary>
        /// Checks for a "menu select" input action from the specified player.
        /// </summary>
        public bool IsMenuSelect(PlayerIndex playerIndex)
        {
            // Unlike MenuSelect, this checks the player passed in rather than
            // controllingPlayer[0].
            return IsNewKeyPress(Keys.Space, playerIndex) ||
                   IsNewKeyPress(Keys.Enter, playerIndex) ||
                   IsNewButtonPress(Buttons.A, playerIndex) ||
                   IsNewButtonPress(Buttons.Start, playerIndex);
        }


        /// <summary>
        /// Checks for a "menu cancel" input action from the specified player.
        /// </summary>
        public bool IsMenuCancel(PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.Escape, playerIndex) ||
                   IsNewButtonPress(Buttons.B, playerIndex) ||
                   IsNewButtonPress(Buttons.Back, playerIndex);
        }
    }

}
