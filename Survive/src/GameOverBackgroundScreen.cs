/*
 * Shows a game-over picture that fades in from black, holds it for five seconds once fully on,
 * then hands off through the loading screen to the tutorial. Draw lays a black fade over the
 * picture whose strength follows the transition.
 */
using System;
using Chum2D.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Survive
{
    internal class GameOverBackgroundScreen : BackgroundScreen
    {
        private float m_screenTime;
        private SpriteImage m_background;
        private SpriteImage m_circle;

        /// <summary>
        /// Constructs a new  background screen.
        /// </summary>
        public GameOverBackgroundScreen()
        {
            TransitionOnTime  = TimeSpan.FromSeconds(1.75);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            base.LoadContent();

            m_background = new SpriteImage(m_content, null, "Screens\\GameOver\\Background\\Background_Image");      
            m_circle = new SpriteImage(m_content, m_background, "Screens\\BlackCircle_Image");
        }

        /// <summary>
        /// Updates the state of this input screen. Remember the .Update method is called before the
        /// .Draw method; update first, then draw! :)
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Passes false for coveredByOtherScreen, so the base update treats this screen as
            // uncovered even when another screen sits above it.
            base.Update(gameTime, otherScreenHasFocus, false);

            // Counting starts only when TransitionPosition reaches zero (fully on), so the screen
            // stays up about 1.75 s of fade plus 5 s; once IsExiting is set the timer stops.
            if (!IsExiting && TransitionPosition <= 0.0f)
            {
                m_screenTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

                // persist for 5 seconds then go to the tutorial. :)
                if (m_screenTime >= 5.0f)
                {
                    LoadingScreen.Load(ScreenManager, "A TUTORIAL", null, new GameplayScreen("Tutorial"));
                }
            }
        }

        /// <summary>
        /// Draws the background and fades it while transitioning.
        /// </summary>
        public override
            void Draw(GameTime gameTime)
        {
            ScreenManager.Renderer.Begin();

            Matrix transformationMatrix = Matrix.Identity;
            // The grey tint equals TransitionAlpha, so the picture goes from black to full colour
            // as the screen transitions on.
            m_background.Draw(ScreenManager.Renderer, new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha), ref transformationMatrix);

            ScreenManager.Renderer.End();

            if (TransitionPosition > 0.0f)
            {
                float alpha = 1.0f - TransitionAlpha;
                ScreenManager.FadeBackBufferToBlack(alpha);

                if (alpha >= 0.5f) {
                    m_circle.Opacity = 1.0f;
                }
                else {
                    // Opacity rises at twice the fade strength and caps at 1: an alpha of 0.25
                    // gives 0.5, and anything from 0.5 up gives full opacity.
                    m_circle.Opacity = alpha * 2.0f;
                }
            }
        }
    }
}
