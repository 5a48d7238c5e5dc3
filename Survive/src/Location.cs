/*
 * Base class for a playable scene. From a LocationInfo it builds background and foreground sprite
 * layers, the Dad character, a following camera, scene objects and navigation mask images, and
 * then asks the subclass for its HUD. Update advances objects and Dad, rescales Dad from the mask
 * colour under him, and steers the camera within the location's horizontal bounds. HandleInput
 * converts the mouse to world coordinates and picks a sprite through HUD, foreground, Dad and
 * background in that order. It then selects or drags that sprite, or sends Dad walking when the
 * pointer is on a walkable mask pixel. Draw renders the world through the camera, then draws the
 * HUD untransformed.
 */
using System;
using System.Collections.Generic;

using Chum.Input;

using Chum2D.Data;
using Chum2D.Graphics;
using Chum2D.Graphics.Animation;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using Survive;
using Survive.Data;

namespace Survive
{
    public abstract class Location
    {
        protected LocationInfo locationInfo;
        /// <summary>
        /// Filled by CreateObjects during construction, background objects first and then
        /// foreground. Update advances every entry, and FindObjectByType searches it.
        /// </summary>
        protected List<Object>    objects;
        /// <summary>
        /// Assigned by the subclass's CreateHud, which the constructor calls. Every later use
        /// assumes it is set.
        /// </summary>
        protected Hud             hud;

        protected GameplayScreen  ownerScreen;

        private Camera      camera;
        private Sprite      gameBackgroundScene;
        private Sprite      gameForegroundScene;
        private Character   characterDad;
        private SpriteText  text, textbg;
        /// <summary>
        /// Mask images are never attached to a scene, so they are not drawn. They are only read
        /// through navigationSprites for pixel lookups.
        /// </summary>
        private List<Image> navigationImages;
        private List<SpriteImage> navigationSprites;
        private SpriteFont  gameFont;

        /// <summary>
        /// Captured on each active HandleInput call, first in screen pixels and then converted to
        /// world space through the camera.
        /// </summary>
        public Vector2 lastScreenMousePos;
        public Vector2 screenMousePos;

        public Vector2 lastWorldMousePos;
        public Vector2 worldMousePos;

        /// <summary>
        /// The sprite grabbed by the last new left press. It is cleared on the next left release,
        /// after OnReleased.
        /// </summary>
        public Sprite selectedSprite;
        /// <summary>
        /// Per-frame drag deltas, computed as last minus current position. They are zero unless the
        /// pointer is over the selected sprite.
        /// </summary>
        public Vector2 selectedWorldDragDistance;
        public Vector2 selectedScreenDragDistance;

        public Location(LocationInfo locationInfo, ContentManager contentCommon, ContentManager contentLocation, GameplayScreen ownerScreen)
        {
            this.locationInfo = locationInfo;
            this.ownerScreen = ownerScreen;

            gameBackgroundScene = new Sprite();
            gameBackgroundScene.Touchability = TouchType.Touchable;
            gameForegroundScene = new Sprite();
            gameForegroundScene.Touchability = TouchType.Touchable;

            // Dad receives the background scene as his parent argument, but Location also updates,
            // draws and picks him directly, between the two layers.
            characterDad = new Character(contentCommon, gameBackgroundScene, "Characters\\Dad\\Dad_Char", "Characters\\Dad\\Dad_Anim");
            characterDad.Position = PlatformHelper.ResCorrectVector2(new Vector2(735.0f, 512.0f));

            camera = new Camera(ownerScreen.ScreenManager.GraphicsDevice.Viewport.Width,
                                    ownerScreen.ScreenManager.GraphicsDevice.Viewport.Height,
                                    true);
            // Starts centred on Dad horizontally and on half the viewport height vertically.
            // Update uses the same rule each frame but also clamps to the boundaries.
            camera.Position = new Vector2(characterDad.Position.X, ownerScreen.ScreenManager.GraphicsDevice.Viewport.Height * 0.5f);

            // Must exist before the CreateObjects calls, which add to it. An overriding
            // CreateObjects runs here, before the subclass's constructor body.
            objects = new List<Object>();

            // Create background objects
            CreateObjects(locationInfo.BackgroundObjects, contentLocation, gameBackgroundScene);

            // Create foreground objects
            CreateObjects(locationInfo.ForegroundObjects, contentLocation, gameForegroundScene);

            // Create the navigation imagery
            navigationImages = new List<Image>();
            navigationSprites = new List<SpriteImage>();
            foreach (NavigationInfo n in locationInfo.NavigationImages)
            {
                // Each mask is loaded from the location content and placed at its configured world
                // offset, where GetNavigationTextureColorAtPosition samples it.
                Texture2D texture = contentLocation.Load<Texture2D>(n.Filename);
                Image image = new Image( texture, new Rectangle(0, 0, texture.Width, texture.Height), new Vector2(0.0f, 0.0f), SpriteEffects.None);
                navigationImages.Add(image);

                SpriteImage spriteImage = new SpriteImage(image);
                navigationSprites.Add(spriteImage);
                spriteImage.Position = n.Offset;
            }

            // Virtual call from the constructor: the subclass constructor body has not run yet,
            // and the override must assign hud before the next line uses it.
            CreateHud(contentCommon, contentLocation);
            hud.Touchability = TouchType.Touchable;

            // Create the debug text on the hud
            gameFont = contentCommon.Load<SpriteFont>("Fonts\\LucidaConsole12");
            // Debug readout drawn twice on the HUD: black at (25, 25) and white one pixel lower
            // and to the right.
            text = new SpriteText(gameFont);
            text.Position = new Vector2(25, 25);
            text.VerticalAlignment = TextVerticalAlignment.Top;
            text.HorizontalAlignment = TextHorizontalAlignment.Left;
            text.Color = Color.Black;
            hud.Children.Add(text);

            textbg = new SpriteText(gameFont);
            textbg.Position = new Vector2(26, 26);
            textbg.VerticalAlignment = TextVerticalAlignment.Top;
            textbg.HorizontalAlignment = TextHorizontalAlignment.Left;
            textbg.Color = Color.White;
            hud.Children.Add(textbg);

            Navigable = true;
            Interactive = true;
        }

