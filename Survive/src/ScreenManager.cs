/*
 * Keeps an ordered list of screens with the last one on top, and drives them each frame. Update
 * walks a copy from top to bottom, gives input to the first screen that is on or transitioning on,
 * and tells the rest whether they are covered; Draw paints the screens from bottom to top. It also
 * owns the shared renderer, font and textures that screens use, draws the animated pointer chosen
 * by CurrentMousePointerState, and shows a frame-rate counter based on Draw calls. AddScreen and
 * RemoveScreen load or unload a screen's content once the manager is initialized.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Chum.Input;
using Chum2D.Graphics;
using Chum2D.Graphics.Animation;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
#endregion

namespace Survive
{
    /// <summary>
    /// The screen manager is a component which manages one or more GameScreen
    /// instances. It maintains a stack of screens, calls their Update and Draw
    /// methods at the appropriate times, and automatically routes input to the
    /// topmost active screen.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        /// <summary>
        /// None leaves every pointer stopped and draws none; each other value selects one of the
        /// three pointer animations.
        /// </summary>
        public enum MousePointerState
        {
            None = 0,
            Normal = 1,
            Walk = 2,
            Use = 3
        };

        MousePointerState currentMousePointerState;

        public MousePointerState CurrentMousePointerState
        {
            get
            {
                return currentMousePointerState;
            }
            set
            {
                // Setting the current value again does nothing, so the running animation is not
                // restarted.
                if (currentMousePointerState != value)
                {
                    // stop playing the previous 
                    if (currentMousePointerState == MousePointerState.Normal)
                    {
                        mousePtrNormal.Stop();
                    }
                    else if (currentMousePointerState == MousePointerState.Walk)
                    {
                        mousePtrWalk.Stop();
                    }
                    else if (currentMousePointerState == MousePointerState.Use)
                    {
                        mousePtrUse.Stop();
                    }

                    // The old animation is stopped before the new one plays, so at most one
                    // pointer plays at a time.
                    currentMousePointerState = value;

                    // start playing the new one
                    if (currentMousePointerState == MousePointerState.Normal)
                    {
                        mousePtrNormal.Play();
                    }
                    else if (currentMousePointerState == MousePointerState.Walk)
                    {
                        mousePtrWalk.Play();
                    }
                    else if (currentMousePointerState == MousePointerState.Use)
                    {
                        mousePtrUse.Play();
                    }
                }
            }
        }

        #region Fields
        
        Renderer renderer;
        SpriteFont font;
        Texture2D blankTexture;
        Texture2D loadingTexture;

        bool isInitialized;
        bool traceEnabled;

        /// <summary>
        /// frameCounter counts Draw calls and is copied into frameRate each time a second of game
        /// time passes.
        /// </summary>
        public int frameRate, frameCounter;
        public TimeSpan elapsedTime;

        AnimatedSpriteImage mousePtrNormal;
        AnimatedSpriteImage mousePtrWalk;
        AnimatedSpriteImage mousePtrUse;


        #endregion

        #region Properties
        public Texture2D BlankTexture
        {
            get { return blankTexture; }
        }

        public Texture2D LoadingTexture
        {
            get { return loadingTexture; }
        }

        public Renderer Renderer
        {
            get { return renderer; }
        }

        public SpriteFont Font
        {
            get { return font; }
        }

        public bool TraceEnabled
        {
            get { return traceEnabled; }
            set { traceEnabled = value; }
        }


        #endregion

        private List<Screen>    screens = new List<Screen>();
        private List<Screen>    screensToUpdate = new List<Screen>();

        /// <summary>
        /// Shared input state, refreshed once at the start of each Update before any screen handles
        /// it.
        /// </summary>
        InputState              input = new InputState();


        /// <summary>
        /// Constructs a new screen manager component.
        /// </summary>
        public ScreenManager(Game game)
            : base(game)
        {
            // Gestures stay off until a screen is added and sets its own.
            TouchPanel.EnabledGestures = GestureType.None;
        }


        /// <summary>
        /// Initializes the screen manager component.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // This is set after base.Initialize, which calls LoadContent in DrawableGameComponent.
            // Screens added before this point get their content from that LoadContent loop, and
            // later ones get it from AddScreen.
            isInitialized = true;
        }


        /// <summary>
        /// Load your graphics content.
        /// </summary>
        protected override void LoadContent()
        {
            ContentManager contentManager = Game.Content;

            renderer = new Renderer( GraphicsDevice );

            font                = contentManager.Load<SpriteFont>("Fonts\\LucidaConsole12");
            blankTexture        = contentManager.Load<Texture2D>("Screens\\blank");
            loadingTexture      = contentManager.Load<Texture2D>("Screens\\Loading");

            mousePtrNormal      = new AnimatedSpriteImage(contentManager, null, "Hud\\Pointer\\Pointer_Anim");
            mousePtrWalk        = new AnimatedSpriteImage(contentManager, null, "Hud\\Walk\\Walk_Anim");
            mousePtrUse         = new AnimatedSpriteImage(contentManager, null, "Hud\\Use\\Use_Anim");

            // The field starts as None, so this assignment goes through the setter and starts the
            // normal pointer animation.
            CurrentMousePointerState = MousePointerState.Normal;

            // tell each of my screens to load their content.
            foreach (Screen screen in screens) {
                screen.LoadContent();
            }
        }


        /// <summary>
        /// Unload your graphics content.
        /// </summary>
        protected override void UnloadContent()
        {
            // tell each of my screens to unload their content.
            foreach (Screen screen in screens) {
                screen.UnloadContent();
            }
        }


        /// <summary>
        /// Allows each screen to run logic.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            input.Update();
            bool otherScreenHasFocus;

            // Make a copy of the master screen list, to avoid confusion if the process of updating one screen adds or removes others.
            screensToUpdate.Clear();

            foreach (Screen screen in screens) {
                screensToUpdate.Add( screen );
            }

            // When the game window is inactive, no screen gets input this frame, because every
            // screen already sees another having focus.
            otherScreenHasFocus = !Game.IsActive;
            bool coveredByOtherScreen = false;
            Screen screenCur;

            // Loop as long as there are screens waiting to be updated.
            while (screensToUpdate.Count > 0) {
                // Pop the next available screen from the list.
                screenCur = screensToUpdate[screensToUpdate.Count-1];

                screensToUpdate.RemoveAt( screensToUpdate.Count-1 );

                // Update the screen.
                screenCur.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen );

                // Only screens that are on or transitioning on take input or cover others; leaving
                // or hidden screens pass both flags down unchanged.
                if (screenCur.ScreenState == ScreenState.TransitionOn || screenCur.ScreenState == ScreenState.Active) {
                    // If this is the first active screen we came across, give it a chance to handle input.
                    if (!otherScreenHasFocus) {
                        screenCur.HandleInput( input );
                        otherScreenHasFocus = true;
                    }

                    // If this is an active non-popup, inform any subsequent screens that they are covered by it.
                    if (!screenCur.IsPopup) {
                        // A popup does not set the flag, so the screens beneath it are updated as
                        // uncovered.
                        coveredByOtherScreen = true;
                    }
                }
            }

            // All three pointers follow the mouse and keep animating every frame, so a state
            // change shows the new pointer already in place.
            mousePtrNormal.Position     = new Vector2(input.CurrentMouseState.X, input.CurrentMouseState.Y);
            mousePtrWalk.Position       = new Vector2(input.CurrentMouseState.X, input.CurrentMouseState.Y);
            mousePtrUse.Position        = new Vector2(input.CurrentMouseState.X, input.CurrentMouseState.Y);

            mousePtrNormal.Update( (float)gameTime.ElapsedGameTime.TotalSeconds );
            mousePtrWalk.Update( (float)gameTime.ElapsedGameTime.TotalSeconds );
            mousePtrUse.Update( (float)gameTime.ElapsedGameTime.TotalSeconds );

            // Print debug trace?
            if (traceEnabled) {
                TraceScreens();
            }

            elapsedTime += gameTime.ElapsedGameTime;

            // Subtracting one second instead of zeroing keeps the remainder: 1.02 s leaves 0.02 s
            // toward the next second.
            if (elapsedTime > TimeSpan.FromSeconds(1))
            {
                elapsedTime -= TimeSpan.FromSeconds(1);
                frameRate = frameCounter;
                frameCounter = 0;
            }
        }


        /// <summary>
        /// Builds a list of the names of all screens, was used for debugging.
        /// </summary>
        void TraceScreens()
        {
            List<string> screenNames = new List<string>();

            foreach (Screen screen in screens) {
                screenNames.Add(screen.GetType().Name);
            }
        }


        /// <summary>
        /// Tells each screen to draw themselves.
        /// (Does this every tick.)
        /// </summary>
        public override
            void Draw(GameTime gameTime)
        {
            // List order is bottom to top, so later screens paint over earlier ones.
            foreach (Screen screen in screens) {
                if (screen.ScreenState == ScreenState.Hidden) {
                    continue;
                }

                screen.Draw(gameTime);
            }

            renderer.Begin();

            string fpsString = string.Format("fps: {0}\n", frameRate);
            renderer.DrawString(font, fpsString, new Vector2(GraphicsDevice.Viewport.Width - 100, 25), Color.Black);
            // The text is drawn twice with a one-pixel offset, black first, to give a shadow; the
            // front copy turns red when XNA reports that the game is running slowly.
            renderer.DrawString(font, fpsString, new Vector2(GraphicsDevice.Viewport.Width - 101, 26), gameTime.IsRunningSlowly ? Color.Red : Color.White);

            // The pointer is drawn only when the top screen is on or transitioning on and is not a
            // loading screen, so no pointer shows during loads, nor while there is no screen.
            Screen topScreen = screens.Count > 0 ? screens[screens.Count - 1] : null;

            if (topScreen != null && (topScreen.ScreenState == ScreenState.Active || topScreen.ScreenState == ScreenState.TransitionOn) 
                && topScreen.GetType() != typeof(LoadingScreen))
            {
                // Draw the mouse pointer
                var transform = Matrix.Identity;

                if (CurrentMousePointerState == MousePointerState.Normal)
                {
                    mousePtrNormal.Draw(renderer, Color.White, ref transform);
                }
                else if (CurrentMousePointerState == MousePointerState.Walk)
                {
                    mousePtrWalk.Draw(renderer, Color.White, ref transform);
                }
                else if (CurrentMousePointerState == MousePointerState.Use)
                {
                    mousePtrUse.Draw(renderer, Color.White, ref transform);
                }
            }

            renderer.End();

            // Counted here, so the displayed rate measures frames drawn rather than updates.
            frameCounter++;
        }

        /// <summary>
        /// Adds a new screen to the screen manager.
        /// </summary>
        public void AddScreen(Screen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            screen.IsExiting = false;

            // If we have a graphics device, tell the screen to load content.
            if (isInitialized) {
                // Before initialization, the manager's own LoadContent loads this screen later.
                screen.LoadContent();
            }

            screens.Add(screen);

            // update the TouchPanel to respond to gestures the new screen is interested in
            TouchPanel.EnabledGestures = screen.EnabledGestures;
        }


        /// <summary>
        /// Removes a screen to the screen manager.
        /// </summary>
        public void RemoveScreen(Screen screen)
        {
            // If we have a graphics device, tell the screen to unload content.
            if (isInitialized) {
                screen.UnloadContent();
            }

            screens.Remove(screen);
            // The screen is also dropped from the pending update copy, so a screen removed during
            // Update is not updated later in the same pass.
            screensToUpdate.Remove(screen);

            // if there is a screen still in the manager, update TouchPanel to respond to gestures that screen is interested in.
            if (screens.Count > 0) {
                // Touch gestures follow whichever screen is now on top.
                TouchPanel.EnabledGestures = screens[screens.Count - 1].EnabledGestures;
            }
        }


        /// <summary>
        /// Expose an array holding all the screens. We return a copy rather than the real thing so that adding or removing screens doesn't mess up the caller, not that I was doing that...
        /// </summary>
        public
            Screen[] GetScreens()
        {
            return screens.ToArray();
        }


        /// <summary>
        /// Helper draws a black rectangle over the entire screen.
        /// </summary>
        public void FadeBackBufferToBlack(float alpha)
        {
            // Begins and ends its own batch, so callers must call it outside their own Begin/End
            // pair; an alpha of 0 leaves the frame unchanged and 1 makes it fully black.
            Viewport viewport = GraphicsDevice.Viewport;

            // Draw a black rectangle over the entire screen.
            renderer.Begin();
            renderer.Draw(blankTexture, new Rectangle(0, 0,
                viewport.Width, viewport.Height), Color.Black * alpha);
            renderer.End();
        }
    }
}
