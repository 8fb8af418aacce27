/*
 * Creates the game, adds a component that drives pads One and Two from the keyboard, runs the game
 * loop, then disposes the game.
 */
namespace SelvoTix.JungleBlocks
{
    static class Program
    {
        /// <summary>
        /// The start of the game.
        /// </summary>
        static void Main(string[] args)
        {
            using (JungleBlocksGame game = new JungleBlocksGame())
            {
                game.Components.Add(new StandInGamePads(game));
                game.Run();
            }
        }
    }
}
