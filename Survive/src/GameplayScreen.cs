/*
 * Runs one game location. LoadContent reads the level's Location data and builds the matching
 * location object, and from then on Update, HandleInput and Draw each forward to that object. Two
 * content managers split the assets between the shared Common folder and the level's own folder,
 * and both are unloaded together when the screen leaves.
 */
using System;
using Chum.Input;
using Chum2D.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Survive
{
    /// <summary>
    /// This screen runs gameplay for a single location.
    /// </summary>
    public class GameplayScreen : Screen
    {
        private ContentManager contentCommon;
        private ContentManager contentLocation;
        
        private Location location;
        
        private string level;

        public GameplayScreen(string level)
        {
            // A zero on-time shows the screen at once; leaving fades it to black over one second.
            TransitionOnTime    = TimeSpan.FromSeconds( 0.0f );
            TransitionOffTime   = TimeSpan.FromSeconds( 1.0f );
            
            this.level          = level;
        }

        public override void LoadContent()
        {
            contentCommon           = new ContentManager(ScreenManager.Game.Services, PlatformHelper.GetContentName( "Common"));
            // The level name given to the constructor selects the content folder through
            // PlatformHelper.GetContentName.
            contentLocation         = new ContentManager(ScreenManager.Game.Services, PlatformHelper.GetContentName( level ));
          
            var locationInfo        = contentLocation.Load<Data.LocationInfo>( "Location" );

            // The type comes from the level's data, not its name; Update, HandleInput and Draw all
            // use location, so the data must name one of these two types.
            switch (locationInfo.Type) {
                case Data.LocationInfo.LocationType.Tutorial:
                    location = new Locations.LocationTutorial(locationInfo, contentCommon, contentLocation, this);
                    break;

                case Data.LocationInfo.LocationType.Kitchen:
                    location = new Locations.LocationKitchen(locationInfo, contentCommon, contentLocation, this);
                    break;
            }

            // once the load has finished, we use ResetElapsedTime to tell the game's timing mechanism that we have just finished a very long frame, and that it should not
            // try to catch up.
            ScreenManager.Game.ResetElapsedTime();
        }


        public override void UnloadContent()
        {
            contentCommon.Unload();
            // Unloading both managers releases every asset the location loaded through them.
            contentLocation.Unload();
        }


        /// <summary>
        /// Update must be called before Draw if you need Draw to reflect any changes in Update, 
        /// since Update is where game logic occurs. (Calling this out since I always get it backwards and was wondering why things weren't working)
        /// </summary>
        public override
        void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update( gameTime, otherScreenHasFocus, coveredByOtherScreen );
            // Elapsed time is passed in seconds as a float; a 60 fps frame gives about 0.0167.
            location.Update( (float)gameTime.ElapsedGameTime.TotalSeconds );
        }

        /// <summary>
        /// Passes input on to the current location.
        /// </summary>       
        public override void HandleInput(InputState input)
        {
            if (null == input) {
                // might not need to do this here... just a habit I have.
                throw new ArgumentNullException( "input" );
            }

            location.HandleInput( input );
        }

        public override
        void Draw(GameTime gameTime)
        {
            // Clears only the colour target to black before the location draws.
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);

            location.Draw(ScreenManager.Renderer);

            if (TransitionPosition > 0) {
                // The overlay strength is 1 - TransitionAlpha, so the location darkens to black
                // during the one-second exit.
                ScreenManager.FadeBackBufferToBlack(1.0f - TransitionAlpha);
            }
        }
    }
}
