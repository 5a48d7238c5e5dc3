/*
 * Event data that carries the AnimatedSpriteImage an event refers to.
 */
using System;

namespace Chum2D.Graphics.Animation
{
    /// <summary>
    /// Event for animations
    /// </summary>
    public class AnimatedSpriteImageEventArgs : EventArgs
    {
        AnimatedSpriteImage animation;

        public AnimatedSpriteImageEventArgs(AnimatedSpriteImage animation)
        {
            this.animation = animation;
        }

        /// <summary>
        /// Read-only: the constructor stores the reference once, and nothing in this class
        /// reassigns it.
        /// </summary>
        public AnimatedSpriteImage Animation
        {
            get { return animation; }
        }
    }
}