        public virtual void Update(float elapsedTime)
        {
            // Update all objects
            foreach (Object o in objects)
            {
                o.Update(elapsedTime);
            }
            characterDad.Update(elapsedTime);

            // Scale is recomputed only on walkable pixels, so elsewhere Dad keeps his last scale.
            if (IsValidNavigationPosition(characterDad.Position))
            {
                characterDad.Scale = FindCharacterScaleAtPosition(characterDad.Position);
            }

            // Update the main character
            Vector2 cameraPosition = new Vector2(characterDad.Position.X, ownerScreen.ScreenManager.GraphicsDevice.Viewport.Height * 0.5f);
            // Clamps left, then right. With bounds 200 and 1800 and Dad at X 100, the camera aims
            // at 200. If the left bound exceeded the right, the right bound would win.
            cameraPosition.X = MathHelper.Max(CameraBoundaryLeft, cameraPosition.X);
            cameraPosition.X = MathHelper.Min(CameraBoundaryRight, cameraPosition.X);

            camera.IntendedPosition = cameraPosition;
            camera.Update(elapsedTime);
            hud.Update(elapsedTime);

            // Rebuilt every frame and copied into the second text so the two stay identical.
            text.Text = "dad scale: " + characterDad.Scale.ToString()
                      + "\ndad pos: " + characterDad.Position.ToString();

            textbg.Text = text.Text;
        }

        public void Draw(Renderer renderer)
        {
            Matrix worldMatrix = Matrix.Identity;

            // World layers are drawn back to front through the camera transform, so Dad appears
            // over the background scene and under the foreground.
            renderer.Begin(camera.Transform);
            gameBackgroundScene.Draw(renderer, Color.White, ref worldMatrix);
            characterDad.Draw(renderer, Color.White, ref worldMatrix);
            gameForegroundScene.Draw(renderer, Color.White, ref worldMatrix);
            renderer.End();

            // The identity transform keeps the HUD fixed on screen whatever the camera does.
            renderer.Begin(worldMatrix);
            hud.Draw(renderer, Color.White, ref worldMatrix);
            renderer.End();
        }

