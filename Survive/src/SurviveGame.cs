/*
 * Configures the game window as a 1280 by 720 windowed back buffer with vertical sync and a fixed
 * time step, and registers a ScreenManager component seeded with the main menu background and main
 * menu screens.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Chum2D.Data;
using Chum2D.Graphics;

using Chum.Input;


namespace Survive
{
    public class SurviveGame : Game
    {
        private GraphicsDeviceManager graphics;

        ScreenManager screenManager;


        public SurviveGame()
        {
            // Content loaded through this Game's ContentManager resolves relative to the Common
            // folder.
            Content.RootDirectory = "Common";
            
            graphics = new GraphicsDeviceManager( this );
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            graphics.IsFullScreen = false;
            graphics.SynchronizeWithVerticalRetrace = true;
            
            IsFixedTimeStep = true;


            // Create the ScreenManager and set it up
            screenManager = new ScreenManager( this );
            // Adding it to Components lets the Game call its update and draw each frame.
            Components.Add( screenManager );
            
            // Add the main menu screen to the game
            screenManager.AddScreen( new MainMenuBackgroundScreen(), null );
            screenManager.AddScreen( new MainMenuScreen(), null );
        }
    }
}
