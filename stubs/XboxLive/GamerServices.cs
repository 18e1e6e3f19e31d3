// STAND-IN for Xbox Live's Microsoft.Xna.Framework.GamerServices (Guide, gamers, sign-in, marketplace).
// Xbox Live cannot be had on Linux, so this keeps only the members the game calls. The trial stays in
// force: the game answers as unpaid, the sign-in and marketplace guides unlock nothing and sign nobody
// in, and no gamer is signed in. Only a test's own call (InternalsVisibleTo) may change that.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Game.Tests")]

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// Stand-in for the component that pumps Xbox Live each frame: there is nothing to pump.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game)
        {
        }
    }

    /// <summary>
    /// Stand-in for the system guide. No guide is ever shown and the game stays a trial.
    /// </summary>
    public static class Guide
    {
        /// <summary>True: the game is unpaid. Only a test may set it.</summary>
        public static bool IsTrialMode { get; internal set; } = true;

        /// <summary>False: no guide overlay is ever open.</summary>
        public static bool IsVisible { get { return false; } }

        /// <summary>Opens no marketplace: nothing can be bought here.</summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        /// <summary>Opens no sign-in dialog: nobody can sign in here.</summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
        }
    }

    /// <summary>
    /// Stand-in for a player's profile; only the signed-in gamers are reachable.
    /// </summary>
    public abstract class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();
    }

    /// <summary>
    /// A gamer signed in at one controller.
    /// </summary>
    public class SignedInGamer : Gamer
    {
        public GamerPrivileges Privileges { get; } = new GamerPrivileges();
    }

    /// <summary>
    /// What a signed-in gamer may do.
    /// </summary>
    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; internal set; }
    }

    /// <summary>
    /// The gamers signed in, by controller: empty unless a test signs one in.
    /// </summary>
    public class SignedInGamerCollection
    {
        readonly Dictionary<PlayerIndex, SignedInGamer> gamers = new Dictionary<PlayerIndex, SignedInGamer>();

        /// <summary>The gamer signed in at that controller, or null.</summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get
            {
                SignedInGamer gamer;
                return gamers.TryGetValue(index, out gamer) ? gamer : null;
            }
        }

        internal void SignIn(PlayerIndex index, SignedInGamer gamer)
        {
            gamers[index] = gamer;
        }
    }
}
