using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SelvoTix.JungleBlocks
{
    /// <summary>
    /// Holds the stack of screens: updates them top-down, gives input to the top active screen
    /// only, and draws them bottom-up.
    /// </summary>
    class ScreenManager : DrawableGameComponent
    {
        #region Fields

        List<GameScreen> screens = new List<GameScreen>();
        List<GameScreen> screensToUpdate = new List<GameScreen>();

        InputState input = new InputState();

        Texture2D blankTexture;

        bool isInitialized;

        #endregion

        #region Properties

        public SpriteBatch SpriteBatch { get; private set; }

        /// <summary>
        /// The font the menus and messages are written in.
        /// </summary>
        public SpriteFont Font { get; private set; }

        #endregion

        #region Initialization

        public ScreenManager(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            isInitialized = true;
        }

        protected override void LoadContent()
        {
            SpriteBatch = new SpriteBatch(GraphicsDevice);
            Font = Game.Content.Load<SpriteFont>("ScoreFont");
            blankTexture = new Texture2D(GraphicsDevice, 1, 1);
            blankTexture.SetData(new[] { Color.White });

            foreach (GameScreen screen in screens)
            {
                screen.LoadContent();
            }
        }

        protected override void UnloadContent()
        {
            foreach (GameScreen screen in screens)
            {
                screen.UnloadContent();
            }
        }

        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime)
        {
            input.Update();

            // A copy, since screens add and remove screens while they update.
            screensToUpdate.Clear();
            screensToUpdate.AddRange(screens);

            bool otherScreenHasFocus = !Game.IsActive;
            bool coveredByOtherScreen = false;

            for (int i = screensToUpdate.Count - 1; i >= 0; i--)
            {
                GameScreen screen = screensToUpdate[i];
                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                if (screen.ScreenState == ScreenState.TransitionOn || screen.ScreenState == ScreenState.Active)
                {
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(input);
                        otherScreenHasFocus = true;
                    }

                    if (!screen.IsPopup)
                    {
                        coveredByOtherScreen = true;
                    }
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            foreach (GameScreen screen in screens)
            {
                if (screen.ScreenState != ScreenState.Hidden)
                {
                    screen.Draw(gameTime);
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds a screen on top. Its content is loaded now if the manager is ready, else when it is.
        /// </summary>
        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            screen.IsExiting = false;

            if (isInitialized)
            {
                screen.LoadContent();
            }

            screens.Add(screen);
        }

        /// <summary>
        /// Removes a screen at once; GameScreen.ExitScreen fades it off first.
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            if (isInitialized)
            {
                screen.UnloadContent();
            }

            screens.Remove(screen);
            screensToUpdate.Remove(screen);
        }

        public GameScreen[] GetScreens()
        {
            return screens.ToArray();
        }

        /// <summary>
        /// Dims everything drawn so far, such as the game under a popup. Alpha runs 0 to 255.
        /// </summary>
        public void FadeBackBufferToBlack(int alpha)
        {
            SpriteBatch.Begin();
            SpriteBatch.Draw(blankTexture, GraphicsDevice.Viewport.Bounds, Color.Black * (alpha / 255f));
            SpriteBatch.End();
        }

        /// <summary>
        /// Writes a line in Font, centred across the screen at height y. Call between
        /// SpriteBatch.Begin and End.
        /// </summary>
        public void DrawCentredText(string text, float y, Color color)
        {
            Vector2 size = Font.MeasureString(text);
            Vector2 position = new Vector2((GraphicsDevice.Viewport.Width - size.X) / 2, y);
            SpriteBatch.DrawString(Font, text, position + new Vector2(2, 2), Color.Black * (color.A / 255f));
            SpriteBatch.DrawString(Font, text, position, color);
        }

        #endregion
    }
}