        public void HandleInput(InputState input)
        {
            // An inactive screen ignores input entirely, leaving the mouse fields and selection as
            // they were.
            if (ownerScreen.IsActive)
            {
                lastScreenMousePos = new Vector2(input.LastMouseState.X, input.LastMouseState.Y);
                screenMousePos = new Vector2(input.CurrentMouseState.X, input.CurrentMouseState.Y);

                lastWorldMousePos = CorrectInputPositionWithRespectToCamera(lastScreenMousePos);
                worldMousePos = CorrectInputPositionWithRespectToCamera(screenMousePos);

                // Reset on every call so that the drag deltas are zero on frames where the
                // selected sprite is not under the pointer.
                selectedWorldDragDistance = Vector2.Zero;
                selectedScreenDragDistance = Vector2.Zero;

                Sprite spritePicked = null;
                bool wasOnHud = false;
                // Interaction takes priority over walking: a pickable sprite under the cursor
                // suppresses navigation.
                if (IsValidInteractPosition(screenMousePos, worldMousePos, ref spritePicked, ref wasOnHud, false))
                {
                    // Touchable shows the use pointer and TouchWithoutDrop the normal one. Any
                    // other touchability leaves the pointer state unchanged.
                    if (spritePicked.Touchability == TouchType.Touchable)
                    {
                        ownerScreen.ScreenManager.CurrentMousePointerState = ScreenManager.MousePointerState.Use;
                    }
                    else if (spritePicked.Touchability == TouchType.TouchWithoutDrop)
                    {
                        ownerScreen.ScreenManager.CurrentMousePointerState = ScreenManager.MousePointerState.Normal;
                    }

                    // A new press always selects whatever was picked, replacing any earlier
                    // selection without calling OnReleased on it.
                    if (input.IsNewMouseButtonPress(MouseButtons.LeftButton))
                    {
                        selectedSprite = spritePicked;
                        selectedSprite.OnSelected();
                    }
                    else if(selectedSprite != null && spritePicked == selectedSprite)
                    {
                        // Example: a last world position of (100, 50) and a current one of (90,
                        // 50) give (10, 0). The delta is positive when the pointer moves left or
                        // up.
                        selectedWorldDragDistance = lastWorldMousePos - worldMousePos;
                        selectedScreenDragDistance = lastScreenMousePos - screenMousePos;
                    }
                }
                else if (IsValidNavigationPosition(worldMousePos))
                {
                    ownerScreen.ScreenManager.CurrentMousePointerState = ScreenManager.MousePointerState.Walk;

                    if (input.IsNewMouseButtonPress(MouseButtons.LeftButton))
                    {
                        // Dad walks to the clicked world point, which the mask check above has
                        // already accepted.
                        characterDad.NavigateToPosition(worldMousePos);
                    }
                }
                else
                {
                    ownerScreen.ScreenManager.CurrentMousePointerState = ScreenManager.MousePointerState.Normal;
                }

                // Did the player just let go of the left mouse button?
                if (selectedSprite != null && input.IsNewMouseButtonRelease(MouseButtons.LeftButton))
                {
                    // Runs whether the release happens over the picked sprite or anywhere else.
                    selectedSprite.OnReleased();

                    // The drop pass runs only when this frame's pick landed on the HUD. It picks
                    // again with drop true, which skips the HUD, so the world sprite under the
                    // pointer receives OnDropped.
                    if (wasOnHud)
                    {
                        spritePicked = null;
                        wasOnHud = false;
                        if (IsValidInteractPosition(screenMousePos, worldMousePos, ref spritePicked, ref wasOnHud, true))
                        {
                            spritePicked.OnDropped();

                            // If the dropped sprite has a parent and the parent is the Object
                            // class, we know that the parent is the object we want to trigger the drop event
                            if (spritePicked.Parent is Object)
                            {
                                spritePicked.Parent.OnDropped();
                            }
                        }
                    }

                    selectedSprite = null;
                }

                // Check for keyboard interactions
                PlayerIndex playerIndex = default(PlayerIndex);
                if (input.IsNewKeyPress(Keys.Escape, null, out playerIndex))
                {
                    LoadingScreen.Load(ownerScreen.ScreenManager, "Main Menu", playerIndex, new MainMenuBackgroundScreen(), new MainMenuScreen());

                }
            }
        }

        /// <summary>
        /// Returns the first object of the given type in creation order, background before
        /// foreground, or null when none match.
        /// </summary>
        public Object FindObjectByType(ObjectInfo.ObjectType type)
        {
            foreach (Object o in objects)
            {
                if (o.Type == type)
                {
                    return o;
                }
            }
            return null;
        }

        /// <summary>
        /// Empty hook for subclasses. LocationKitchen does not override it.
        /// </summary>
        public virtual void OnFailedInventoryDrop()
        {
        }

        #region Properties
        public LocationInfo.LocationType Type
        {
            get { return locationInfo.Type; }
        }
        public string Name
        {
            get { return locationInfo.Name; }
        }
        public float CameraBoundaryLeft
        {
            get { return locationInfo.CameraBoundaryLeft; }
        }
        public float CameraBoundaryRight
        {
            get { return locationInfo.CameraBoundaryRight; }
        }
        public bool Navigable { get; set; }
        public bool Interactive { get; set; }

        protected Camera Camera
        {
            get { return camera; }
        }

