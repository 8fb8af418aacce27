using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SelvoTix.JungleBlocks
{
    /// <summary>
    /// Something drawn on the field: a paddle, the ball or a tile.
    /// </summary>
    class GameObject
    {
        #region Fields

        public Texture2D Texture;

        /// <summary>
        /// The top-left corner, in pixels.
        /// </summary>
        public Vector2 Position;

        /// <summary>
        /// In pixels per millisecond.
        /// </summary>
        public Vector2 Velocity;

        #endregion

        #region Draw

        public virtual void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(Texture, Position, Color.White);
        }

        #endregion
    }
}
