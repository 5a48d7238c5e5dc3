/*
 * Event data that carries the AnimatedCharacter an event concerns; ActionQueue raises
 * QueueCompleted with one that wraps itself.
 */
using System;

namespace Chum2D.Graphics.Animation
{
    /// <summary>
    /// Event for animations
    /// </summary>
    public class AnimatedCharacterEventArgs : EventArgs
    {
        AnimatedCharacter character;

        public AnimatedCharacterEventArgs(AnimatedCharacter character)
        {
            this.character = character;
        }

        /// <summary>
        /// Read-only: the reference is set once, in the constructor.
        /// </summary>
        public AnimatedCharacter Character
        {
            get { return character; }
        }
    }
}
