using System;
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
    /// Full-screen animated background for the main menu that fades in and out with the screen
    /// transition.
    /// </summary>
    internal class MainMenuBackgroundScreen : BackgroundScreen
    {
        protected AnimatedSpriteImage m_backgroundAnimation;

        /// <summary>
        /// MainmenuBackgroundScreen constructor that sets up transition times for the screen
        /// </summary>
        public MainMenuBackgroundScreen()
        {
            // Half a second each way; TransitionAlpha and TransitionPosition in Draw follow these
            // times.
            TransitionOnTime = TimeSpan.FromSeconds( 0.5 );
            TransitionOffTime = TimeSpan.FromSeconds( 0.5 );
        }

        public override void LoadContent()
        {
            base.LoadContent();
            // A null parent keeps it as a root sprite, so it is drawn in screen space with the
            // identity matrix.
            m_backgroundAnimation = new AnimatedSpriteImage( m_content, null, "Screens\\MainMenu\\Background\\Background_Anim" );
            m_backgroundAnimation.Play();
        }
        public override void Update( GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen )
        {
            // Passes false for covered so the background keeps transitioning and animating while
            // menus sit over it.
            base.Update( gameTime, otherScreenHasFocus, false );
            m_backgroundAnimation.Update( (float)gameTime.ElapsedGameTime.TotalSeconds );
        }
        /// <summary>
        /// Method for drawing the background frames
        /// </summary>
        /// <param name="gameTime">GameTime that the game is running at</param>
        public override void Draw( GameTime gameTime )
        {
            // Begin the drawing
            ScreenManager.Renderer.Begin();

            // This screen uses transition alpha for the background transition, because this screen can be transitioned
            Matrix mat = Matrix.Identity;
            // TransitionAlpha is used as gray, darkening the image toward black instead of making
            // it transparent.
            m_backgroundAnimation.Draw( ScreenManager.Renderer, new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha), ref mat );

            // End the drawing
            ScreenManager.Renderer.End();

            // This screen uses transition alpha for its transition
            if( TransitionPosition > 0.0f )
            {
                // The sapcebackground when transitioning does not get taken care of automatically like the gameplay screen case does
                ScreenManager.FadeBackBufferToBlack( 1.0f - TransitionAlpha );
            }
        }
    }
}
