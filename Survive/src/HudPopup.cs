using System.Linq;

using Chum2D.Graphics;
using Chum2D.Graphics.Animation;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

using Survive;

namespace Survive
{
    /// <summary>
    /// A generic HudPopup
    /// </summary>
    public abstract class HudPopup : Sprite
    {
        public enum HorizontalAlignment
        {
            Left,
            Right
        }

        public enum VerticalAlignment
        {
            Top,
            Bottom
        }

        private bool       slotUsed;

        public HudPopup(ContentManager content, Location owner, Hud parent)
            : base(parent)
        {
            OwnerLocation = owner;
            Touchability = Chum2D.Data.TouchType.Touchable;
        }

        /// <summary>
        /// Opens the popup until the user closes it
        /// </summary>
        /// <param name="hAlign">how it should be aligned in terms of screen, left or right</param>
        /// <param name="vAlign">how it should be aligned in terms of screen, top or bottom</param>
        public virtual void Open(HorizontalAlignment hAlign, VerticalAlignment vAlign)
        {
            IsOpen = true;
            Duration = 0.0f;
            ElapsedDuration = 0.0f;
            VerticalAlign = vAlign;
            HorizontalAlign = hAlign;
        }

        /// <summary>
        /// Opens the popup for the allotted duration of time afterwhich it will close itself
        /// </summary>
        /// <param name="hAlign">how it should be aligned in terms of screen, left or right</param>
        /// <param name="vAlign">how it should be aligned in terms of screen, top or bottom</param>
        /// <param name="duration">time duration to stay open give</param>
        public virtual void Open(HorizontalAlignment hAlign, VerticalAlignment vAlign, float duration)
        {
            Open(hAlign, vAlign);
            Duration = duration;
        }

        /// <summary>
        /// Closes the popup
        /// </summary>
        public virtual void Close()
        {
            IsOpen = false;
        }

        public virtual void Update(float elapsedTime)
        {
            if (Running)
            {
                ElapsedDuration += elapsedTime;
                // Example: Duration 10 and 2.5 elapsed gives 0.25. Duration is never 0 here, since
                // Running is only set when Duration > 0.
                DurationPercentComplete = ElapsedDuration / Duration;

                if (DurationPercentComplete >= 1.0f)
                {
                    // Clamped so anything driven by the fraction (such as the clock hand) stops at
                    // exactly one full turn.
                    DurationPercentComplete = MathHelper.Min(DurationPercentComplete, 1.0f);
                    Running = false;
                    Close();
                }
            }
        }

        public bool IsOpen { get; set; }

        protected virtual void ShowContent()
        {
            if (Duration > 0.0f)
            {
                Running = true;
            }
        }

        protected virtual void HideContent()
        {
            Running = false;
        }

        #region Properties
        protected Location OwnerLocation { get; set; }
        protected bool Running { get; set; }
        protected float Duration { get; set; }
        protected float ElapsedDuration { get; set; }
        protected float DurationPercentComplete { get; set; }
        protected HorizontalAlignment HorizontalAlign { get; set; }
        protected VerticalAlignment VerticalAlign { get; set; }
         
        #endregion
    }
}
