/*
 * One layer of the game that the ScreenManager updates, hands input to and draws. Update moves
 * TransitionPosition from 1 (off) to 0 (on) over TransitionOnTime, or back over TransitionOffTime
 * when the screen is covered or exiting, and an exiting screen that has transitioned off removes
 * itself from its manager.
 */
using System;
using Chum.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;

namespace Survive
{
    public abstract class Screen
    {
        private bool otherScreenHasFocus;

        public ScreenManager ScreenManager { get; internal set; }
        public PlayerIndex? ControllingPlayer { get; internal set; }
        public bool IsExiting { get; protected internal set; }
        public bool IsPopup { get; protected set; }
        public bool IsSerializable { get; protected set; } = true;
        public ScreenState ScreenState { get; protected set; } = ScreenState.TransitionOn;
        public TimeSpan TransitionOnTime { get; protected set; } = TimeSpan.Zero;
        public TimeSpan TransitionOffTime { get; protected set; } = TimeSpan.Zero;
        public GestureType EnabledGestures { get; protected set; } = GestureType.None;

        /// <summary>
        /// 1 when fully off, 0 when fully on.
        /// </summary>
        public float TransitionPosition { get; protected set; } = 1.0f;

        public float TransitionAlpha
        {
            get { return 1.0f - TransitionPosition; }
        }

        /// <summary>
        /// True for the screen that has the focus while it is on or coming on.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return !otherScreenHasFocus &&
                       (ScreenState == ScreenState.TransitionOn || ScreenState == ScreenState.Active);
            }
        }

        public virtual void LoadContent() { }

        public virtual void UnloadContent() { }

        public virtual void HandleInput(InputState input) { }

        public virtual void Draw(GameTime gameTime) { }

        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            this.otherScreenHasFocus = otherScreenHasFocus;

            if (IsExiting)
            {
                ScreenState = ScreenState.TransitionOff;

                if (!UpdateTransition(gameTime, TransitionOffTime, 1))
                {
                    ScreenManager.RemoveScreen(this);
                }
            }
            else if (coveredByOtherScreen)
            {
                ScreenState = UpdateTransition(gameTime, TransitionOffTime, 1) ? ScreenState.TransitionOff : ScreenState.Hidden;
            }
            else
            {
                ScreenState = UpdateTransition(gameTime, TransitionOnTime, -1) ? ScreenState.TransitionOn : ScreenState.Active;
            }
        }

        /// <summary>
        /// Moves TransitionPosition one frame toward the end that direction points at; returns
        /// false once it is there.
        /// </summary>
        private bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float delta = time == TimeSpan.Zero ? 1.0f : (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);

            TransitionPosition += delta * direction;

            if ((direction < 0 && TransitionPosition <= 0.0f) || (direction > 0 && TransitionPosition >= 1.0f))
            {
                TransitionPosition = MathHelper.Clamp(TransitionPosition, 0.0f, 1.0f);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Transitions the screen off and then removes it; with no off time it goes at once.
        /// </summary>
        public void ExitScreen()
        {
            if (TransitionOffTime == TimeSpan.Zero)
            {
                ScreenManager.RemoveScreen(this);
            }
            else
            {
                IsExiting = true;
            }
        }
    }
}
