using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SelvoTix.JungleBlocks
{
    /// <summary>
    /// A block of the level that takes one hit per life. Its Texture stays the same through every
    /// hit, and the broken overlays show the hits taken.
    /// </summary>
    class Tile : GameObject
    {
        #region Fields

        static readonly TimeSpan breakTime = TimeSpan.FromSeconds(0.3);

        /// <summary>
        /// Drawn over the Texture after each hit that leaves a life: the first after one hit, the
        /// next after two.
        /// </summary>
        public Texture2D[] BrokenTextures;

        /// <summary>
        /// The lives left.
        /// </summary>
        public int Lives;

        /// <summary>
        /// Runs from 1 down to 0 through the break animation.
        /// </summary>
        float opacity = 1;

        #endregion

        #region Properties

        /// <summary>
        /// Setting this to false is one hit: it takes a life, and the tile only becomes inactive
        /// when the last life goes.
        /// </summary>
        public bool Active
        {
            get { return Lives > 0; }
            set
            {
                if (!value && Lives > 0)
                {
                    Lives--;
                }
            }
        }

        /// <summary>
        /// True once an inactive tile has played its break animation.
        /// </summary>
        public bool HasFinishedAnimating
        {
            get { return opacity <= 0; }
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// An inactive tile fades out.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (!Active)
            {
                opacity -= (float)(gameTime.ElapsedGameTime.TotalMilliseconds / breakTime.TotalMilliseconds);
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(Texture, Position, Color.White * Math.Max(opacity, 0));

            int broken = BrokenTextures == null ? -1 : BrokenTextures.Length - Lives;
            if (Active && broken >= 0)
            {
                spriteBatch.Draw(BrokenTextures[broken], Position, Color.White);
            }
        }

        #endregion
    }
}
