/*
 * Stand-ins for the XNA gamer profile, privileges and presence (Xbox LIVE profile data). A local
 * profile has no gamer picture, may buy content and talk to everyone, and keeps the presence the
 * game sets.
 */
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.GamerServices
{
    public sealed class GamerProfile
    {
        public Texture2D GamerPicture
        {
            get { return null; }
        }
    }

    public sealed class GamerPrivileges
    {
        public bool AllowPurchaseContent
        {
            get { return true; }
        }

        public GamerPrivilegeSetting AllowCommunication
        {
            get { return GamerPrivilegeSetting.Everyone; }
        }
    }

    public enum GamerPrivilegeSetting
    {
        Blocked,
        FriendsOnly,
        Everyone,
    }

    public sealed class GamerPresence
    {
        public GamerPresenceMode PresenceMode { get; set; }
    }

    /// <summary>
    /// The presence modes the game shows; it also casts plain numbers to this type.
    /// </summary>
    public enum GamerPresenceMode
    {
        None,
        AtMenu,
        InOnlineScoreboards,
        LocalCoOp,
        LocalVersus,
        Menus,
        MenusGeneral,
        Multiplayer,
        ReadyToPlay,
        SinglePlayer,
        WaitingForPlayers,
        WonTheGame,
    }
}
