/*
 * Tests the engine rules apart from the tutorial story: a Screen's transition timing and removal,
 * InputState's edge detection for mouse, keyboard and gamepad, how the Hud places popups in its
 * four corner slots, and how the inventory regroups after a removal. The screen test adds its own
 * FadingScreen to a fresh game's manager. The Hud and inventory tests call Hud methods directly
 * after StartTutorial and read private fields through Tutorial.Field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Chum.Input;
using Chum2D.Graphics.Animation;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static Survive.Data.ObjectInfo;

namespace Survive.Tests
{
    /// <summary>The game's own rules: screens, input and the Hud's popup corners.</summary>
    public class GameRuleTests
    {
        /// <summary>
        /// A bare Screen whose on and off transitions both take the given seconds; zero makes them
        /// finish at once.
        /// </summary>
        class FadingScreen : Screen
        {
            public FadingScreen(double seconds)
            {
                TransitionOnTime = TransitionOffTime = TimeSpan.FromSeconds(seconds);
            }
        }

        /// <summary>
        /// With 0.5 s transitions, at 0.25 s (15 frames) the top screen is halfway in, with alpha
        /// 0.4–0.6, and at 0.55 s it is Active. Only the top screen is active; the one beneath is
        /// Hidden.
        /// </summary>
        [Fact]
        public void Screen_TransitionsOnAndOffIsActiveOnlyOnTopAndLeavesItsManager()
        {
            using var d = new GameDriver();
            var below = new FadingScreen(0.5);
            var top = new FadingScreen(0.5);
            d.Manager.AddScreen(below, null);
            d.Manager.AddScreen(top, null);
            d.Seconds(0.25);
            Assert.Equal(ScreenState.TransitionOn, top.ScreenState);
            Assert.InRange(top.TransitionAlpha, 0.4f, 0.6f);
            Assert.True(top.IsActive);
            Assert.False(below.IsActive);
            d.Seconds(0.3);
            Assert.Equal(ScreenState.Active, top.ScreenState);
            Assert.Equal(ScreenState.Hidden, below.ScreenState);       // covered by the screen above

            // Leaving also takes 0.5 s: the screen is still listed at 0.25 s and gone by 0.55 s,
            // after which the screen below is active again.
            top.ExitScreen();
            d.Seconds(0.25);
            Assert.Equal(ScreenState.TransitionOff, top.ScreenState);
            Assert.Contains(top, d.Manager.GetScreens());
            d.Seconds(0.3);
            Assert.DoesNotContain(top, d.Manager.GetScreens());
            Assert.True(below.IsActive);

            // With a zero off time, ExitScreen removes the screen at once, with no frame stepped.
            var instant = new FadingScreen(0);
            d.Manager.AddScreen(instant, null);
            instant.ExitScreen();
            Assert.DoesNotContain(instant, d.Manager.GetScreens());

            // Removing every screen and then stepping checks that Update and Draw run with an
            // empty list.
            foreach (var screen in d.Manager.GetScreens())
                d.Manager.RemoveScreen(screen);
            d.Step();                                                   // draws with no screen
        }

        /// <summary>
        /// The press and release checks compare the last and current states, so a button held in
        /// both counts as neither.
        /// </summary>
        [Fact]
        public void InputState_TellsNewPressesAndReleasesFromHeldButtons()
        {
            MouseState Mouse(ButtonState left) => new MouseState(0, 0, 0, left, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
            var input = new InputState { LastMouseState = Mouse(ButtonState.Released), CurrentMouseState = Mouse(ButtonState.Pressed) };
            Assert.True(input.IsNewMouseButtonPress(MouseButtons.LeftButton));
            Assert.False(input.IsNewMouseButtonRelease(MouseButtons.LeftButton));
            input.LastMouseState = input.CurrentMouseState;
            Assert.False(input.IsNewMouseButtonPress(MouseButtons.LeftButton));
            input.CurrentMouseState = Mouse(ButtonState.Released);
            Assert.True(input.IsNewMouseButtonRelease(MouseButtons.LeftButton));

            PlayerIndex player;
            // Asking for PlayerIndex.Two reports Two back. With the key already down in the last
            // state, the press is not new.
            input.CurrentKeyboardState = new KeyboardState(Keys.Enter);
            Assert.True(input.IsNewKeyPress(Keys.Enter, PlayerIndex.Two, out player));
            Assert.Equal(PlayerIndex.Two, player);
            input.LastKeyboardState = input.CurrentKeyboardState;
            Assert.False(input.IsNewKeyPress(Keys.Enter, null, out player));

            // Gamepad slot 2 is PlayerIndex.Three: a null player finds its Back press as a menu
            // cancel, but asking only for player One does not.
            input.CurrentGamePadStates[2] = new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(), new GamePadButtons(Buttons.Back), new GamePadDPad());
            Assert.True(input.IsMenuCancel(null, out player));
            Assert.Equal(PlayerIndex.Three, player);
            Assert.False(input.IsNewButtonPress(Buttons.Back, PlayerIndex.One, out player));
        }

        /// <summary>
        /// The glasses take indexes 1 and 3 (UpperRight and LowerRight), and the clock and the
        /// screw fill 0 and 2. With all four taken, the bulb throws. Assert.Throws needs exactly
        /// Exception, not a subclass.
        /// </summary>
        [Fact]
        public void Hud_PopupsTakeFreeCornersByKindAndFailWhenNoneFits()
        {
            using var d = new GameDriver();
            d.StartTutorial();
            var hud = d.Hud();
            var slots = Tutorial.Field<bool[]>(hud, "popupSlots");

            hud.OpenGlassesPopup();                                      // one-third: the right column first
            Assert.Equal(new[] { false, true, false, true }, slots);
            hud.OpenClockPopup(3);                                       // small: the first free corner
            hud.OpenScrewPopup(ObjectType.Screw01);
            Assert.Equal(new[] { true, true, true, true }, slots);
            Assert.Throws<Exception>(() => hud.OpenBulbPopup(ObjectType.Bulb));

            // Closing the glasses frees the right column. The bulb then takes UpperRight, index 1,
            // so the glasses can only fit the left column, 0 and 2. Their open border then sits at
            // the origin.
            hud.CloseGlassesPopup();
            Assert.Equal(new[] { true, false, true, false }, slots);
            hud.OpenBulbPopup(ObjectType.Bulb);
            Assert.True(slots[(int)Hud.PopupSlot.UpperRight]);
            hud.CloseClockPopup();
            hud.CloseScrewPopup();
            hud.OpenGlassesPopup();                                      // the right column is taken: the left one
            Assert.Equal(new[] { true, true, true, false }, slots);
            Assert.Equal(Vector2.Zero, Tutorial.Field<AnimatedSpriteImage>(Tutorial.Field<HudPopupGlasses>(hud, "popupGlasses"), "borderOpen").Position);
        }

        /// <summary>
        /// Six bulbs fill more than one group. After one is removed, the second group is left with
        /// a single item at GroupIndex 0, so the later items move forward across groups.
        /// </summary>
        [Fact]
        public void Inventory_ItemsCloseUpWhenOneIsTaken()
        {
            using var d = new GameDriver();
            d.StartTutorial();
            var inventory = Tutorial.Field<HudInventory>(d.Hud(), "inventory");
            for (int i = 0; i < 6; i++)
                inventory.AddItem(Tutorial.Field<ContentManager>(d.Hud(), "locationContentManager"), ObjectType.Bulb);
            inventory.RemoveItem(ObjectType.Bulb);                       // the first group takes one from the second
            var groups = Tutorial.Field<List<HudInventoryItemGroup>>(Tutorial.Field<HudInventoryBar>(inventory, "inventoryBar"), "itemGroups");
            Assert.Equal(new[] { 0 }, Tutorial.Field<List<HudInventoryItem>>(groups[1], "items").Select(item => item.GroupIndex));
        }
    }
}
