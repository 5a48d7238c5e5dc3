/*
 * Checks engine rules the game depends on, using the real graphics device and content under the
 * "Common" root. These rules are camera following and zoom limits, that the renderer's output
 * matches the pick test, how touchability decides whether picking enters a sprite, animation loop
 * types, the ActionQueue's timed steps and completion event, and trimmed sprite-sheet frames. One
 * GameDriver is shared by every test in the class as an xUnit class fixture, so the tests must not
 * rely on game state the others change.
 */
using System;
using System.Collections.Generic;
using Chum2D.Data;
using Chum2D.Graphics;
using Chum2D.Graphics.Animation;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Survive.Tests
{
    /// <summary>The engine's rules that the game rests on, on the real graphics device and content.</summary>
    public class EngineRuleTests : IClassFixture<GameDriver>
    {
        readonly GameDriver d;
        /// <summary>
        /// This content manager is created once per test instance on the fixture game's services.
        /// Loads of the same asset through it return the cached object.
        /// </summary>
        readonly ContentManager content;

        public EngineRuleTests(GameDriver driver)
        {
            d = driver;
            content = new ContentManager(d.Game.Services, "Common");
        }

        /// <summary>
        /// At 10 frames a second, each frame lasts 0.1 s. The timings in the animation and queue
        /// tests are counted in these 0.1 s frames.
        /// </summary>
        AnimationInfo Info(string frames, LoopType loop) =>
            new AnimationInfo { AnimFile = frames, FPS = 10, Loop = loop, Touchability = TouchType.Touchable };

        [Fact]
        public void Camera_SpringsToItsTargetWithoutOvershootAndClampsZoom()
        {
            var camera = new Camera(800, 600, true) { Position = new Vector2(100, 50), Zoom = 2 };
            camera.Update(0.01f);
            // The camera is 800 by 600 at zoom 2, centred on (100, 50). A point 10 units to the
            // right lands 20 pixels right of the screen centre (400, 300), at (420, 300).
            Assert.Equal(new Vector2(420, 300), Vector2.Transform(new Vector2(110, 50), camera.Transform));

            camera.IntendedPosition = new Vector2(200, 50);
            float last = 100;
            for (int i = 0; i < 300; i++)
            {
                camera.Update(1 / 60f);
                // Over 300 steps of 1/60 s, or 5 s, X may only rise toward 200 and never pass it,
                // which is what shows there is no overshoot.
                Assert.InRange(camera.Position.X, last, 200);
                last = camera.Position.X;
            }
            Assert.Equal(200, camera.Position.X, 0);

            camera.Zoom = 0.01f;
            // A zoom set below 0.1 is held at 0.1.
            Assert.Equal(0.1f, camera.Zoom);
        }

        [Fact]
        public void Renderer_DrawsAnImageExactlyWhereSpriteImagePicksIt()
        {
            var device = d.Game.GraphicsDevice;
            var texture = new Texture2D(device, 40, 20);
            // The array holds 40 * 20 = 800 pixels, one per texel, so the whole texture is white.
            var white = new Color[800];
            Array.Fill(white, Color.White);
            texture.SetData(white);
            var sprite = new SpriteImage(new Image(texture, new Rectangle(0, 0, 40, 20), new Vector2(10, 5), SpriteEffects.None))
            {
                // The sprite is scaled unevenly and turned by PiOver2 / 3, which is 30 degrees, so
                // any mismatch between drawing and picking would show along the slanted edges.
                Position = new Vector2(100, 80), Scale = new Vector2(2, 1.5f), Rotation = MathHelper.PiOver2 / 3, Touchability = TouchType.Touchable
            };

            var target = new RenderTarget2D(device, 200, 200);
            device.SetRenderTarget(target);
            device.Clear(Color.Black);
            var renderer = new Renderer(device);
            var identity = Matrix.Identity;
            renderer.Begin();
            sprite.Draw(renderer, Color.White, ref identity);
            renderer.End();
            device.SetRenderTarget(null);
            var pixels = new Color[200 * 200];
            target.GetData(pixels);

            bool Picked(float x, float y)
            {
                Sprite picked = null;
                return sprite.Pick(new Vector2(x, y), ref identity, ref picked, false) && picked == sprite;
            }
            int compared = 0;
            // Steps of 3 from 2 to 197 give 66 samples per axis, or 4356 in all.
            for (int y = 2; y < 198; y += 3)
                for (int x = 2; x < 198; x += 3)
                {
                    // The pick point is the pixel's centre, x + 0.5.
                    bool pick = Picked(x + 0.5f, y + 0.5f);
                    // Edge pixels are half covered; compare where all neighbours agree.
                    if (pick != Picked(x - 1, y - 1) || pick != Picked(x + 2, y + 2) || pick != Picked(x + 2, y - 1) || pick != Picked(x - 1, y + 2))
                        continue;
                    // A sample counts as drawn when its red channel is above 128, white against
                    // the black clear.
                    Assert.Equal(pick, pixels[y * 200 + x].R > 128);
                    compared++;
                }
            // Requiring more than 3000 of the 4356 samples keeps the edge skipping from passing
            // the test by comparing almost nothing.
            Assert.True(compared > 3000);
        }

        [Fact]
        public void Pick_EntersTouchableSpritesAndSkipsTheOthers()
        {
            var texture = new Texture2D(d.Game.GraphicsDevice, 10, 10);
            foreach (var (type, touchable) in new[] { (TouchType.Touchable, true), (TouchType.TouchWithoutDrop, true),
                (TouchType.Intercept, false), (TouchType.PassThrough, false) })
            {
                var parent = new Sprite { Touchability = type };
                var child = new SpriteImage(new Image(texture)) { Touchability = TouchType.Touchable };
                parent.Children.Add(child);
                Sprite picked = null;
                var identity = Matrix.Identity;
                // Only Touchable and TouchWithoutDrop parents let the pick reach the child at the
                // origin. Intercept and PassThrough give false here.
                Assert.Equal(touchable, parent.Pick(Vector2.Zero, ref identity, ref picked, false));
            }

            var scene = new Sprite { Touchability = TouchType.Touchable };
            var top = new SpriteImage(new Image(texture)) { DrawOrder = 1, Touchability = TouchType.Touchable };
            scene.Children.Add(top);                                 // added first, drawn over the next
            scene.Children.Add(new SpriteImage(new Image(texture)) { Touchability = TouchType.Touchable });
            Sprite hit = null;
            var origin = Matrix.Identity;
            scene.Pick(Vector2.Zero, ref origin, ref hit, false);
            // The child with DrawOrder 1 is hit even though a sibling with the default order
            // covers the same point.
            Assert.Same(top, hit);
        }

        [Fact]
        public void AnimatedSpriteImage_LoopOnceCompletesOnceLoopCountdownLoopsBackwardAndPingPongCountDown()
        {
            var once = new AnimatedSpriteImage(content, null, Info("Frames\\Border_6", LoopType.LoopOnce));
            int completed = 0, frames = 0;
            once.Completed += (s, e) => completed++;
            once.FrameAdvanced += (s, e) => frames++;
            once.Play();
            for (int i = 0; i < 20; i++)
                once.Update(0.05f);
            Assert.Equal(1, completed);
            // Six frames from 0 to 5 take five advances, which fit in the 1 s given. The animation
            // then completes once and stops on frame 5 instead of wrapping.
            Assert.Equal(5, frames);
            Assert.False(once.Playing);
            Assert.Equal(5, once.LastFrame);

            var looping = new AnimatedSpriteImage(content, null, Info("Frames\\Border_4", LoopType.LoopCountdown));
            int looped = 0;
            looping.Looped += (s, e) => looped++;
            looping.Play();
            looping.Update(0.45f);
            looping.Update(1.0f);
            // 1.45 s is 14 whole frames, and 14 frames of a 4-frame loop wrap three times. It is
            // still playing because no countdown length was given.
            Assert.Equal(3, looped);
            Assert.True(looping.Playing);

            var backward = new AnimatedSpriteImage(content, null, Info("Frames\\Border_4", LoopType.Backward));
            backward.Play();
            backward.Update(0.05f);
            Assert.Equal(3, backward.CurrentFrame);                  // the last frame shows from the start
            backward.Update(0.3f);
            // 0.35 s in all is three frames back from 3, landing on 0.
            Assert.Equal(0, backward.CurrentFrame);

            var pingPong = new AnimatedSpriteImage(content, null, Info("Frames\\Border_4", LoopType.PingPong));
            pingPong.Play();
            pingPong.Update(0.45f);
            Assert.Equal(3, pingPong.CurrentFrame);                  // the way back starts on the last frame
            pingPong.Update(0.3f);
            // With the way back starting on frame 3, 0.45 s still shows 3, and 0.3 s more steps
            // down to 0.
            Assert.Equal(0, pingPong.CurrentFrame);
        }

        [Fact]
        public void ActionQueue_RunsStepsInOrderWithWaitsVisibilityAndCompletion()
        {
            var infos = new[] { Info("Frames\\Border_6", LoopType.Loop), Info("Frames\\Border_4", LoopType.Forward) };
            var queue = new ActionQueue(content, new Sprite(), infos) { HideOnComplete = true };
            var log = new List<string>();
            queue.QueueCompleted += (s, e) => log.Add("done");

            queue.StopAndClearQueue();                               // as the tutorial does before queueing
            queue.AddSetVisibleAndWait(false, 0.5f);
            queue.AddAnimation(1);                                   // its own loop type: plays once
            // The looping animation is given a 1.0 s duration, after which the queue moves on.
            queue.AddAnimation(0, LoopType.LoopCountdown, 1.0f);
            queue.AddSetVisible(true);
            Assert.False(queue.Visible);
            queue.Update(0.3f);
            Assert.Equal(0, queue.CurrentAnimationState);
            queue.Update(0.3f);
            // Once the 0.5 s wait ends, animation 1 is current and the sprite is shown.
            Assert.Equal(1, queue.CurrentAnimationState);
            Assert.True(queue.Visible);
            for (int i = 0; i < 5; i++)
                queue.Update(0.1f);
            // Five 0.1 s updates cover animation 1's four frames, so the countdown loop of
            // animation 0 is running.
            Assert.Equal(0, queue.CurrentAnimationState);
            Assert.True(queue.CurrentAnimationPlaying);
            queue.Update(0.6f);
            queue.Update(0.6f);
            // After 1.2 s the countdown has ended, but the queue has not yet reported completion.
            Assert.Empty(log);
            queue.Update(0.01f);
            Assert.Equal(new[] { "done" }, log);
            // HideOnComplete hides the queue again after the final step made it visible.
            Assert.False(queue.Visible);

            queue.AddAnimation(0, LoopType.LoopCountdown);             // no duration: loops for good
            for (int i = 0; i < 50; i++)
                queue.Update(0.1f);
            // In 5 s, an animation that loops for good raises no second completion.
            Assert.Single(log);

            queue.StopAndClearQueue();
            queue.AddAnimationSetFrame(1, 2);                        // a held frame: done at the next update
            queue.Update(0.01f);
            Assert.Equal(2, queue.CurrentAnimationFrame);
            // Clearing the queue does not raise QueueCompleted. Only the held frame's completion
            // adds the second entry.
            Assert.Equal(2, log.Count);
        }

        [Fact]
        public void SpriteSheet_FramesAreTrimmedWithTheirCropOffsetsAndOriginalSize()
        {
            var sheet = content.Load<SpriteSheet>("Hud\\Pointer\\Pointer_Sheet");
            Assert.Equal(2, sheet.NumberOfSprites);
            Assert.Equal(new Rectangle(2, 2, 20, 20), sheet.SourceRectangle(0));
            // Frames are 32 wide, so frame 1's rectangle starts at 1 * 32 + 4 = 36, from its crop
            // offset of 4.
            Assert.Equal(new Rectangle(36, 4, 20, 20), sheet.SourceRectangle(1));
            Assert.Equal(new Vector2(4, 4), sheet.CropOffset(1));
            Assert.Equal(new Vector2(32, 32), sheet.PreCropSize(1));

            var pointer = new AnimatedSpriteImage(content, null, "Hud\\Pointer\\Pointer_Anim");
            // The pointer animation takes frame 0's crop offset, (2, 2), matching its source
            // rectangle corner in the first frame.
            Assert.Equal(new Vector2(2, 2), pointer.CropOffset);
            // The content manager's cache makes the animation share the sheet's texture object,
            // not a second copy.
            Assert.Same(sheet.Texture, pointer.Image.Texture);
        }
    }
}
