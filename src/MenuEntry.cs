using System;
using Microsoft.Xna.Framework;

namespace SelvoTix.JungleBlocks
{
    /// <summary>
    /// One line of a MenuScreen. Selected is raised with the pad that chose it.
    /// </summary>
    class MenuEntry
    {
        #region Properties

        public string Text { get; set; }

        public event EventHandler<PlayerIndexEventArgs> Selected;

        #endregion

        #region Initialization

        public MenuEntry(string text)
        {
            Text = text;
        }

        #endregion

        #region Events

        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            if (Selected != null)
            {
                Selected(this, new PlayerIndexEventArgs(playerIndex));
            }
        }

        #endregion
    }
}
