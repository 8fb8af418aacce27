namespace SelvoTix.JungleBlocks
{
    /// <summary>
    /// Shown when the game ends with a cleared level: after level 15, or after the first level
    /// in trial mode. It works as the game over message does.
    /// </summary>
    class CompletedScreen : GameOverScreen
    {
        public CompletedScreen()
            : base("Level cleared, well done!")
        {
        }
    }
}
