/*
 * Sits between screens during a large change: Load asks every current screen to exit and adds a
 * loading screen, which shows a message or a black fade until it is the only screen left, then
 * swaps itself for the queued screens. Draw notices that the old screens are gone and sets a flag,
 * and the following Update acts on it. So at least one frame with only the loading screen is drawn
 * before the new screens load their content.
 */
namespace Survive
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// The loading screen coordinates transitions between the menu system and the
    /// game itself. Normally one screen will transition off at the same time as
    /// the next screen is transitioning on, but for larger transitions that can
    /// take a longer time to load their data, we want the menu system to be entirely
    /// gone before we start loading the game. This is done as follows:
    /// 
    /// - Tell all the existing screens to transition off.
    /// - Activate a loading screen, which will transition on at the same time.
    /// - The loading screen watches the state of the previous screens.
    /// - When it sees they have finished transitioning off, it activates the real
    ///   next screen, which may take a long time to load its data. The loading
    ///   screen will be the only thing displayed while this load is taking place.
    /// </summary>
    internal class LoadingScreen : Screen
    {
        #region Fields

        private string message;
        private bool otherScreensAreGone;
        /// <summary>
        /// Screens to add once the old ones are gone; null entries are skipped.
        /// </summary>
        private Screen[] screensToLoad;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        private LoadingScreen(ScreenManager screenManager, string message, Screen[] screensToLoad)
        {
            this.screensToLoad      = screensToLoad;
            this.message            = message;
            IsSerializable          = false;
            TransitionOnTime        = System.TimeSpan.FromSeconds(0.5);
            TransitionOffTime       = System.TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Tells all the current screens to transition off/get removed,
        /// then activates the loading screen, which will watch for those 
        /// screens and load up the screens specified. (Separates screen removal in
        /// 1 place so I don't have to fix bug later.) 
        /// </summary>
        public static void Load(ScreenManager screenManager, string message, PlayerIndex? controllingPlayer, params Screen[] screensToLoad)
        {
            // Tell all the current screens to transition off.
            foreach (Screen screen in screenManager.GetScreens()) {
                // GetScreens returns a copy, so screens leaving the list during this loop do not
                // disturb it; the loading screen is added afterwards and is not asked to exit.
                screen.ExitScreen();
            }

            // Create and activate the loading screen.
            LoadingScreen loadingScreen = new LoadingScreen(screenManager, message, screensToLoad);
            // The controlling player stored here is later handed to every queued screen.
            screenManager.AddScreen(loadingScreen, controllingPlayer);
        }
        #endregion // Initialization

        #region Update and Draw

        /// <summary>
        /// Updates the loading screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);            
            
            // If all the previous screens have finished transitioning off, it is time to actually load the next screen.
            if (otherScreensAreGone) {
                // Removes itself first, so the new screens become the top of the list and receive
                // input and touch gestures.
                ScreenManager.RemoveScreen(this);

                foreach (Screen screen in screensToLoad) {
                    if (screen != null) {
                        // Each screen loads its content inside AddScreen once the manager is
                        // initialized, which is what makes this a long frame.
                        ScreenManager.AddScreen(screen, ControllingPlayer);
                    }
                }

                // Once the load has finished, we use ResetElapsedTime to tell the game's
                // timing mechanism that we have just finished a very long frame, and that
                // it should not try to catch up.
                ScreenManager.Game.ResetElapsedTime();
            }
        }

        /// <summary>
        /// Draws the loading screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // If we are the only active screen, that means all the previous screens are gone.
            if (ScreenState == ScreenState.Active && ScreenManager.GetScreens().Length == 1) {
                // Set during Draw, not Update, so the swap happens on the next Update, after this
                // lone loading screen has been drawn at least once.
                otherScreensAreGone = true;
            }

            var renderer = ScreenManager.Renderer;
            var viewport = ScreenManager.GraphicsDevice.Viewport;

            // Center the text in the viewport.          
            renderer.Begin();

            // A non-empty message draws the loading texture faded in by TransitionAlpha, with the
            // text on top; an empty message only darkens the screen with black.
            if (message.Length > 0) {
                // Black fade the screen.
                renderer.Draw(ScreenManager.LoadingTexture, new Rectangle(0, 0, viewport.Width, viewport.Height), Color.White * TransitionAlpha);

                var font            = ScreenManager.Font;
                Vector2 viewportSize   = new Vector2(viewport.Width, viewport.Height);
                Vector2 textSize    = font.MeasureString(message);
                Vector2 textPosition;

                // Perform physical centering.
                textPosition.X      = (viewportSize.X - textSize.X) / 2;
                // Example: a 1280x720 viewport and a 200x24 text give X = (1280 - 200) / 2 = 540
                // and Y = (696 / 3) * 2 = 464.
                textPosition.Y      = ((viewportSize.Y - textSize.Y) / 3) * 2; // Draw 2/3 of the way down the screen.

                renderer.DrawString(font, message,
                    textPosition, Color.White * TransitionAlpha);
            }
            else {
                // Black fade the screen.
                renderer.Draw(ScreenManager.BlankTexture, new Rectangle(0, 0, viewport.Width, viewport.Height), Color.Black * TransitionAlpha);
                // Nothing to draw here!
            }

            renderer.End();
        }

        #endregion
    }
}
