/*
 * Shows the message in yellow with a prompt below it, both faded with the screen's transition. It
 * then waits for A or Start from the controlling pad, or from any pad when none was set, and goes
 * back to the main menu.
 */
using System;
using Microsoft.Xna.Framework;

namespace SelvoTix.JungleBlocks
{
    /// <summary>
    /// A plain message at the end of a game; A or Start from the controlling player returns to
    /// the main menu.
    /// </summary>
    class GameOverScreen : GameScreen
    {
        #region Fields

        string message;

        #endregion

        #region Initialization

        public GameOverScreen()
            : this("Game Over")
        {
        }

        protected GameOverScreen(string message)
        {
            this.message = message;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        #endregion

        #region Handle Input

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                // Load fades off every screen, this one included, before the menu is added; false
                // skips the Loading text, and null lets any pad drive the menu.
                LoadingScreen.Load(ScreenManager, false, null, new MainMenuScreen());
            }
        }

        #endregion

        #region Draw

        public override void Draw(GameTime gameTime)
        {
            // TransitionAlpha runs 0 to 255, so it is scaled to a 0 to 1 multiplier; half faded,
            // 127 gives about 0.5.
            float alpha = TransitionAlpha / 255f;

            ScreenManager.SpriteBatch.Begin();
            ScreenManager.DrawCentredText(message, 280, Color.Yellow * alpha);
            ScreenManager.DrawCentredText("Press A to continue", 380, Color.White * alpha);
            ScreenManager.SpriteBatch.End();
        }

        #endregion
    }
}
