using System;
using Microsoft.Xna.Framework;

namespace Survive
{
    /// <summary>
    /// Custom event argument which includes the index of the player who
    /// triggered the event.
    /// </summary>
    internal class PlayerIndexEventArgs : EventArgs
    {
        /// <summary>
        /// Event data that carries the index of the player who raised the event.
        /// </summary>
        private PlayerIndex playerIndex;

        /// <summary>
        /// Property to get player index
        /// </summary>
        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }

        /// <summary>
        /// Constructor of PlayerIndexEventArgs that sets up the
        /// playerIndex variable
        /// </summary>
        /// <param name="playerIndex">PlayerIndex of the currently active gamer</param>
        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }
    }
}
