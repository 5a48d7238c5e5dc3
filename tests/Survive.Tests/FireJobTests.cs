/*
 * Drives the real tutorial through GameDriver and the Tutorial helpers to check the fire part of
 * the game in order. The parts are the pointer, Dad catching fire and the props appearing on a
 * timeline, burning to the game over screen and a fresh tutorial, pulling the chain, and wiping
 * the glasses. Each test starts its own game with StartTutorial, and later states are reached with
 * StartFire, then SaveDad, in that order. Timing is counted in frames: Seconds rounds up to whole
 * 1/60 s steps (0.6 s is 36 frames), and Until steps until its condition holds or about maxSeconds
 * × 60 + 1 frames pass.
 */
using Chum2D.Data;
using Chum2D.Graphics.Animation;
using Microsoft.Xna.Framework;
using Xunit;
using static Survive.Data.ObjectInfo;
using static Survive.Tests.Tutorial;

namespace Survive.Tests
{
    /// <summary>The pointer, fire, game over, saving Dad and wiping the glasses.</summary>
    public class FireJobTests
    {
        /// <summary>
        /// Over Dad the pointer is Use, and over bare floor it is Normal while the Location is not
        /// Navigable. Once it is Navigable the same floor point gives Walk, but the same x at
        /// screen y 200 gives Normal again.
        /// </summary>
        [Fact]
        public void Pointer_UseOverTouchablesWalkOverFloorOnceAllowedNormalElsewhere()
        {
            using var d = new GameDriver();
            d.StartTutorial();
            var dad = d.ToScreen(DadAtStart);
            var floor = d.ToScreen(new Vector2(1000, 520));
            // A move with the button up only runs one frame with that InputState, so the pointer
            // state is read right after it.
            d.Mouse(dad.X, dad.Y, false);
            Assert.Equal(ScreenManager.MousePointerState.Use, d.Manager.CurrentMousePointerState);
            d.Mouse(floor.X, floor.Y, false);
            Assert.Equal(ScreenManager.MousePointerState.Normal, d.Manager.CurrentMousePointerState);

            // Setting Navigable directly gives the walkable room without wiping the glasses;
            // WipeTheGlasses checks that the game sets it itself.
            d.Location().Navigable = true;
            d.Mouse(floor.X, floor.Y, false);
            Assert.Equal(ScreenManager.MousePointerState.Walk, d.Manager.CurrentMousePointerState);
            // The y here is a screen coordinate, not a world point passed through ToScreen.
            d.Mouse(floor.X, 200, false);
            Assert.Equal(ScreenManager.MousePointerState.Normal, d.Manager.CurrentMousePointerState);
        }

        /// <summary>
        /// Elapsed time from the click: the face appears between 0.6 s and 0.8 s, and the shower
        /// head between 1.8 s and 2.1 s. At 2.8 s the chain is still hidden, and the clock opens
        /// within about one more second with the chain already in state 1.
        /// </summary>
        [Fact]
        public void Fire_DadBurnsThenFaceShowerHeadChainAndClockAppearInTurn()
        {
            using var d = new GameDriver();
            d.StartTutorial();
            Object burning = d.Find(ObjectType.Dad), face = d.Find(ObjectType.DadFace),
                shower = d.Find(ObjectType.ShowerHead), chain = d.Find(ObjectType.Chain);
            d.ClickWorld(DadAtStart);
            Assert.False(d.Dad().Visible);
            Assert.True(burning.Visible);
            Assert.Equal(6, burning.CurrentAnimationState);                  // FireOn
            d.Seconds(0.6);
            Assert.Equal(5, burning.CurrentAnimationState);                  // FireIdle
            Assert.False(face.Visible);
            d.Seconds(0.2);
            Assert.True(face.Visible);
            d.Seconds(1.0);
            Assert.False(shower.Visible);
            d.Seconds(0.3);
            Assert.True(shower.Visible);
            d.Seconds(0.7);
            Assert.False(chain.Visible);
            Assert.False(d.Hud().IsClockPopupOpen());
            d.Until(() => d.Hud().IsClockPopupOpen(), 1, "clock");
            Assert.Equal(1, chain.CurrentAnimationState);                    // popped on, Idle

            // The hand is read by reflection while the clock is still open, so its rotation can be
            // checked after the popup closes.
            var hand = Field<AnimatedSpriteImage>(Field<HudPopupClock>(d.Hud(), "popupClock"), "hand");
            // The clock stays open for 10.5 s after opening and is closed one second later, with
            // its hand left at 270 degrees to three decimal places.
            d.Seconds(10.5);
            Assert.True(d.Hud().IsClockPopupOpen());
            d.Seconds(1);
            Assert.False(d.Hud().IsClockPopupOpen());
            Assert.Equal(MathHelper.ToRadians(270), hand.Rotation, 3);
        }

