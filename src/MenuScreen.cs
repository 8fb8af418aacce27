using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace SelvoTix.JungleBlocks
{
    /// <summary>
    /// A titled list of entries: up and down move the selection, A or Start chooses it, and B or
    /// Back cancels.
    /// </summary>
    abstract class MenuScreen : GameScreen
    {
        #region Fields

        List<MenuEntry> menuEntries = new List<MenuEntry>();
        int selectedEntry = 0;
        string menuTitle;

        #endregion

        #region Properties

        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        #endregion

        #region Initialization

        public MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Only the controlling player's pad counts, or any pad when there is none.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input.IsMenuUp(ControllingPlayer))
            {
                selectedEntry = (selectedEntry + menuEntries.Count - 1) % menuEntries.Count;
            }

            if (input.IsMenuDown(ControllingPlayer))
            {
                selectedEntry = (selectedEntry + 1) % menuEntries.Count;
            }

            PlayerIndex playerIndex;

            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                menuEntries[selectedEntry].OnSelectEntry(playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
        }

        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }

        /// <summary>
        /// Lets an entry's Selected event cancel the menu.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            OnCancel(e.PlayerIndex);
        }

        #endregion

        #region Draw

        /// <summary>
        /// The title and entries slide in from above as the menu fades on.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            float alpha = TransitionAlpha / 255f;
            float y = 200 - TransitionPosition * TransitionPosition * 200;

            ScreenManager.SpriteBatch.Begin();
            ScreenManager.DrawCentredText(menuTitle, y, Color.LightGreen * alpha);

            for (int i = 0; i < menuEntries.Count; i++)
            {
                y += ScreenManager.Font.LineSpacing * 1.5f;
                ScreenManager.DrawCentredText(menuEntries[i].Text, y, (i == selectedEntry ? Color.Yellow : Color.White) * alpha);
            }

            ScreenManager.SpriteBatch.End();
        }

        #endregion
    }
}
