// Stand-in for the console's sign-in and billing services (XNA's GamerServices), which MonoGame
// does not have. The game stays unpaid: IsTrialMode is true, and only a test sets it. The
// marketplace only reports that its offer was shown, and nobody is signed in unless a test signs
// someone in.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        public static bool IsTrialMode { get; internal set; } = true;

        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("Marketplace: the offer of the full game was shown to player " + player + "; nothing was bought.");
        }
    }

    public abstract class Gamer
    {
        public string Gamertag { get; internal set; }

        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();
    }

    public class SignedInGamer : Gamer
    {
    }

    public class SignedInGamerCollection
    {
        readonly SignedInGamer[] gamers = new SignedInGamer[4];

        public SignedInGamer this[PlayerIndex index]
        {
            get { return gamers[(int)index]; }
            internal set { gamers[(int)index] = value; }
        }
    }
}
