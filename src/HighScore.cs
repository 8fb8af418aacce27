namespace SelvoTix.JungleBlocks
{
    /// <summary>
    /// One line of the high score table.
    /// </summary>
    class HighScore
    {
        public string Gamertag { get; set; }
        public int Level { get; set; }
        public int Score { get; set; }
    }
}