        protected Character Dad
        {
            get { return characterDad; }
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// Intensity is the mean of R, G and B, and alpha is ignored. An intensity of 64 or less
        /// maps to CharacterScaleMin and 255 maps to CharacterScaleMax, linearly in between.
        /// Example: a pixel of (128, 128, 128) gives (128 - 64) / 191 ≈ 0.335, about a third of the
        /// way from min to max.
        /// </summary>
        protected Vector2 FindCharacterScaleAtPosition(Vector2 position)
        {
            Color navTexColor = GetNavigationTextureColorAtPosition(position);
            float navIntensity = (navTexColor.R + navTexColor.G + navTexColor.B) / 3.0f;
            float scale = locationInfo.CharacterScaleMin + MathHelper.Max(0.0f, navIntensity - 64.0f) / 191.0f * (locationInfo.CharacterScaleMax - locationInfo.CharacterScaleMin);

            return new Vector2(scale, scale);
        }

        /// <summary>
        /// Points outside every mask read as Color.Black, so they are not walkable. Color equality
        /// compares all four channels, so only opaque black blocks walking; transparent black does
        /// not.
        /// </summary>
        protected bool IsValidNavigationPosition(Vector2 position)
        {
            return !ownerScreen.IsExiting && Navigable && GetNavigationTextureColorAtPosition(position) != Color.Black;
        }

        /// <summary>
        /// Picks in reverse draw order so the topmost layer wins: the HUD in screen space, then
        /// foreground, Dad and background in world space. With drop true the HUD is skipped and
        /// wasOnHud is left untouched. When Interactive is false it returns false without changing
        /// either ref argument.
        /// </summary>
        protected bool IsValidInteractPosition(Vector2 screenPosition, Vector2 worldPosition, ref Sprite spritePicked, ref bool wasOnHud, bool drop)
        {
            bool result = false;
            if (Interactive)
            {
                Matrix worldMatrix = Matrix.Identity;

                if (!drop)
                {
                    result = wasOnHud = hud.Pick(screenPosition, ref worldMatrix, ref spritePicked, drop);
                }
                if (!result)
                {
                    result = gameForegroundScene.Pick(worldPosition, ref worldMatrix, ref spritePicked, drop);
                    if (!result)
                    {
                        result = characterDad.Pick(worldPosition, ref worldMatrix, ref spritePicked, drop);
                        if (!result)
                        {
                            result = gameBackgroundScene.Pick(worldPosition, ref worldMatrix, ref spritePicked, drop);
                        }
                    }
                }
            }
            return result;
        }

        protected abstract void CreateHud(ContentManager contentCommon, ContentManager contentLocation);

        #endregion

        #region Private methods

        /// <summary>
        /// Every mask rectangle that contains the point is checked without stopping, so where masks
        /// overlap the last one in the list wins. The point is truncated to whole pixels and a
        /// single texel is read back from the texture.
        /// </summary>
        private Color GetNavigationTextureColorAtPosition(Vector2 position)
        {
            Color color = Color.Black;
            SpriteImage navImage = null;

            // Search for the navigational image the position is within
            foreach (SpriteImage navSprite in navigationSprites)
            {
                Rectangle spriteRect = new Rectangle(
                    (int)navSprite.Position.X,
                    (int)navSprite.Position.Y,
                    navSprite.Image.Texture.Width,
                    navSprite.Image.Texture.Height);

                if (spriteRect.Contains((int)position.X, (int)position.Y))
                {
                    navImage = navSprite;
                }
            }

            if (navImage != null)
            {
                // Use the picking position
                Vector2 pos = position - navImage.Position;
                Color[] colors = new Color[1];
                navImage.Image.Texture.GetData<Color>(0, new Rectangle((int)pos.X, (int)pos.Y, 1, 1), colors, 0, 1);
                color = colors[0];
            }

            return color;
        }

        protected Vector2 CorrectInputPositionWithRespectToCamera(Vector2 inputPos)
        {
            // Inverts the camera transform to map screen pixels into the world. For a pure
            // translation of (-400, 0), screen (100, 0) becomes world (500, 0).
            Vector3 correctedPos = Vector3.Transform(new Vector3(inputPos.X, inputPos.Y, 0.0f), Matrix.Invert(camera.Transform));
            return new Vector2(correctedPos.X, correctedPos.Y);
        }

        /// <summary>
        /// Called from the base constructor once per layer, before CreateHud. Hidden objects are
        /// still created and updated each frame, but their animation is stopped.
        /// </summary>
        protected virtual void CreateObjects(ObjectInfo[] objectInfo, ContentManager content, Sprite scene)
        {
            // Load the objects
            foreach (ObjectInfo oi in objectInfo)
            {
                Object o = new Object(content, scene, oi);
                objects.Add(o);

                if (!oi.Visible)
                {
                    o.StopAnimation();
                    o.Visible = false;
                }
            }
        }
        #endregion
    }
}
