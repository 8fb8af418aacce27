/*
 * Drives the gameplay, main menu and pause menu screens through the ScreenManager that
 * TestGame.Run hands to each test, feeding them synthetic pad input and fixed-length frames.
 * Private state such as the ball, paddles, tile list, score and level is read and written by
 * reflection through Get and Set, so renaming one of those fields breaks these tests at run time,
 * not at compile time. The helpers set up a game as the menu would, place or drop the ball and run
 * exactly one Update. FinishLoading steps the manager until the loading screen gives way to the
 * next screen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using SelvoTix.JungleBlocks;
using Xunit;
using static JungleBlocks.Tests.TestGame;

namespace JungleBlocks.Tests
{
    public class GameTests
    {
        /// <summary>
        /// A game as the main menu adds it, pad One being player one and pad Two player two.
        /// </summary>
        static GameplayScreen Play(ScreenManager manager, int level = 1, bool coop = false)
        {
            // The second pad is only passed in co-op; null gives a single-player game.
            GameplayScreen screen = new GameplayScreen(level, coop, PlayerIndex.One, coop ? PlayerIndex.Two : null);
            manager.AddScreen(screen, PlayerIndex.One);
            return screen;
        }

        /// <summary>
        /// Runs the manager until the loading screen has put up the next screen, and returns it.
        /// </summary>
        static T FinishLoading<T>(ScreenManager manager)
        {
            // Updates are capped at 100 steps of 50 ms, 5 seconds of game time, so a loading
            // screen that never finishes ends the loop instead of hanging; the check below then
            // fails.
            for (int i = 0; i < 100 && manager.GetScreens().OfType<LoadingScreen>().Any(); i++)
            {
                manager.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(50)));
            }
            // Single requires the loading screen to have left exactly one screen, so any earlier
            // screens must already be gone; IsType checks the type and returns it cast.
            return Assert.IsType<T>(Assert.Single(manager.GetScreens()));
        }

        /// <summary>
        /// Moves the ball onto the top or bottom edge of the tile for one frame.
        /// </summary>
        static void Hit(GameplayScreen screen, Tile tile, bool fromAbove)
        {
            GameObject ball = Get<GameObject>(screen, "ball");
            Set(screen, "ballAttached", false);
            // The velocity's sign points into the tile: down (+0.01) when placed above it, up when
            // placed below.
            ball.Velocity = new Vector2(0, fromAbove ? 0.01f : -0.01f);
            ball.Position = tile.Position + new Vector2(24, fromAbove ? -12 : 28);
            // One Update per call means each Hit is one frame, so calling it repeatedly counts as
            // separate hits.
            screen.Update(Frame, false, false);
        }

        /// <summary>
        /// Puts the ball far below the play area and runs one frame, so the lost-ball handling runs
        /// once per call.
        /// </summary>
        static void LoseBall(GameplayScreen screen)
        {
            Set(screen, "ballAttached", false);
            // Writing Position.Y in place only compiles because Position is a field, not a
            // property; the ball's X is kept.
            Get<GameObject>(screen, "ball").Position.Y = 800;
            screen.Update(Frame, false, false);
        }

        [Fact]
        public void SinglePlayerMovesThePaddleAndLaunchesTheBall() => Run(manager =>
        {
            GameplayScreen screen = Play(manager);
            GameObject paddle = Get<GameObject>(screen, "playerOne");
            GameObject ball = Get<GameObject>(screen, "ball");
            float start = paddle.Position.X;

            // HandleInput only reads the pads; the paddle actually moves during the following
            // Update.
            screen.HandleInput(Press(PlayerIndex.One, Buttons.DPadRight));
            screen.Update(Frame, false, false);
            Assert.True(paddle.Position.X > start);

            screen.HandleInput(Press(PlayerIndex.One, Buttons.A));
            // Launching sets the velocity inside HandleInput, before any Update: half the paddle's
            // sideways speed plus a fixed upward -0.375, negative Y being up.
            Assert.Equal(new Vector2(paddle.Velocity.X / 2, -0.375f), ball.Velocity);
            float y = ball.Position.Y;
            screen.Update(Frame, false, false);
            Assert.True(ball.Position.Y < y);
        });

        [Fact]
        public void BallBouncesOffThePaddleOnlyWhileItsCentreIsOverIt() => Run(manager =>
        {
            GameplayScreen screen = Play(manager);
            GameObject paddle = Get<GameObject>(screen, "playerOne");
            GameObject ball = Get<GameObject>(screen, "ball");
            Set(screen, "ballAttached", false);
            // Offsets are measured from the paddle's Position using its texture width W: W-9 must
            // bounce, W+4 must not.
            foreach ((float x, bool bounces) in new[] { (paddle.Texture.Width - 9f, true), (paddle.Texture.Width + 4f, false) })
            {
                ball.Position = paddle.Position + new Vector2(x, -14);
                // Resetting to a slow downward velocity for each case makes the sign after the
                // frame depend only on that frame's collision.
                ball.Velocity = new Vector2(0, 0.01f);
                screen.Update(Frame, false, false);
                // A bounce shows as Y velocity turning from +0.01 to negative.
                Assert.Equal(bounces, ball.Velocity.Y < 0);
            }
        });

        [Fact]
        public void OneLifeTilesScoreTenTimesTheStreak() => Run(manager =>
        {
            GameplayScreen screen = Play(manager);
            // Level 1's bottom row is picked by an exact float match on Y.
            List<Tile> bottomRow = Get<List<Tile>>(screen, "tiles").Where(t => t.Position.Y == 224).ToList();

            Hit(screen, bottomRow[0], false);
            Hit(screen, bottomRow[1], false);
            // Two hits in a row give 10 x 1 for the first and 10 x 2 for the second, 30 in total.
            Assert.Equal(10 * 1 + 10 * 2, Get<int>(screen, "currentScore"));
            Assert.False(bottomRow[1].Active);
        });

        [Fact]
        public void ThreeLifeTileTakesThreeHitsThenScoresAndBreaks() => Run(manager =>
        {
            // Level 7 has a tile with three lives; First throws if there is none.
            GameplayScreen screen = Play(manager, 7);
            List<Tile> tiles = Get<List<Tile>>(screen, "tiles");
            Tile tile = tiles.First(t => t.Lives == 3);

            Hit(screen, tile, true);
            Hit(screen, tile, true);
            Assert.True(tile.Active);
            // The first two hits only use up lives and add nothing to the score.
            Assert.Equal(0, Get<int>(screen, "currentScore"));

            Hit(screen, tile, true);
            // Only the breaking hit scores, 90 here.
            Assert.Equal(30 * 3, Get<int>(screen, "currentScore"));
            Assert.Contains(tile, tiles);
            // The broken tile stays in the list right after the hit and must be removed within 30
            // frames of 16 ms.
            for (int i = 0; i < 30; i++) screen.Update(Frame, false, false);
            Assert.DoesNotContain(tile, tiles);
        });

        [Fact]
        public void LostBallCostsTwentyAndAScoreBelowZeroEndsTheGame() => Run(manager =>
        {
            GameplayScreen screen = Play(manager);
            Set(screen, "currentScore", 30);

            LoseBall(screen);
            // 30 - 20 = 10, still not below zero, so the gameplay screen stays alone.
            Assert.Equal(10, Get<int>(screen, "currentScore"));
            Assert.Single(manager.GetScreens());

            LoseBall(screen);
            // 10 - 20 = -10 ends the game, and the loading screen leaves GameOverScreen as the
            // only screen.
            FinishLoading<GameOverScreen>(manager);
        });

        [Fact]
        public void ClearedLevelEndsTheTrialOrAddsTheHighScoreAndGoesOn() => Run(manager =>
        {
            // The high score table is static and shared by every test, so it is copied here and
            // restored in finally.
            List<HighScore> saved = JungleBlocksGame.HighScores.Scores.ToList();
            try
            {
                // Scores rise from case to case so each new entry is expected at the top of the
                // table.
                foreach ((bool trial, bool coop, int score, string gamertag) in new[] { (true, false, 5000, "Tiger"), (false, false, 6000, "Guest"), (false, true, 7000, "Guests (co-op)") })
                {
                    Guide.IsTrialMode = trial;
                    GameplayScreen screen = Play(manager, 1, coop);
                    Set(screen, "currentScore", score);
                    // An empty tile list makes the next Update treat the level as cleared.
                    Set(screen, "tiles", new List<Tile>());
                    screen.Update(Frame, false, false);

                    // An entry is added in trial mode too; only the gamertag differs by mode.
                    Assert.Equal(gamertag, JungleBlocksGame.HighScores.Scores[0].Gamertag);
                    if (trial)
                    {
                        FinishLoading<CompletedScreen>(manager);
                    }
                    else
                    {
                        Assert.Equal(score, JungleBlocksGame.HighScores.Scores[0].Score);
                        Assert.Equal(2, Get<int>(FinishLoading<GameplayScreen>(manager), "currentLevel"));
                    }
                    // Play adds to the same manager each time, so the remaining screen is removed
                    // before the next case.
                    manager.RemoveScreen(manager.GetScreens()[0]);
                }
            }
            finally
            {
                // Trial mode is switched back on because Run does not reset it and later tests,
                // such as the Y press, expect it.
                Guide.IsTrialMode = true;
                JungleBlocksGame.HighScores.Scores.Clear();
                JungleBlocksGame.HighScores.Scores.AddRange(saved);
            }
        });

        [Fact]
        public void CoopPaddlesKeepToTheirHalvesAndTheBallPassesBetweenPlayers() => Run(manager =>
        {
            GameplayScreen screen = Play(manager, 1, true);
            GameObject one = Get<GameObject>(screen, "playerOne");
            GameObject two = Get<GameObject>(screen, "playerTwo");
            for (int i = 0; i < 60; i++)
            {
                InputState input = Press(PlayerIndex.One, Buttons.DPadRight);
                // Pad index 1 is pad Two, player two in this co-op game.
                input.CurrentGamePadStates[1] = Pad(Buttons.DPadLeft);
                screen.HandleInput(input);
                screen.Update(Frame, false, false);
            }
            // After 60 frames of pushing towards each other both paddles stop at x 640: one's
            // right edge and two's left edge.
            Assert.Equal((640 - one.Texture.Width, 640f), (one.Position.X, two.Position.X));

            screen.HandleInput(Press(PlayerIndex.Two, Buttons.A));
            // Pad Two's A does not launch while the ball is held by player one.
            Assert.True(Get<bool>(screen, "ballAttached"));
            screen.HandleInput(Press(PlayerIndex.One, Buttons.A));
            // A score of 100 keeps the coming -20 from ending the game.
            Set(screen, "currentScore", 100);
            LoseBall(screen);
            screen.Update(Frame, false, false);
            // After the loss and one more frame, the ball follows player two's paddle instead.
            Assert.Equal(two.Position.X + 56, Get<GameObject>(screen, "ball").Position.X);
        });

        [Fact]
        public void StartOrAnUnpluggedPadOpensThePauseMenuForThatPad() => Run(manager =>
        {
            Play(manager).HandleInput(Press(PlayerIndex.One, Buttons.Start));
            Assert.Equal(PlayerIndex.One, Assert.IsType<PauseMenuScreen>(manager.GetScreens().Last()).ControllingPlayer);

            // No buttons pressed; pad Two gets a default GamePadState, which reads as not
            // connected.
            InputState input = Press(PlayerIndex.One);
            input.CurrentGamePadStates[1] = new GamePadState();
            Play(manager, 1, true).HandleInput(input);
            // The earlier game's screens are still present, so Last picks the newest pause menu.
            Assert.Equal(PlayerIndex.Two, Assert.IsType<PauseMenuScreen>(manager.GetScreens().Last()).ControllingPlayer);
        });

        [Fact]
        public void YInTrialModeShowsTheMarketplaceToThePadThatPressedIt() => Run(manager =>
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            Play(manager).HandleInput(Press(PlayerIndex.Two, Buttons.Y));
            // Console.Out is restored before asserting on the captured text.
            Console.SetOut(console);
            Assert.Contains("player Two", output.ToString());
        });

        [Fact]
        public void EveryLevelLoadsItsTiles() => Run(manager =>
        {
            for (int level = 1; level <= 15; level++)
            {
                Assert.NotEmpty(Get<List<Tile>>(Play(manager, level), "tiles"));
            }
            // Level 1 has 45 one-life tiles with Y from 160 to 224.
            Assert.Equal(45, Get<List<Tile>>(Play(manager, 1), "tiles").Count(t => t.Lives == 1 && t.Position.Y >= 160 && t.Position.Y <= 224));
            Assert.Equal(new[] { 1, 2, 3 }, Get<List<Tile>>(Play(manager, 10), "tiles").Select(t => t.Lives).Distinct().Order());
        });

        [Fact]
        public void MainMenuStartsSinglePlayerOrCoopForThePadThatChose() => Run(manager =>
        {
            MainMenuScreen menu = new MainMenuScreen();
            manager.AddScreen(menu, null);
            // A on the menu's first entry starts single-player with pad Two as player one.
            menu.HandleInput(Press(PlayerIndex.Two, Buttons.A));
            GameplayScreen single = FinishLoading<GameplayScreen>(manager);
            Assert.Equal((PlayerIndex.Two, false), (Get<PlayerIndex>(single, "playerOneIndex"), Get<bool>(single, "isTwoPlayer")));

            manager.RemoveScreen(single);
            manager.AddScreen(menu = new MainMenuScreen(), null);
            // Down then Start picks the next entry, co-op, with pad One choosing and pad Two as
            // partner.
            menu.HandleInput(Press(PlayerIndex.One, Buttons.DPadDown));
            menu.HandleInput(Press(PlayerIndex.One, Buttons.Start));
            Assert.Equal(PlayerIndex.Two, Get<PlayerIndex?>(FinishLoading<GameplayScreen>(manager), "playerTwoIndex"));
        });

        [Fact]
        public void PauseMenuResumesOrQuitsForItsOwnerOnly() => Run(manager =>
        {
            Play(manager);
            PauseMenuScreen pause = new PauseMenuScreen();
            manager.AddScreen(pause, PlayerIndex.One);
            // Pad Two does not own this pause menu, so its press is ignored.
            pause.HandleInput(Press(PlayerIndex.Two, Buttons.A));
            Assert.False(pause.IsExiting);
            pause.HandleInput(Press(PlayerIndex.One, Buttons.A));
            Assert.True(pause.IsExiting);

            manager.AddScreen(pause = new PauseMenuScreen(), PlayerIndex.One);
            pause.HandleInput(Press(PlayerIndex.One, Buttons.DPadDown));
            // Down then A picks the second entry; the loading screen must leave the main menu
            // alone, the game screen gone too.
            pause.HandleInput(Press(PlayerIndex.One, Buttons.A));
            FinishLoading<MainMenuScreen>(manager);
        });
    }
}
