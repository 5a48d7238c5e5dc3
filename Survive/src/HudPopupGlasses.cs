using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Chum2D.Graphics;
using Chum2D.Graphics.Animation;
using Chum.Input;

namespace Survive
{
    /// <summary>
    /// Handles control of how the popup of the glasses works
    /// This class will allow the player to wipe away the steam in front of the glasses lens to see a hint
    /// </summary>
    public class HudPopupGlasses : HudPopupOneThird
    {
        private AnimatedSpriteImage backgroundGlasses;      // Background glasses image that are full clear
        private AnimatedSpriteImage steamWipeLeft;          // Image of the left side of the steam on the glasses
        private AnimatedSpriteImage steamWipeRight;         // Image of the right side of the steam on the glasses

        private float steamClearedPercent;                  // How much of the steam is cleared
        private float steamWipeTargetDistance;              // How much do you have to drag before the steam is completely cleared

        private float steamWipeLeftCurrentDistance;         // Current amount of steam wiped off the left side
        private float steamWipeRightCurrentDistance;        // Current amount of steam wiped off the right side

        /// <summary>
        /// Returns how much the steam is cleared from this popup
        /// </summary>
        public float SteamClearedPercent
        {
            get { return steamClearedPercent; }
        }

        /// <summary>
        /// Constructor for the HudPopupGlasses, which sets up how much is cleared of the steam
        /// and how far the player has to drag to clear it all up
        /// </summary>
        /// <param name="commonContent">Common content manager</param>
        /// <param name="locationContent">Location content manager</param>
        /// <param name="owner">The owner object</param>
        public HudPopupGlasses( ContentManager commonContent, ContentManager locationContent, Location owner, Hud parent )
            :base( commonContent, owner, parent )
        {
            this.steamClearedPercent = 0.0f;
            // Each side needs 500 px of total drag length; the direction does not matter.
            this.steamWipeTargetDistance = 500.0f;
            this.steamWipeLeftCurrentDistance = 0.0f;
            this.steamWipeRightCurrentDistance = 0.0f;

            // Setup the glasses to be drawn as not clear
            this.backgroundGlasses = new AnimatedSpriteImage( locationContent, this, "Hud\\Popup\\Glasses\\Idle_Anim" );
            this.backgroundGlasses.Stop();
            this.backgroundGlasses.Visible = false;

            // Setup the steam wipes
            this.steamWipeLeft = new AnimatedSpriteImage( locationContent, this, "Hud\\Popup\\Glasses\\SteamWipeLeft_Anim" );
            this.steamWipeLeft.Stop();
            this.steamWipeLeft.Visible = false;

            this.steamWipeRight = new AnimatedSpriteImage( locationContent, this, "Hud\\Popup\\Glasses\\SteamWipeRight_Anim" );
            this.steamWipeRight.Stop();
            this.steamWipeRight.Visible = false;
        }

        // Function is used to enable the glasses visuals
        protected override void ShowContent()
        {
            this.backgroundGlasses.Visible = true;
            this.steamWipeLeft.Visible = true;
            this.steamWipeRight.Visible = true;

            base.ShowContent();
        }
        protected override void HideContent()
        {
            // Stopping the wipes keeps them from playing on by themselves while hidden; Update
            // sets their frames by hand.
            base.HideContent();
            this.backgroundGlasses.Visible = false;
            this.backgroundGlasses.Stop();
            this.steamWipeLeft.Visible = false;
            this.steamWipeLeft.Stop();
            this.steamWipeRight.Visible = false;
            this.steamWipeRight.Stop();
        }

        public override void Update( float elapsedTime )
        {
            base.Update(elapsedTime);

            // Determine if one of the steam wipe objects were touched
            if( this.OwnerLocation.selectedSprite == this.steamWipeLeft )
            {                
                // Increase the wipe left steal by what was dragged
                this.steamWipeLeftCurrentDistance += this.OwnerLocation.selectedWorldDragDistance.Length();
            }
            else if( this.OwnerLocation.selectedSprite == this.steamWipeRight )
            {                
                // Increase the wipe right steal by what was dragged
                this.steamWipeRightCurrentDistance += this.OwnerLocation.selectedWorldDragDistance.Length();
            }

            // Capped at 1 so extra wiping past 500 px cannot push the total above 100%.
            float leftPercent = Math.Min(1.0f, this.steamWipeLeftCurrentDistance/this.steamWipeTargetDistance);
            float rightPercent = Math.Min(1.0f, this.steamWipeRightCurrentDistance/this.steamWipeTargetDistance);

            // Calculate how much of the steam has been cleared
            this.steamClearedPercent = (leftPercent + rightPercent)*0.5f;

            // Determine if the steam wipes are finished
            if( leftPercent >= 1.0f )
            {
                // A cleared lens is hidden, so the clear glasses behind it show through.
                this.steamWipeLeft.Visible = false;
            }
            else
            {
                // Progress the wipe animation to reflect the progress done so far
                this.steamWipeLeft.CurrentFrame = (int)((this.steamWipeLeft.FrameCount-1)*leftPercent);
            }

            if( rightPercent >= 1.0f )
            {
                this.steamWipeRight.Visible = false;
            }
            else
            {
                // Progress the wipe animation to reflect the progress done so far
                this.steamWipeRight.CurrentFrame = (int)((this.steamWipeRight.FrameCount-1)*rightPercent);
            }

            // Update the background glasses and steam wipes
            this.backgroundGlasses.Update(elapsedTime);
            this.steamWipeLeft.Update(elapsedTime);
            this.steamWipeRight.Update(elapsedTime);
        }

        public override void Open( HorizontalAlignment hAlign, VerticalAlignment vAlign )
        {
            base.Open(hAlign, vAlign);

            // Make sure the visuals are placed correctly after the alignment settings are determined
            this.backgroundGlasses.Position = this.steamWipeLeft.Position = this.steamWipeRight.Position = this.borderOpen.Position;

            // Play the background glasses animation
            this.backgroundGlasses.Play();
        }
    }
}
