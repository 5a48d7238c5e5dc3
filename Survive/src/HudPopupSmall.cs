/*
 * Provides the shared frame for small HUD popups. It claims one of four HUD corner slots when
 * opened and frees it on close, places an animated border in that corner, and can add a tappable
 * close icon. The border animations, not Open and Close directly, decide when content shows: frame
 * 4 of the opening animation calls ShowContent and frame 2 of the closing animation calls
 * HideContent, and subclasses override both to reveal or hide their own images. Close is reached
 * from the close icon, from the base timer in Update, or from callers.
 */
using Chum.Input;

using Chum2D.Graphics;
using Chum2D.Graphics.Animation;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Survive.Data;


namespace Survive
{
    /// <summary>
    /// A generic HudPopup
    /// </summary>
    public class HudPopupSmall : HudPopup
    {
        /// <summary>
        /// Both borders are positioned together in Open. borderOpen plays while the popup is open,
        /// and borderClose plays on Close and hides itself when it completes.
        /// </summary>
        protected AnimatedSpriteImage borderOpen;
        protected AnimatedSpriteImage borderClose;
        /// <summary>
        /// Null unless the constructor was given closable true, and every use below checks for
        /// null.
        /// </summary>
        protected AnimatedSpriteImage closeIcon;

        public HudPopupSmall(ContentManager commonContent, Location owner, Hud parent, bool closable)
            : base(commonContent, owner, parent)
        {
            borderOpen = new AnimatedSpriteImage(commonContent, this, "Hud\\Popup\\Small\\Open_Anim");
            borderOpen.Stop();  // Stop the animation, otherwise it will infinitely play
            borderOpen.Visible = false;
            borderOpen.DrawOrder = 2;
            borderOpen.FrameAdvanced += BorderOpen_FrameAdvanced;

            borderClose = new AnimatedSpriteImage(commonContent, this, "Hud\\Popup\\Small\\Close_Anim");
            borderClose.Stop();  // Stop the animation, otherwise it will infinitely play
            borderClose.Visible = false;
            borderClose.DrawOrder = 2;
            borderClose.FrameAdvanced += BorderClose_FrameAdvanced;
            borderClose.Completed += BorderClose_Completed;

            if (closable)
            {
                closeIcon = new AnimatedSpriteImage(commonContent, this, "Hud\\Popup\\X\\X_Anim");
                // Overwritten in Open, which places the icon relative to the border.
                closeIcon.Position = PlatformHelper.ResCorrectVector2(new Vector2(0.0f, 0.0f));
                closeIcon.Stop();  // Stop the animation, otherwise it will infinitely play
                closeIcon.Visible = false;
                closeIcon.DrawOrder = 1;
                closeIcon.Released += CloseIcon_Released;
                closeIcon.Touchability = Chum2D.Data.TouchType.Touchable;
            }
        }

        public override void Update(float elapsedTime)
        {
 	        // The base goes first because its timer may call Close, which starts borderClose
 	        // before borderClose is advanced in this frame.
 	        base.Update(elapsedTime);
            borderOpen.Update(elapsedTime);
            borderClose.Update(elapsedTime);

            if (closeIcon != null)
            {
                closeIcon.Update(elapsedTime);
            }
        }

