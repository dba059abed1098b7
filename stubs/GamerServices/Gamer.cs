// Stand-in for Microsoft XNA Framework 3.1 (Microsoft.Xna.Framework.GamerServices): not XNA itself; holds only what this game calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.GamerServices
{
    public abstract class Gamer
    {
        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        internal Gamer(string gamertag) { Gamertag = gamertag; }

        public string Gamertag { get; private set; }

        public static SignedInGamerCollection SignedInGamers { get { return signedInGamers; } }
    }

    /// <summary>The one simulated gamer, "Player1" on PlayerIndex.One; the signout / signin input commands remove and restore it.</summary>
    public sealed class SignedInGamer : Gamer
    {
        static readonly SignedInGamer playerOne = new SignedInGamer("Player1", PlayerIndex.One);

        SignedInGamer(string gamertag, PlayerIndex playerIndex) : base(gamertag)
        {
            PlayerIndex = playerIndex;
            Presence = new GamerPresence();
            Privileges = new GamerPrivileges();
        }

        public PlayerIndex PlayerIndex { get; private set; }
        public GamerPresence Presence { get; private set; }
        public GamerPrivileges Privileges { get; private set; }

        public static event EventHandler<SignedInEventArgs> SignedIn;
        public static event EventHandler<SignedOutEventArgs> SignedOut;

        internal static SignedInGamer PlayerOne { get { return playerOne; } }

        internal static void SignOutPlayerOne()
        {
            if (!SignedInGamers.Remove(playerOne))
                return;
            EventHandler<SignedOutEventArgs> handler = SignedOut;
            if (handler != null)
                handler(null, new SignedOutEventArgs(playerOne));
        }

        internal static void SignInPlayerOne()
        {
            if (!SignedInGamers.Add(playerOne))
                return;
            EventHandler<SignedInEventArgs> handler = SignedIn;
            if (handler != null)
                handler(null, new SignedInEventArgs(playerOne));
        }
    }

    public sealed class SignedInGamerCollection : IEnumerable<SignedInGamer>
    {
        readonly List<SignedInGamer> gamers = new List<SignedInGamer>();
        bool seeded;

        List<SignedInGamer> Gamers
        {
            get
            {
                if (!seeded)
                {
                    seeded = true;
                    gamers.Add(SignedInGamer.PlayerOne);
                }
                return gamers;
            }
        }

        /// <summary>The gamer signed in on that index, or null when nobody is.</summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get { return Gamers.Find(g => g.PlayerIndex == index); }
        }

        internal bool Remove(SignedInGamer gamer) { return Gamers.Remove(gamer); }

        internal bool Add(SignedInGamer gamer)
        {
            if (Gamers.Contains(gamer))
                return false;
            Gamers.Add(gamer);
            return true;
        }

        public IEnumerator<SignedInGamer> GetEnumerator() { return Gamers.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public sealed class SignedInEventArgs : EventArgs
    {
        internal SignedInEventArgs(SignedInGamer gamer) { Gamer = gamer; }

        public SignedInGamer Gamer { get; private set; }
    }

    public sealed class SignedOutEventArgs : EventArgs
    {
        internal SignedOutEventArgs(SignedInGamer gamer) { Gamer = gamer; }

        public SignedInGamer Gamer { get; private set; }
    }

    public enum GamerPresenceMode
    {
        None = 0,
        AtMenu,
        Score,
    }

    /// <summary>Keeps what is set.</summary>
    public sealed class GamerPresence
    {
        internal GamerPresence() { }

        public GamerPresenceMode PresenceMode { get; set; }
        public int PresenceValue { get; set; }
    }

    public sealed class GamerPrivileges
    {
        internal GamerPrivileges() { }

        public bool AllowPurchaseContent { get { return true; } }
    }

    /// <summary>Does nothing: the simulated gamer services need no pumping.</summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }
}
