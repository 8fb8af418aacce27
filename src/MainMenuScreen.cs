using Microsoft.Xna.Framework;

namespace SelvoTix.JungleBlocks
{
    /// <summary>
    /// The first screen: any pad may choose single player, co-op or leaving the game.
    /// </summary>
    class MainMenuScreen : MenuScreen
    {
        #region Initialization

        public MainMenuScreen()
            : base("Jungle Blocks")
        {
            MenuEntry playGameMenuEntry = new MenuEntry("Play");
            MenuEntry coopGameMenuEntry = new MenuEntry("Co-op");
            MenuEntry exitMenuEntry = new MenuEntry("Exit");

            playGameMenuEntry.Selected += PlayGameMenuEntrySelected;
            coopGameMenuEntry.Selected += CoopGameMenuEntrySelected;
            exitMenuEntry.Selected += OnCancel;

            MenuEntries.Add(playGameMenuEntry);
            MenuEntries.Add(coopGameMenuEntry);
            MenuEntries.Add(exitMenuEntry);
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// The pad that chose Play is player one, at level 1.
        /// </summary>
        void PlayGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new GameplayScreen(1, false, e.PlayerIndex, null));
        }

        /// <summary>
        /// The pad that chose Co-op is player one; player two is pad One, or pad Two when pad One
        /// chose.
        /// </summary>
        void CoopGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            PlayerIndex playerTwoIndex = e.PlayerIndex == PlayerIndex.One ? PlayerIndex.Two : PlayerIndex.One;
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new GameplayScreen(1, true, e.PlayerIndex, playerTwoIndex));
        }

        /// <summary>
        /// Leaving the main menu leaves the game.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            ScreenManager.Game.Exit();
        }

        #endregion
    }
}
