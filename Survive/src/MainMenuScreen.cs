/*
 * Shows an animated Play button and starts the tutorial when it is chosen. A left click inside the
 * button area, Enter, or the A button stops the highlight animation and plays the pressed one.
 * Once neither animation is playing, HandleInput sends the game through the loading screen to the
 * tutorial gameplay screen. Cancelling the menu exits the game.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Chum;
using Microsoft.Xna.Framework.Input;
using Chum.Input;
using Chum2D.Graphics.Animation;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Survive
{
    /// <summary>
    /// The main menu screen, which starts the tutorial.
    /// </summary>
    internal class MainMenuScreen : MenuScreen
    {
        private ContentManager content;
        private AnimatedSpriteImage playEntry;
        private AnimatedSpriteImage playPressed;

        private string levelSelected;

        //---------------------------------------------------------------
        /// <summary>
        /// Main menu screen constructor, no specific use.
        /// </summary> 
        public MainMenuScreen() : base("") {}

        public override void LoadContent()
        {
            // The content manager is created once and reused if the screen loads again.
            if (null == content) {
                content = new ContentManager(ScreenManager.Game.Services, "Common");
            }         

            playEntry               = new AnimatedSpriteImage(content, null, "Screens\\MainMenu\\MenuEntries\\Play\\Play_Hilite_Anim");
            // The highlight plays from load; while it plays, the check at the end of HandleInput
            // never starts the game.
            playEntry.Play();

            playPressed             = new AnimatedSpriteImage(content, null, "Screens\\MainMenu\\MenuEntries\\Play\\Play_Pressed_Anim");
        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Passes false for coveredByOtherScreen, so the base update treats the menu as
            // uncovered.
            base.Update(gameTime, otherScreenHasFocus, false); 

            playEntry.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
            // Both animations are advanced every frame, so the pressed animation can run to its
            // end.
            playPressed.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
        }

        public override
        void Draw(GameTime gameTime)
        {
            ScreenManager.Renderer.Begin();

            var transform = Matrix.Identity;

            // Only a playing animation is drawn, tinted by TransitionAlpha so it fades with the
            // screen.
            if (playEntry.Playing)
            {
                playEntry.Draw(ScreenManager.Renderer, new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha), ref transform);
            }
            if (playPressed.Playing)
            {
                playPressed.Draw(ScreenManager.Renderer, new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha), ref transform);
            }

            ScreenManager.Renderer.End();
        }

        public override void HandleInput(InputState input)
        {
            // Menu cancel (Escape or Back) reaches OnCancel through the menu base.
            base.HandleInput(input);

            // A mouse click skips the key checks and keeps PlayerIndex.One; otherwise the out
            // parameters of the key and button checks set it.
            PlayerIndex playerIndex = PlayerIndex.One;
            
            // The button area is passed through PlatformHelper.ResCorrectRectangle before it is
            // tested against the mouse position.
            var playButtonRect = PlatformHelper.ResCorrectRectangle(new Rectangle(675, 426, 317, 75)); // mouse mode

            // Because of the else, a new left click outside the button still skips the Enter and A
            // checks for this frame.
            if (input.IsNewMouseButtonPress(MouseButtons.LeftButton)) {
                if (playButtonRect.Contains(input.CurrentMouseState.X, input.CurrentMouseState.Y)) {
                    levelSelected = "Tutorial";
                    playEntry.Stop();
                    playPressed.Play();
                }
            }

            // Pressing return continues
            // Pressing the joystick button continues
            else if (input.IsNewKeyPress(Keys.Enter, ControllingPlayer, out playerIndex) || 
                     input.IsNewButtonPress(Buttons.A, ControllingPlayer, out playerIndex))
            {
                levelSelected = "Tutorial";
                playEntry.Stop();
                playPressed.Play();
            }

            // This is true only after the pressed animation has stopped, since the highlight is
            // stopped whenever pressed starts; levelSelected is then Tutorial.
            if (!playEntry.Playing && !playPressed.Playing)
            {
                LoadingScreen.Load(ScreenManager, "A TUTORIAL", playerIndex, new GameplayScreen(levelSelected));
            }
        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // Cancelling on the main menu quits the game.
            ScreenManager.Game.Exit();
        }
    }
}