        public override void Open(HorizontalAlignment hAlign, VerticalAlignment vAlign) 
        {
            // Relies on Parent being a Hud, because the slot calls below go through this cast.
            Hud parentHud = (Parent as Hud);
            // Each alignment pair maps to one corner slot, and the four branches cover every
            // combination of the two enums.
            if (hAlign == HorizontalAlignment.Left && vAlign == VerticalAlignment.Top)
            {
                parentHud.SetPopupSlotTaken(Survive.Hud.PopupSlot.UpperLeft, true);
            }
            else if (hAlign == HorizontalAlignment.Right && vAlign == VerticalAlignment.Top)
            {
                parentHud.SetPopupSlotTaken(Survive.Hud.PopupSlot.UpperRight, true);
            }
            else if (hAlign == HorizontalAlignment.Left && vAlign == VerticalAlignment.Bottom)
            {
                parentHud.SetPopupSlotTaken(Survive.Hud.PopupSlot.LowerLeft, true);
            }
            else if(hAlign == HorizontalAlignment.Right && vAlign == VerticalAlignment.Bottom)
            {
                parentHud.SetPopupSlotTaken(Survive.Hud.PopupSlot.LowerRight, true);
            }

            // The slot is reserved before base.Open stores the alignment. Close later reads that
            // stored alignment to free the same slot.
            base.Open(hAlign, vAlign);

            // Unscaled layout coordinates before ResCorrectVector2: left and top stay at 0, right
            // uses x 943 and bottom uses y 283. For example, Right with Bottom places the borders
            // at (943, 283) before resolution correction.
            float x = 0.0f;
            float y = 0.0f;

            if (hAlign == HorizontalAlignment.Right)
            {
                x = 943.0f;
            }
            if (vAlign == VerticalAlignment.Bottom)
            {
                y = 283.0f;
            }

            borderOpen.Position = borderClose.Position = PlatformHelper.ResCorrectVector2(new Vector2(x, y));
            borderOpen.Visible = true;
            borderOpen.Play();

            if (closeIcon != null)
            {
                // The icon sits at a fixed (275, 56) offset from the border's corrected position,
                // and the offset is resolution-corrected as well.
                closeIcon.Position = borderOpen.Position + PlatformHelper.ResCorrectVector2(new Vector2(275.0f, 56.0f));
            }
        }

        /// <summary>
        /// Swaps the borders at once, but the content and close icon stay up until frame 2 of the
        /// closing animation fires BorderClose_FrameAdvanced.
        /// </summary>
        public override void Close()
        {
            borderOpen.Visible = false;
            borderOpen.Stop();
            borderClose.Visible = true;
            borderClose.Play();
            base.Close();

            // Free up hud popup slot
            Hud parentHud = (Parent as Hud);
            // Uses the alignment stored by the last Open, so the slot freed here is the one Open
            // reserved.
            if (HorizontalAlign == HorizontalAlignment.Left && VerticalAlign == VerticalAlignment.Top)
            {
                parentHud.SetPopupSlotTaken(Survive.Hud.PopupSlot.UpperLeft, false);
            }
            else if (HorizontalAlign == HorizontalAlignment.Right && VerticalAlign == VerticalAlignment.Top)
            {
                parentHud.SetPopupSlotTaken(Survive.Hud.PopupSlot.UpperRight, false);
            }
            else if (HorizontalAlign == HorizontalAlignment.Left && VerticalAlign == VerticalAlignment.Bottom)
            {
                parentHud.SetPopupSlotTaken(Survive.Hud.PopupSlot.LowerLeft, false);
            }
            else if(HorizontalAlign == HorizontalAlignment.Right && VerticalAlign == VerticalAlignment.Bottom)
            {
                parentHud.SetPopupSlotTaken(Survive.Hud.PopupSlot.LowerRight, false);
            }
        }

        #region Event Handling
        /// <summary>
        /// Open does not call ShowContent; this handler does. So the base timer starts only once
        /// the opening border reaches frame 4.
        /// </summary>
        protected void BorderOpen_FrameAdvanced(object sender, AnimatedSpriteImageEventArgs e)
        {
            if (e.Animation.CurrentFrame == 4)  // Animation is exposing the contents
            {
                ShowContent();
                if (closeIcon != null)
                {
                    closeIcon.Visible = true;
                    closeIcon.Play();
                }
            }
        }

        /// <summary>
        /// The icon is hidden before HideContent, which also stops the base timer.
        /// </summary>
        protected void BorderClose_FrameAdvanced(object sender, AnimatedSpriteImageEventArgs e)
        {
            if (e.Animation.CurrentFrame == 2)  // Animation is hiding the contents
            {
                if (closeIcon != null)
                {
                    closeIcon.Visible = false;
                    closeIcon.Stop();
                }
                HideContent();
            }
        }

        /// <summary>
        /// Keeps borderClose hidden and stopped between closes, so it appears only while a Close is
        /// playing it.
        /// </summary>
        protected void BorderClose_Completed(object sender, AnimatedSpriteImageEventArgs e)
        {
            // Animation is complete
            borderClose.Visible = false;
            borderClose.Stop();
        }

        /// <summary>
        /// Goes through the same Close path as the timer, which frees the corner slot as well.
        /// </summary>
        protected void CloseIcon_Released(object sender, AnimatedSpriteImageEventArgs e)
        {
            Close();
        }
        #endregion
    }
}
