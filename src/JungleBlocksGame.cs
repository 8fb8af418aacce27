/*
 * Sets up a 1280 by 720 back buffer, registers the screen manager as a component with the main
 * menu on its stack, and clears to black each frame before the components draw. A static table
 * holds four preset high scores.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace SelvoTix.JungleBlocks
{
    /// <summary>
    /// The game: a 1280x720 back buffer, the screen manager, and the main menu first.
    /// </summary>
    class JungleBlocksGame : Game
    {
        #region Fields

        GraphicsDeviceManager graphics;
        ScreenManager screenManager;

        #endregion

        /// <summary>
        /// The high score table, kept sorted highest first.
        /// </summary>
        public static class HighScores
        {
            /// <summary>
            /// The preset entries are already in descending order, 2500 down to 200.
            /// </summary>
            public static List<HighScore> Scores = new List<HighScore>
            {
                new HighScore { Gamertag = "Tiger", Level = 5, Score = 2500 },
                new HighScore { Gamertag = "Parrot", Level = 3, Score = 1200 },
                new HighScore { Gamertag = "Monkey", Level = 2, Score = 600 },
                new HighScore { Gamertag = "Frog", Level = 1, Score = 200 },
            };
        }

        #region Initialization

        public JungleBlocksGame()
        {
            Content.RootDirectory = "Content";

            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;

            screenManager = new ScreenManager(this);
            Components.Add(screenManager);

            // The menu is added before the manager initializes, so its content loads later in the
            // manager's LoadContent; null lets any pad choose an entry.
            screenManager.AddScreen(new MainMenuScreen(), null);
        }

        #endregion

        #region Draw

        protected override void Draw(GameTime gameTime)
        {
            graphics.GraphicsDevice.Clear(Color.Black);

            base.Draw(gameTime);
        }

        #endregion
    }
}
