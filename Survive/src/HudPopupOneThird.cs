/*
 * Drives a popup that fills one whole side column of the HUD, two corner slots tall, and plays a
 * border animation as it opens and closes. Open claims both slots of its column on the parent Hud
 * and starts the open animation, whose frame event reveals the content. Close swaps to the close
 * animation, whose frame event hides the content, and frees the column again. The slots are
 * released by the stored horizontal alignment, so Close relies on the alignment Open was given.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using Chum2D.Data;
using Chum2D.Graphics;
using Chum2D.Graphics.Animation;


namespace Survive
{
    public class HudPopupOneThird : HudPopup
    {
        /// <summary>
        /// Both borders start stopped and hidden, and Open and Close each make only one of them
        /// visible at a time.
        /// </summary>
        protected AnimatedSpriteImage borderOpen;
        protected AnimatedSpriteImage borderClose;

        public HudPopupOneThird( ContentManager commonContent, Location owner, Hud parent ) :
            base( commonContent, owner, parent )
        {
            // Set up the open/close effect animations
            borderOpen = new AnimatedSpriteImage( commonContent, this, "Hud\\Popup\\OneThird\\Open_Anim" );
            borderOpen.Stop();
            borderOpen.Visible = false;
            borderOpen.DrawOrder = 1;

            borderClose = new AnimatedSpriteImage( commonContent, this, "Hud\\Popup\\OneThird\\Close_Anim" );
            borderClose.Stop();
            borderClose.Visible = false;
            borderClose.DrawOrder = 1;


            // Set up callbacks
            borderOpen.FrameAdvanced += new EventHandler<AnimatedSpriteImageEventArgs>( BorderOpen_FrameAdvanced );

            borderClose.FrameAdvanced += new EventHandler<AnimatedSpriteImageEventArgs>( BorderClose_FrameAdvanced );
            borderClose.Completed += new EventHandler<AnimatedSpriteImageEventArgs>( BorderClose_Completed );
        }


        public override void Update( float elapsedTime )
        {
            base.Update( elapsedTime );

            // Both border animations are advanced here, and the content show and hide steps hang
            // off the frame events they raise.
            borderOpen.Update( elapsedTime );
            borderClose.Update( elapsedTime );
        }

        
        public override void Open( HorizontalAlignment hAlign, VerticalAlignment vAlign )
        {
            // Let the Hud know which slot just opened
            Hud hud = Parent as Hud;
            // A one-third popup occupies a whole column, so the upper and lower slot on its side
            // are both marked taken and the vertical alignment plays no part.
            if( hAlign == HorizontalAlignment.Left ) {
                hud.SetPopupSlotTaken( Hud.PopupSlot.UpperLeft, true );
                hud.SetPopupSlotTaken( Hud.PopupSlot.LowerLeft, true );
            } else if( hAlign == HorizontalAlignment.Right ) {
                hud.SetPopupSlotTaken( Hud.PopupSlot.UpperRight, true );
                hud.SetPopupSlotTaken( Hud.PopupSlot.LowerRight, true );
            }
            
            base.Open( hAlign, vAlign );
            

            // Reposition the open/close animations
            if( hAlign == HorizontalAlignment.Right ) {
                // Each side gets its column's position, passed through
                // PlatformHelper.ResCorrectVector2, and both animations share it so closing plays
                // where opening did.
                borderOpen.Position = borderClose.Position = PlatformHelper.ResCorrectVector2( new Vector2( 943, 0 ) );
            } else {
                borderOpen.Position = borderClose.Position = PlatformHelper.ResCorrectVector2( new Vector2( 0, 0 ) );
            }


            // Play the open animation, and make it visible
            borderOpen.Visible = true;
            borderOpen.Play();
        }

        public override void Close()
        {
            // The open border is stopped and hidden before the close border plays, so the two
            // never show together.
            borderOpen.Visible = false;
            borderOpen.Stop();

            borderClose.Visible = true;
            borderClose.Play();

            base.Close();


            // Let the Hud know which slot just closed
            Hud hud = Parent as Hud;
            // The column is freed by the alignment kept from Open, which mirrors the slots claimed
            // there; any other alignment touches no slot.
            if( HorizontalAlign == HorizontalAlignment.Left ) {
                hud.SetPopupSlotTaken( Hud.PopupSlot.UpperLeft, false );
                hud.SetPopupSlotTaken( Hud.PopupSlot.LowerLeft, false );
            } else if( HorizontalAlign == HorizontalAlignment.Right ) {
                hud.SetPopupSlotTaken( Hud.PopupSlot.UpperRight, false );
                hud.SetPopupSlotTaken( Hud.PopupSlot.LowerRight, false );
            }
        }


        // Event Functions
        protected void BorderOpen_FrameAdvanced( object sender, AnimatedSpriteImageEventArgs e )
        {
            // If the animation is complete, show the contents of this popup
            if( e.Animation.CurrentFrame == 9 ) {
                ShowContent();
            }
        }

        protected void BorderClose_FrameAdvanced( object sender, AnimatedSpriteImageEventArgs e )
        {
            // If the animation is starting, hide the contents of this popup
            if( e.Animation.CurrentFrame == 2 ) {
                HideContent();
            }
        }

        protected void BorderClose_Completed( object sender, AnimatedSpriteImageEventArgs e )
        {
            // Once closing finishes, the close border hides and stops, and nothing of the popup is
            // drawn until the next Open.
            borderClose.Visible = false;
            borderClose.Stop();
        }
    }
}
