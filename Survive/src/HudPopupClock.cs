/*
 * Shows a watch whose hand sweeps once around its face over the popup's timed duration, inside the
 * small popup frame and without a close icon. The three watch images start stopped and hidden.
 * They are revealed and played when the frame's opening animation exposes the contents, and hidden
 * again when the closing animation covers them. Each Update first lets the base advance the timer,
 * then turns the hand by the fraction of time completed.
 */
using Chum2D.Graphics;
using Chum2D.Graphics.Animation;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Survive.Data;


namespace Survive
{
    /// <summary>
    /// A HudPopup that displays a clock with real time
    /// </summary>
    public class HudPopupClock : HudPopupSmall
    {
        AnimatedSpriteImage watch;
        AnimatedSpriteImage hand;
        AnimatedSpriteImage background;

        /// <summary>
        /// Passes false for closable, so the base creates no close icon and this popup ends only
        /// through its timer or a call to Close.
        /// </summary>
        public HudPopupClock(ContentManager commonContent, Location owner, Hud parent)
            : base(commonContent, owner, parent, false)
        {
            background = new AnimatedSpriteImage(commonContent, this, "Hud\\Popup\\Clock\\Background_Anim");
            background.Stop();  // Stop the animation, otherwise it will infinitely play
            background.Visible = false;
 
            watch = new AnimatedSpriteImage(commonContent, this, "Hud\\Popup\\Clock\\Watch_Anim");
            watch.Stop();  // Stop the animation, otherwise it will infinitely play
            watch.Visible = false;

            hand = new AnimatedSpriteImage(commonContent, this, "Hud\\Popup\\Clock\\Watch_Hand_Anim");
            hand.Stop();  // Stop the animation, otherwise it will infinitely play
            hand.Visible = false;
        }

        protected override void ShowContent()
        {
            background.Visible = true;
            background.Play();
            watch.Visible = true;
            watch.Play();
            hand.Visible = true;
            hand.Play();

            // Called after the images are shown so that the base can start the timer, which it
            // does only when Duration is above zero.
            base.ShowContent();
        }

        protected override void HideContent()
        {
            base.HideContent();

            background.Visible = false;
            background.Stop();
            watch.Visible = false;
            watch.Stop();
            hand.Visible = false;
            hand.Stop();
        }

        public override void Update(float elapsedTime)
        {
            base.Update(elapsedTime);

            // Maps the completed fraction to an angle offset by -90 degrees: 0 gives -90, 0.25
            // gives 0 and 1 gives 270, so the hand makes one full turn across the duration.
            hand.Rotation = MathHelper.ToRadians(360.0f) * DurationPercentComplete - MathHelper.ToRadians(90.0f);
            background.Update(elapsedTime);
            watch.Update(elapsedTime);
            hand.Update(elapsedTime);
        }

        public override void Open(HorizontalAlignment hAlign, VerticalAlignment vAlign)
        {
            // Must come first, because the base reserves the HUD slot and sets borderOpen's
            // position, which the lines below copy.
            base.Open(hAlign, vAlign);

            background.Position = watch.Position = borderOpen.Position;
            hand.Position = borderOpen.Position + PlatformHelper.ResCorrectVector2(new Vector2(163.0f, 137.0f));  // Hard-coded position offset
        }
    }
}
