/*
 * Carries the PlayerIndex of whoever raised an event, fixed at construction and exposed read-only,
 * so event handlers can tell which controller made the selection.
 */
using System;
using Microsoft.Xna.Framework;

namespace GameStateManagement
{
    /// <summary>
    /// Custom event argument which includes the index of the player who
    /// triggered the event. This is used by the MenuEntry.Selected event.
    /// </summary>
    class PlayerIndexEventArgs : EventArgs
    {
        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }


        /// <summary>
        /// The index of the player who triggered this event.
        /// </summary>
        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }
        /// <summary>
        /// Set only by the constructor, since the property has no setter.
        /// </summary>
        PlayerIndex playerIndex;
    }
}
