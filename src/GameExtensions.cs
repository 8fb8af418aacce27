using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace SelvoTix.JungleBlocks
{
    static class GameExtensions
    {
        /// <summary>
        /// Opens the marketplace offer of the full game for that player.
        /// </summary>
        public static void ShowMarketPlace(PlayerIndex player)
        {
            Guide.ShowMarketplace(player);
        }
    }
}
