/*
 * Stand-in for the XNA Gamer, SignedInGamer and SignedInGamerCollection types (Xbox LIVE
 * profiles). The machine's user is signed in on PlayerIndex.One from the start, with the user
 * name as gamertag, as on a console with a profile signed in; Guide.ShowSignIn signs local
 * profiles in on the next free indexes.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.GamerServices
{
    public abstract class Gamer
    {
        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }

        public string Gamertag { get; protected set; }
    }

    public sealed class SignedInGamer : Gamer
    {
        public static event EventHandler<SignedInEventArgs> SignedIn;
        public static event EventHandler<SignedOutEventArgs> SignedOut;

        bool announced;

        static SignedInGamer()
        {
            SignedInGamers.Add(new SignedInGamer(Environment.UserName, PlayerIndex.One));
        }

        internal SignedInGamer(string gamertag, PlayerIndex playerIndex)
        {
            Gamertag = gamertag;
            PlayerIndex = playerIndex;
            Presence = new GamerPresence();
            Privileges = new GamerPrivileges();
        }

        public PlayerIndex PlayerIndex { get; private set; }

        public GamerPresence Presence { get; private set; }

        public GamerPrivileges Privileges { get; private set; }

        public GamerProfile GetProfile()
        {
            return new GamerProfile();
        }

        /// <summary>
        /// Raises SignedIn once for each gamer not yet announced, as soon as the game listens.
        /// </summary>
        internal static void AnnounceSignIns()
        {
            if (SignedIn == null)
                return;

            foreach (SignedInGamer gamer in SignedInGamers)
            {
                if (!gamer.announced)
                {
                    gamer.announced = true;
                    SignedIn(null, new SignedInEventArgs(gamer));
                }
            }
        }
    }

    public sealed class SignedInGamerCollection : IEnumerable<SignedInGamer>
    {
        readonly List<SignedInGamer> gamers = new List<SignedInGamer>();

        /// <summary>
        /// The gamer signed in on that index, or null when there is none.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get { return gamers.Find(gamer => gamer.PlayerIndex == index); }
        }

        internal void Add(SignedInGamer gamer)
        {
            gamers.Add(gamer);
        }

        public IEnumerator<SignedInGamer> GetEnumerator()
        {
            return gamers.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class SignedInEventArgs : EventArgs
    {
        public SignedInEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedOutEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }
}