        /// <summary>
        /// Without the chain, Dad reaches Burn within 17 s, then a loading screen and the game over
        /// screen follow. After it, the same "A TUTORIAL" loading step that Play uses builds the
        /// tutorial anew.
        /// </summary>
        [Fact]
        public void GameOver_BurnThenGameOverScreenThenANewTutorial()
        {
            using var d = new GameDriver();
            d.StartTutorial();
            var first = d.Location();
            var burning = d.Find(ObjectType.Dad);
            d.ClickWorld(DadAtStart);
            d.Until(() => burning.CurrentAnimationState == 0, 17, "burn");   // Burn
            d.Until(() => d.Top is LoadingScreen, 4, "loading");
            d.Until(() => d.Top is GameOverBackgroundScreen, 3, "game over");
            var gameOver = d.Top;
            // The game over screen starts almost transparent and is partly faded in after one
            // second.
            Assert.True(gameOver.TransitionAlpha < 0.1f);
            d.Seconds(1);
            Assert.InRange(gameOver.TransitionAlpha, 0.4f, 0.8f);
            // After 5.5 s it is still on top; only then does it hand over to the loading screen.
            d.Seconds(4.5);
            Assert.Same(gameOver, d.Top);
            d.Until(() => d.Top is LoadingScreen, 2, "loading");
            Assert.Equal("A TUTORIAL", Field<string>(d.Top, "message"));
            d.Until(() => d.Top is GameplayScreen, 5, "new tutorial");
            // One more frame before reading the Location, as StartTutorial also takes.
            d.Step();
            // A different Location object shows the tutorial was rebuilt, not reused.
            Assert.NotSame(first, d.Location());

            // The second tutorial lays out and plays as the first did.
            var bar = Field<HudInventoryBar>(Field<HudInventory>(d.Hud(), "inventory"), "inventoryBar");
            // The inventory bar lays out at the same points as in a first game, and StartFire
            // finishing shows the fire starts again.
            Assert.Equal(new Vector2(170, 590), bar.Children[0].Position);
            Assert.Equal(new Vector2(622, 590), bar.Children[1].Position);
            d.StartFire();
        }

        /// <summary>
        /// The chain click closes the clock at once and puts Dad in state 2. Each later stage
        /// follows within about a second, with the chain and water states moving in step. The
        /// puddle fades below 0.9 opacity and is back at full opacity once it drips. The glasses
        /// popup then takes both right-hand corners.
        /// </summary>
        [Fact]
        public void SaveDad_ChainPutsOutTheFireFogsTheRoomAndOpensTheGlasses()
        {
            using var d = new GameDriver();
            d.StartTutorial();
            d.StartFire();
            Object burning = d.Find(ObjectType.Dad), chain = d.Find(ObjectType.Chain), water = d.Find(ObjectType.Water),
                shower = d.Find(ObjectType.ShowerHead), steam = d.Find(ObjectType.Steam);
            d.ClickWorld(ChainMiddle);
            Assert.False(d.Hud().IsClockPopupOpen());
            Assert.Equal(2, burning.CurrentAnimationState);                  // Extinguish1
            d.Until(() => burning.CurrentAnimationState == 3, 1, "Extinguish2");
            Assert.Equal(2, chain.CurrentAnimationState);
            Assert.Equal(0, water.CurrentAnimationState);
            Assert.True(water.Visible);
            d.Until(() => burning.CurrentAnimationState == 4, 1, "Extinguish3");
            Assert.Equal(3, chain.CurrentAnimationState);
            Assert.Equal(1, water.CurrentAnimationState);
            Assert.Equal(2, shower.CurrentAnimationState);
            Assert.True(steam.Visible);
            d.Until(() => water.Opacity < 0.9f, 1, "puddle fading");
            d.Until(() => water.CurrentAnimationState == 2, 2, "drips");     // FogDrip
            Assert.Equal(1f, water.Opacity);
            d.Until(() => d.Hud().IsGlassesPopupOpen(), 2, "glasses");
            var slots = Field<bool[]>(d.Hud(), "popupSlots");
            Assert.True(slots[(int)Hud.PopupSlot.UpperRight] && slots[(int)Hud.PopupSlot.LowerRight]);
        }

        /// <summary>
        /// Each Wipe rubs one steam side at screen y 250: press at the left x, five moves
        /// alternating right and left, release at the left. After the first side (960–1095) the
        /// glasses are half cleared and still open. The chain, steam and burning Dad all stand on
        /// frame 4 of their animations.
        /// </summary>
        [Fact]
        public void WipeTheGlasses_BothSidesClearTheFogAndOpenTheRoom()
        {
            using var d = new GameDriver();
            d.StartTutorial();
            d.StartFire();
            d.SaveDad();
            Object burning = d.Find(ObjectType.Dad), chain = d.Find(ObjectType.Chain), steam = d.Find(ObjectType.Steam),
                arrow = d.Find(ObjectType.Arrow), bulb = d.Find(ObjectType.Bulb), screw = d.Find(ObjectType.Screw01);
            d.Wipe(960, 1095, 5);
            d.Step();
            Assert.Equal(0.5f, d.Hud().GetGlassesPopupClearedPercent());
            Assert.Equal(5, chain.CurrentAnimationState);                    // FogOff, frame by frame
            Assert.Equal(4, chain.CurrentAnimationFrame);
            Assert.Equal(4, steam.CurrentAnimationFrame);
            Assert.Equal(4, burning.CurrentAnimationFrame);
            Assert.True(d.Hud().IsGlassesPopupOpen());

            // The second side (1127–1262) clears the rest. The popup closes, the burning sprite
            // gives way to Dad, the room becomes navigable, and the door plate and screw become
            // touchable.
            d.Wipe(1127, 1262, 5);
            d.Step();
            Assert.False(d.Hud().IsGlassesPopupOpen());
            Assert.False(burning.Visible);
            Assert.True(d.Dad().Visible);
            Assert.True(d.Location().Navigable);
            Assert.Equal(TouchType.Touchable, d.Find(ObjectType.DoorPlate).Touchability);
            Assert.Equal(TouchType.Touchable, screw.Touchability);
            Assert.False(arrow.Visible);
            // The arrow appears only after a delay of up to 1.6 s. The bulb follows within about a
            // second, then the screw flashes within 6 s.
            d.Seconds(1.6);
            Assert.True(arrow.Visible);
            d.Until(() => bulb.Visible, 1, "bulb");
            d.Until(() => screw.CurrentAnimationState == 1, 6, "screw flash");
        }
    }
}
