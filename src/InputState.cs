/*
 * Keeps two snapshots of each of the four pads, last frame's and this frame's, so a press counts
 * only on the frame its button goes down. Update must run once per frame before any query. Each
 * menu query combines two buttons, and with a null controlling player it checks pads One to Four
 * in order.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace SelvoTix.JungleBlocks
{
    /// <summary>
    /// Reads the four gamepads once a frame and tells which buttons were newly pressed.
    /// </summary>
    class InputState
    {
        #region Fields

        public const int MaxInputs = 4;

        public readonly GamePadState[] CurrentGamePadStates = new GamePadState[MaxInputs];
        public readonly GamePadState[] LastGamePadStates = new GamePadState[MaxInputs];

        #endregion

        #region Public Methods

        public void Update()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                // Shifting current into last before reading makes the pair span one frame; a
                // second Update in the same frame would make a press seen by the first call no
                // longer new.
                LastGamePadStates[i] = CurrentGamePadStates[i];
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);
            }
        }

        /// <summary>
        /// True when the button is down now and was up last frame. With a controlling player only
        /// that pad counts; with null any pad does, and playerIndex tells which one pressed it.
        /// </summary>
        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                // playerIndex is the controlling pad itself, even when nothing was pressed.
                playerIndex = controllingPlayer.Value;
                int i = (int)playerIndex;
                return CurrentGamePadStates[i].IsButtonDown(button) && LastGamePadStates[i].IsButtonUp(button);
            }

            // With no controlling player the first pad, in order One to Four, with a new press
            // wins and its index stays in playerIndex; when none pressed, playerIndex ends as
            // Four.
            return IsNewButtonPress(button, PlayerIndex.One, out playerIndex) ||
                   IsNewButtonPress(button, PlayerIndex.Two, out playerIndex) ||
                   IsNewButtonPress(button, PlayerIndex.Three, out playerIndex) ||
                   IsNewButtonPress(button, PlayerIndex.Four, out playerIndex);
        }

        public bool IsMenuSelect(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // A is checked before Start, so when both are new presses playerIndex comes from the A
            // press.
            return IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
        }

        public bool IsMenuCancel(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewButtonPress(Buttons.B, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex);
        }

        public bool IsMenuUp(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewButtonPress(Buttons.DPadUp, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.LeftThumbstickUp, controllingPlayer, out playerIndex);
        }

        public bool IsMenuDown(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewButtonPress(Buttons.DPadDown, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.LeftThumbstickDown, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// A new press of Start or Back.
        /// </summary>
        public bool IsPauseGame(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            // Start and Back are also select and cancel buttons, so a screen that checks both
            // kinds sees one press as each.
            return IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex);
        }

        #endregion
    }
}
