/*
 * Runs one level of a paddle-and-ball block breaker for one or two gamepad players. LoadContent
 * builds the level's tiles from a small level image and places the paddles. HandleInput turns
 * stick and D-pad input into paddle velocity and launches the ball. Update then moves paddles and
 * ball, resolves wall, paddle and tile bounces, and checks for a lost ball, a cleared level and a
 * negative score, in that order. Positions and velocities are shared fields, with velocities in
 * pixels per millisecond. Score and streak belong to this screen only; clearing the level loads a
 * fresh screen for the next level or the completed screen.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SelvoTix.JungleBlocks
{
    /// <summary>
    /// This screen implements the actual game logic.
    /// </summary>
    class GameplayScreen : GameScreen
    {
        #region Fields

        ContentManager content;
        Texture2D backgroundTexture;

        bool isTwoPlayer;

        GameObject playerOne;
        GameObject playerTwo;

        /// <summary>
        /// Start points mark the bottom centre of each paddle on the field's lower edge (y 648).
        /// 640 is the centre of the field; 384 and 896 are the centres of its left half (128 to
        /// 640) and right half (640 to 1152).
        /// </summary>
        Vector2 playerOneStartSinglePlayer = new Vector2(640, 648);
        Vector2 playerOneStartTwoPlayer = new Vector2(384, 648);
        Vector2 playerTwoStartTwoPlayer = new Vector2(896, 648);

        /// <summary>
        /// Paddle speeds are in pixels per millisecond: input adds 0.5 per press or full stick,
        /// friction removes 0.2 per update, and speed is capped at 1.5 in either direction.
        /// </summary>
        float paddleMovementMultiplier = 0.5f;
        float paddleFriction = 0.2f;
        float paddleMaxVelocity = 1.5f;

        PlayerIndex playerOneIndex;
        PlayerIndex? playerTwoIndex;

        /// <summary>
        /// While ballAttached is true the ball rides on a paddle; playerOneBall picks which one,
        /// and it only changes in two-player games.
        /// </summary>
        bool ballAttached = true;
        bool playerOneBall = true;

        List<Tile> tiles;
        Texture2D tile1;
        Texture2D tile2;
        Texture2D tile3;
        Texture2D broken1;
        Texture2D broken2;

        GameObject ball;

        /// <summary>
        /// Playfield of 1024 by 576 pixels starting at (128, 72), so its right edge is 1152, its
        /// bottom is 648 and its horizontal centre is 640.
        /// </summary>
        Rectangle gameField = new Rectangle(128, 72, 1024, 576);

        SoundEffect ballBounceSound;
        SoundEffect ballPaddleSound;
        SoundEffect ballTileSound;
        SoundEffect ballLostSound;
        SoundEffect levelClearedSound;

        SoundEffectInstance ballBounceSoundInstance;
        SoundEffectInstance ballPaddleSoundInstance;
        SoundEffectInstance ballTileSoundInstance;
        SoundEffectInstance ballLostSoundInstance;
        SoundEffectInstance levelClearedSoundInstance;

        int currentLevel;
        int maxLevels = 15;

        SpriteFont scoreFont;
        int currentScore;
        string currentScoreString = "0";
        int currentStreak;
        string currentStreakString;
        /// <summary>
        /// How far, in pixels, the ball's leading edge may sit inside a tile's edge and still count
        /// as striking that side. Example: moving right, the ball flips horizontally only if its
        /// right edge lies between tile.X and tile.X + 20.
        /// </summary>
        int tileOverlapThresholdX = 20;
        int tileOverlapThresholdY = 10;
        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public GameplayScreen(int currentLevel, bool isTwoPlayer, PlayerIndex playerOneIndex, PlayerIndex? playerTwoIndex)
        {
            // Each new screen starts with currentScore at zero, because the constructor takes no
            // score.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            this.isTwoPlayer = isTwoPlayer;
            this.currentLevel = currentLevel;
            
            this.playerOneIndex = playerOneIndex;
            this.playerTwoIndex = playerTwoIndex;
        }


        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            // The ContentManager is created once and owned by this screen, so UnloadContent can
            // release everything loaded here in one call.
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            backgroundTexture = content.Load<Texture2D>("GameBackground");
            scoreFont = content.Load<SpriteFont>("ScoreFont");

            tile1 = content.Load<Texture2D>("OrangeBlock");
            tile2 = content.Load<Texture2D>("GreenBlock");
            tile3 = content.Load<Texture2D>("YellowBlock");

            broken1 = content.Load<Texture2D>("Broken1");
            broken2 = content.Load<Texture2D>("Broken2");

            ball = new GameObject();
            ball.Texture = content.Load<Texture2D>("Ball");

            ballBounceSound = content.Load<SoundEffect>("BallBounce");
            ballPaddleSound = content.Load<SoundEffect>("PaddleHit");
            ballTileSound = content.Load<SoundEffect>("Score");
            ballLostSound = content.Load<SoundEffect>("BallLost");
            levelClearedSound = content.Load<SoundEffect>("BallBounce");

            // PopulateLevel needs the tile textures and broken textures loaded above, because it
            // stores those references in each Tile.
            PopulateLevel();

            if (isTwoPlayer)
            {
                playerOne = new GameObject();
                playerOne.Texture = content.Load<Texture2D>("Paddle1");
                playerOne.Position = playerOneStartTwoPlayer;

                playerTwo = new GameObject();
                playerTwo.Texture = content.Load<Texture2D>("Paddle2");
                playerTwo.Position = playerTwoStartTwoPlayer;

                // The offsets move the position from the bottom-centre start point to the
                // texture's top-left corner, which is where drawing and collision measure from.
                playerOne.Position.X -= playerOne.Texture.Width / 2;
                playerOne.Position.Y -= playerOne.Texture.Height;

                playerTwo.Position.X -= playerTwo.Texture.Width / 2;
                playerTwo.Position.Y -= playerTwo.Texture.Height;
            }
            else
            {
                playerOne = new GameObject();
                playerOne.Texture = content.Load<Texture2D>("Paddle1");
                playerOne.Position = playerOneStartSinglePlayer;

                playerOne.Position.X -= playerOne.Texture.Width / 2;
                playerOne.Position.Y -= playerOne.Texture.Height;
            }
        }

        private void PopulateLevel()
        {
            // Level images are named by number, so level 3 loads "Levels\Level3".
            Texture2D tileData = content.Load<Texture2D>("Levels\\Level" + currentLevel);
            tiles = new List<Tile>();

            // Exactly 150 colours are read, so the level image is expected to be 15 by 10 pixels,
            // one pixel per grid cell, stored row by row.
            Color[] data = new Color[15 * 10];
            tileData.GetData<Color>(data);
            // The grid starts at (160, 96) with 64 by 32 cells, so 15 columns span x 160 to 1120
            // and 10 rows span y 96 to 416, inside the playfield with 32 pixels to spare on each
            // side.
            Vector2 tilePosition = new Vector2(160, 96);
            for (int x = 0; x < 15; x++)
            {
                for (int y = 0; y < 10; y++)
                {
                    Color pixel = data[(y * 15) + x];
                    // Pixel colour selects the tile kind: red gives one life, lime gives two with
                    // one broken texture, and blue gives three with two broken textures. Any other
                    // colour leaves the cell empty.
                    if (pixel == Color.Red)
                    {
                        tiles.Add(new Tile
                        {
                            Texture = tile1,
                            Position = tilePosition + new Vector2(x * 64, y * 32),
                            Lives = 1
                        });
                    }
                    else if (pixel == Color.Lime)
                    {
                        tiles.Add(new Tile
                        {
                            Texture = tile2,
                            BrokenTextures = new Texture2D[] { broken1 },
                            Position = tilePosition + new Vector2(x * 64, y * 32),
                            Lives = 2
                        });
                    }
                    else if (pixel == Color.Blue)
                    {
                        tiles.Add(new Tile
                        {
                            Texture = tile3,
                            BrokenTextures = new Texture2D[] { broken1, broken2 },
                            Position = tilePosition + new Vector2(x * 64, y * 32),
                            Lives = 3
                        });
                    }
                    
                }
            }
        }

        /// <summary>
        /// Unload graphics content used by the game.
        /// </summary>
        public override void UnloadContent()
        {
            content.Unload();
        }


        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the state of the game. This method checks the GameScreen.IsActive
        /// property, so the game will stop updating when the pause menu is active,
        /// or if you tab away to a different application.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, false);

            if (IsActive)
            {
                if (isTwoPlayer)
                {
                    UpdatePlayer(gameTime, playerOne);
                    UpdatePlayer(gameTime, playerTwo);

                    // In two-player games each paddle is kept to its own half. Player one's left
                    // edge stays between 128 and 640 minus its width; player two's stays between
                    // 640 and 1152 minus its width.
                    playerOne.Position.X = MathHelper.Clamp(playerOne.Position.X, gameField.Left, gameField.Center.X - playerOne.Texture.Width);
                    playerTwo.Position.X = MathHelper.Clamp(playerTwo.Position.X, gameField.Center.X, gameField.Right - playerTwo.Texture.Width);
                }
                else
                {
                    UpdatePlayer(gameTime, playerOne);
                    playerOne.Position.X = MathHelper.Clamp(playerOne.Position.X, gameField.Left, gameField.Right - playerOne.Texture.Width);
                }

                // The ball moves first, so the paddle and tile tests below see its new position
                // for this frame.
                UpdateBall(gameTime);
                HandlePaddleCollissions(gameTime);
                HandleTileCollissions(gameTime);

                // Tile animations advance after the collision pass. Tiles that finish here are
                // removed on the next frame's collision pass.
                foreach (Tile tile in tiles) { tile.Update(gameTime); }

                // A negative score is checked last, after the lost-ball penalty has been applied.
                HandleLostBall();

                HandleLevelComplete();

                HandleGameOver();
            }
        }

        private void HandleGameOver()
        {
            // Losing a ball costs 20 points, so losing the first ball at a score of zero gives -20
            // and ends the game.
            if (currentScore < 0)
            {
                LoadingScreen.Load(ScreenManager, false, ControllingPlayer, new GameOverScreen());
            }
        }

        private void HandleLevelComplete()
        {
            // The list only empties once every hit tile has finished animating and been removed in
            // HandleTileCollissions, so the level ends a little after the last hit.
            if (tiles.Count == 0)
            {
                // The score is compared against the last entry of the high score list, which the
                // sort below keeps in descending order. A new entry is added and the list
                // re-sorted; nothing is removed here.
                if (!Guide.IsTrialMode && currentScore > JungleBlocksGame.HighScores.Scores[JungleBlocksGame.HighScores.Scores.Count - 1].Score)
                {
                    string gamertag = null;

                    if (isTwoPlayer)
                    {
                        string gamer1 = Gamer.SignedInGamers[playerOneIndex] != null ? Gamer.SignedInGamers[playerOneIndex].Gamertag : "Guest";
                        // playerTwoIndex.Value is only read on the two-player branch. A player who
                        // is not signed in is recorded as "Guest", and two guests are merged into
                        // a single "Guests (co-op)" name.
                        string gamer2 = Gamer.SignedInGamers[playerTwoIndex.Value] != null ? Gamer.SignedInGamers[playerTwoIndex.Value].Gamertag : "Guest";
                        gamertag = gamer1 + " and " + gamer2 + " (co-op)";

                        if (gamertag == "Guest and Guest (co-op)")
                        {
                            gamertag = "Guests (co-op)";
                        }
                    }
                    else
                    {
                        gamertag = Gamer.SignedInGamers[playerOneIndex] != null ? Gamer.SignedInGamers[playerOneIndex].Gamertag : "Guest";
                    }

                    JungleBlocksGame.HighScores.Scores.Add(new HighScore { Gamertag = gamertag, Level = currentLevel, Score = currentScore });
                    JungleBlocksGame.HighScores.Scores.Sort((s1, s2) => s2.Score.CompareTo(s1.Score));
                }

                PlaySound(levelClearedSound, ref levelClearedSoundInstance, 0.5f);

                // Trial players go to the completed screen after any cleared level, and
                // full-version players go there after level 15. Otherwise a new screen starts the
                // next level with the same players.
                if (Guide.IsTrialMode || currentLevel == maxLevels)
                {
                    LoadingScreen.Load(ScreenManager, false, ControllingPlayer, new CompletedScreen());
                    return;
                }
                
                LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GameplayScreen(currentLevel + 1, isTwoPlayer, playerOneIndex, playerTwoIndex));
            }
        }

        private void HandleLostBall()
        {
            // 720 is below the playfield's bottom edge at 648. There is no bottom wall, so a ball
            // that misses the paddle falls until it passes this line.
            if (ball.Position.Y > 720)
            {
                // Reattaching hands the ball to whichever paddle playerOneBall now names. In
                // two-player games that was flipped at launch, so the other player serves.
                ballAttached = true;
                PlaySound(ballLostSound, ref ballLostSoundInstance, 0.3f);
                currentStreak = 0;
                SubtractScore(20);
            }
        }

        private void HandleTileCollissions(GameTime gameTime)
        {
            // Bounds are taken once, before the loop. Several tiles can be hit in one frame, and
            // each hit may flip the velocity again.
            Rectangle ballBounds = new Rectangle((int)ball.Position.X, (int)ball.Position.Y, ball.Texture.Width, ball.Texture.Height);
            for (int i = 0; i < tiles.Count; i++)
            {
                Tile tile = tiles[i];
                if (tile.Active)
                {
                    // Tile bounds use the full texture size, so tile textures are expected to
                    // match the 64 by 32 grid spacing.
                    Rectangle tileBounds = new Rectangle((int)tile.Position.X, (int)tile.Position.Y, tile.Texture.Width, tile.Texture.Height);
                    if (ballBounds.Intersects(tileBounds))
                    {
                        tile.Active = false;

                        // The horizontal and vertical tests are separate, so a corner hit can
                        // reverse both axes. A hit deep inside a tile, beyond both thresholds,
                        // reverses neither, and the ball keeps going.
                        if (ball.Velocity.X > 0 && ball.Position.X + ball.Texture.Width >= tile.Position.X && ball.Position.X + ball.Texture.Width <= tile.Position.X + tileOverlapThresholdX)
                        {
                            ball.Velocity.X = -ball.Velocity.X;
                        }
                        else if (ball.Velocity.X < 0 && ball.Position.X >= tile.Position.X + tile.Texture.Width - tileOverlapThresholdX && ball.Position.X <= tile.Position.X + tile.Texture.Width)
                        {
                            ball.Velocity.X = -ball.Velocity.X;
                        }

                        if (ball.Velocity.Y > 0 && ball.Position.Y + ball.Texture.Height >= tile.Position.Y && ball.Position.Y + ball.Texture.Height <= tile.Position.Y + tileOverlapThresholdY)
                        {
                            ball.Velocity.Y = -ball.Velocity.Y;
                        }
                        else if (ball.Velocity.Y < 0 && ball.Position.Y >= tile.Position.Y + tile.Texture.Height - tileOverlapThresholdY && ball.Position.Y <= tile.Position.Y + tile.Texture.Height)
                        {
                            ball.Velocity.Y = -ball.Velocity.Y;
                        }

                        // The streak counts tile hits since the ball last touched a paddle or was
                        // lost. It is incremented before scoring, so the first hit scores at x1.
                        PlaySound(ballTileSound, ref ballTileSoundInstance, 0.3f);
                        currentStreak++;
                        if (currentStreak > 1)
                        {
                            currentStreakString = "x" + currentStreak.ToString();
                        }

                        if (!tile.Active)
                        {
                            // Points come from the tile's texture and are multiplied by the
                            // streak. For example, an orange tile scores 10, and a yellow tile hit
                            // as the third in a streak scores 30 × 3 = 90.
                            if (tile.Texture == tile1)
                            {
                                AddScore(10);
                            }
                            else if (tile.Texture == tile2)
                            {
                                AddScore(20);
                            }
                            else if (tile.Texture == tile3)
                            {
                                AddScore(30);
                            }
                        }
                    }                    
                }
                else if (tile.HasFinishedAnimating)
                {
                    // Stepping i back after a removal keeps the next tile from being skipped,
                    // since later items shift down one place.
                    tiles.Remove(tile);
                    i--;
                }
            }
        }

        private void AddScore(int amount)
        {
            // The streak multiplies only gains; SubtractScore takes off the flat amount.
            currentScore += amount * currentStreak;
            currentScoreString = currentScore.ToString();
        }

        private void SubtractScore(int amount)
        {
            currentScore -= amount;
            currentScoreString = currentScore.ToString();
        }

        private void HandlePaddleCollissions(GameTime gameTime)
        {
            HandlePaddleCollission(gameTime, playerOne);
            if (isTwoPlayer)
            {
                HandlePaddleCollission(gameTime, playerTwo);
            }
        }

        /// <summary>
        /// The hit requires the ball's horizontal centre to be over the paddle, its bottom edge in
        /// the paddle's upper half, and downward motion. Because it needs downward motion, a ball
        /// already sent upward is not caught again next frame.
        /// </summary>
        private void HandlePaddleCollission(GameTime gameTime, GameObject player)
        {
            // make sure we hit player
            if (ball.Position.X + ball.Texture.Width / 2 > player.Position.X &&
                ball.Position.X + ball.Texture.Width / 2 < player.Position.X + player.Texture.Width &&
                ball.Position.Y + ball.Texture.Height > player.Position.Y &&
                ball.Position.Y + ball.Texture.Height < player.Position.Y + player.Texture.Height / 2 &&
                ball.Velocity.Y > 0)
            {
                ball.Velocity.Y *= -1;
                // The ball is pushed up by twice this frame's travel so that it clears the
                // paddle's top half.
                ball.Position.Y += ball.Velocity.Y * (float)gameTime.ElapsedGameTime.TotalMilliseconds * 2;
                // The paddle's motion steers the ball. For example, ball X velocity 0.2 and paddle
                // velocity 1.0 blend to 0.6.
                ball.Velocity.X = MathHelper.Lerp(ball.Velocity.X, player.Velocity.X, 0.5f);
                PlaySound(ballPaddleSound, ref ballPaddleSoundInstance, 0.3f);
                // Touching the paddle ends the tile streak.
                currentStreak = 0;
            }
        }

        private void UpdateBall(GameTime gameTime)
        {
            if (ballAttached)
            {
                if (playerOneBall)
                {
                    // An attached ball is centred on the owning paddle and sits just above it. It
                    // follows the paddle each frame until launched.
                    ball.Position = playerOne.Position + new Vector2(playerOne.Texture.Width / 2 - ball.Texture.Width / 2, -ball.Texture.Height);
                }
                else
                {
                    ball.Position = playerTwo.Position + new Vector2(playerTwo.Texture.Width / 2 - ball.Texture.Width / 2, -ball.Texture.Height);
                }
            }
            else
            {
                // Velocity is in pixels per millisecond, so movement scales with frame time. For
                // example, -0.375 over 16 ms moves the ball up 6 pixels.
                ball.Position += ball.Velocity * (float)gameTime.ElapsedGameTime.TotalMilliseconds;

                // Each wall test also checks the direction of travel, so a ball still outside the
                // wall after bouncing is not flipped back the next frame. The push of twice this
                // frame's travel moves it back inside.
                if (ball.Position.X < gameField.X && ball.Velocity.X < 0)
                {
                    ball.Velocity.X = -ball.Velocity.X;
                    ball.Position.X += ball.Velocity.X * (float)gameTime.ElapsedGameTime.TotalMilliseconds * 2;
                    PlaySound(ballBounceSound, ref ballBounceSoundInstance, 0.3f);
                }
                if (ball.Position.X + ball.Texture.Width > gameField.X + gameField.Width && ball.Velocity.X > 0)
                {
                    ball.Velocity.X = -ball.Velocity.X;
                    ball.Position.X += ball.Velocity.X * (float)gameTime.ElapsedGameTime.TotalMilliseconds * 2;
                    PlaySound(ballBounceSound, ref ballBounceSoundInstance, 0.3f);
                }
                if (ball.Position.Y < gameField.Y && ball.Velocity.Y < 0)
                {
                    ball.Velocity.Y = -ball.Velocity.Y;
                    ball.Position.Y += ball.Velocity.Y * (float)gameTime.ElapsedGameTime.TotalMilliseconds * 2;
                    PlaySound(ballBounceSound, ref ballBounceSoundInstance, 0.3f);
                }
            }
        }

        private void PlaySound(SoundEffect sound, ref SoundEffectInstance soundInstance)
        {
            if (soundInstance != null)
            {
                soundInstance.Play();
            }
            else
            {
                soundInstance = sound.CreateInstance();
                soundInstance.Play();
            }
        }

        /// <summary>
        /// The volume is set only when the instance is first created. Later calls reuse the same
        /// instance, one per effect field, at that volume.
        /// </summary>
        private void PlaySound(SoundEffect sound, ref SoundEffectInstance soundInstance, float volume)
        {
            if (soundInstance != null)
            {
                soundInstance.Play();
            }
            else
            {
                soundInstance = sound.CreateInstance();
                soundInstance.Volume = volume;
                soundInstance.Play();
            }
        }

        private void UpdatePlayer(GameTime gameTime, GameObject player)
        {
            // Friction pulls speed 0.2 toward zero per update, and anything within ±0.2 snaps to
            // zero. For example, 1.5 decays to 1.3, then 1.1, and so on, then stops once it falls
            // inside ±0.2.
            if (player.Velocity.X > paddleFriction)
            {
                player.Velocity.X -= paddleFriction;
            }
            else if (player.Velocity.X < -paddleFriction)
            {
                player.Velocity.X += paddleFriction;
            }
            else
            {
                player.Velocity.X = 0;
            }
            player.Position += player.Velocity * (float)gameTime.ElapsedGameTime.TotalMilliseconds;
        }

        /// <summary>
        /// Lets the game respond to player input. Unlike the Update method,
        /// this will only be called when the gameplay screen is active.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);

            // The game pauses if a player presses the pause button or unplugs their gamepad.
            bool playerOnePaused = input.IsPauseGame(playerOneIndex) || !input.CurrentGamePadStates[(int)playerOneIndex].IsConnected;

            // The isTwoPlayer test comes first, so playerTwoIndex.Value is never read in a
            // single-player game.
            bool playerTwoPaused = isTwoPlayer && (input.IsPauseGame(playerTwoIndex) || !input.CurrentGamePadStates[(int)playerTwoIndex.Value].IsConnected);

            if (playerOnePaused || playerTwoPaused)
            {
                // The pause menu is given to whoever paused, with player one taking priority if
                // both did.
                ScreenManager.AddScreen(new PauseMenuScreen(), playerOnePaused ? playerOneIndex : playerTwoIndex.Value);
            }
            else
            {
                HandlePurchaseRequest(input);
                HandlePlayerInputs(input);
            }
        }

        private void HandlePlayerInputs(InputState input)
        {
            GamePadState playerOneState = input.CurrentGamePadStates[(int)playerOneIndex];
            // The thumbstick takes precedence over the D-pad, and only one of them adds to the
            // velocity each call. For example, a half-tilted stick adds 0.25.
            if (playerOneState.ThumbSticks.Left.X != 0)
            {
                playerOne.Velocity.X += playerOneState.ThumbSticks.Left.X * paddleMovementMultiplier;
            }
            else if (playerOneState.DPad.Left == ButtonState.Pressed)
            {
                playerOne.Velocity.X -= paddleMovementMultiplier;
            }
            else if (playerOneState.DPad.Right == ButtonState.Pressed)
            {
                playerOne.Velocity.X += paddleMovementMultiplier;
            }
            playerOne.Velocity.X = MathHelper.Clamp(playerOne.Velocity.X, -paddleMaxVelocity, paddleMaxVelocity);

            if (isTwoPlayer)
            {
                GamePadState playerTwoState = input.CurrentGamePadStates[(int)playerTwoIndex.Value];
                if (playerTwoState.ThumbSticks.Left.X != 0)
                {
                    playerTwo.Velocity.X += playerTwoState.ThumbSticks.Left.X * paddleMovementMultiplier;
                }
                else if (playerTwoState.DPad.Left == ButtonState.Pressed)
                {
                    playerTwo.Velocity.X -= paddleMovementMultiplier;
                }
                else if (playerTwoState.DPad.Right == ButtonState.Pressed)
                {
                    playerTwo.Velocity.X += paddleMovementMultiplier;
                }
                playerTwo.Velocity.X = MathHelper.Clamp(playerTwo.Velocity.X, -paddleMaxVelocity, paddleMaxVelocity);
            }

            if (ballAttached)
            {
                PlayerIndex player;
                // Only the player who owns the ball can launch it. The out parameter reports which
                // pad pressed A, and that selects the paddle whose velocity is used.
                if (input.IsNewButtonPress(Buttons.A, playerOneBall ? playerOneIndex : playerTwoIndex, out player))
                {
                    ballAttached = false;
                    // The ball inherits half the paddle's horizontal speed. Its upward speed is
                    // fixed at 1.5 / 4 = 0.375 pixels per millisecond, whatever the paddle is
                    // doing.
                    ball.Velocity = (player == playerOneIndex ? playerOne.Velocity : playerTwo.Velocity) / 2;
                    ball.Velocity.Y = -paddleMaxVelocity / 4;
                    if (isTwoPlayer)
                    {
                        // Serve ownership alternates between the two players on every launch.
                        playerOneBall = !playerOneBall;
                    }
                }
            }
        }

        private void HandlePurchaseRequest(InputState input)
        {
            if (Guide.IsTrialMode)
            {
                PlayerIndex player;
                // Passing null accepts the Y button from any player. The marketplace is then
                // opened for whichever player pressed it.
                if (input.IsNewButtonPress(Buttons.Y, null, out player))
                {
                    GameExtensions.ShowMarketPlace(player);
                }
            }
        }

        /// <summary>
        /// Draws the gameplay screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);
            // TransitionAlpha dims the background through grey levels while the screen fades in or
            // out.
            byte fade = TransitionAlpha;

            spriteBatch.Begin();

            spriteBatch.Draw(backgroundTexture, fullscreen,
                             new Color(fade, fade, fade));

            // Tiles draw through their GameObject Draw method, and tiles that are still animating
            // are included.
            foreach (GameObject tile in tiles) { tile.Draw(spriteBatch); }

            ball.Draw(spriteBatch);

            playerOne.Draw(spriteBatch);
            if (isTwoPlayer)
            {
                playerTwo.Draw(spriteBatch);
            }
            
            // The score is drawn only when positive, with a black copy offset by 2 pixels as a
            // shadow. The streak below appears only from x2 upward, which matches when its string
            // is set.
            if (currentScore > 0)
            {
                spriteBatch.DrawString(scoreFont, currentScoreString, new Vector2(152, 502), Color.Black);
                spriteBatch.DrawString(scoreFont, currentScoreString, new Vector2(150, 500), Color.Yellow);
            }

            if (currentStreak > 1)
            {
                spriteBatch.DrawString(scoreFont, currentStreakString, new Vector2(152, 452), Color.Black);
                spriteBatch.DrawString(scoreFont, currentStreakString, new Vector2(150, 450), Color.Yellow);
            }

            spriteBatch.End();
        }

        #endregion
    }

    /// <summary>
    /// Carries the index of the player that caused an event, fixed when the object is constructed.
    /// </summary>
    class PlayerIndexEventArgs : EventArgs
    {
        PlayerIndex playerIndex;

        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }
        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }
    }
}
