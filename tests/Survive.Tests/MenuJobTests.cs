/*
 * Checks the main menu from the first frames: the fade in, the Play highlight animating, the
 * pointer following the mouse, and Play loading the tutorial. It also checks that Escape quits
 * from the menu and that Escape in the tutorial returns to it. Colours are read from the back
 * buffer with Pixel, which shows what the last step drew.
 */
using System.Linq;
using Chum2D.Graphics.Animation;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static Survive.Tests.Tutorial;

namespace Survive.Tests
{
    /// <summary>The main menu, Play, leaving it, and back to it.</summary>
    public class MenuJobTests
    {
        /// <summary>
        /// After one frame the background is almost transparent. After 1.2 s it is Active and the
        /// green channel at (100, 100) has risen by more than 50. The colour under Play changes
        /// within 0.25 s, so its highlight is playing.
        /// </summary>
        [Fact]
        public void Start_MenuFadesInWithAnimatedPlayPointerAndFrameRate()
        {
            using var d = new GameDriver();
            d.Step();
            var background = d.Screen<MainMenuBackgroundScreen>();
            Assert.IsType<MainMenuScreen>(d.Top);
            Assert.True(background.TransitionAlpha < 0.2f);
            var dark = d.Pixel(100, 100);

            d.Seconds(1.2);
            Assert.Equal(ScreenState.Active, background.ScreenState);
            Assert.True(d.Pixel(100, 100).G > dark.G + 50, "the background fades in from black");

            var hilite = Field<AnimatedSpriteImage>(d.Top, "playEntry");
            Assert.True(hilite.Playing);
            Assert.Equal(new Color(240, 150, 40), d.Pixel(800, 460));
            d.Seconds(0.25);
            Assert.Equal(new Color(250, 190, 90), d.Pixel(800, 460));

            // This moves the platform mouse, not an InputState, so the pointer sprite's position
            // comes from the manager reading the mouse over the two frames.
            Mouse.SetPosition(300, 200);
            d.Step(2);
            Assert.Equal(new Vector2(300, 200), Field<AnimatedSpriteImage>(d.Manager, "mousePtrNormal").Position);
            Assert.True(d.Manager.frameRate > 0);
        }

        /// <summary>
        /// The click swaps the playing highlight for the pressed animation. The loading screen with
        /// "A TUTORIAL" follows, and then the gameplay screen is left alone in the list. Dad stands
        /// at (735, 517), lower than the DadAtStart click point, and the debug text shows that
        /// position.
        /// </summary>
        [Fact]
        public void Play_ClickPlaysPressedThenLoadsTheTutorial()
        {
            using var d = new GameDriver();
            d.Seconds(0.6);
            d.Click(700, 440);
            var pressed = Field<AnimatedSpriteImage>(d.Top, "playPressed");
            Assert.True(pressed.Playing);
            Assert.False(Field<AnimatedSpriteImage>(d.Top, "playEntry").Playing);

            d.Until(() => d.Top is LoadingScreen, 2, "loading screen");
            Assert.Equal("A TUTORIAL", Field<string>(d.Top, "message"));
            d.Until(() => d.Top is GameplayScreen, 5, "tutorial");
            d.Step(2);
            Assert.Single(d.Manager.GetScreens());
            Assert.Equal(new Vector2(735, 517), d.Dad().Position);
            Assert.Contains("dad pos: {X:735 Y:517}", Field<Chum2D.Graphics.SpriteText>(d.Location(), "text").Text);
            Assert.Equal(new Color(200, 160, 60), d.Pixel(2, 300));       // the Hud border
            Assert.Equal(new Color(60, 45, 30), d.Pixel(1120, 700));      // the inventory bar
        }

        /// <summary>
        /// Key holds Escape for one frame and releases it on the next. Exiting reads the Game's
        /// private _shouldExit flag.
        /// </summary>
        [Fact]
        public void LeaveTheMenu_EscapeEndsTheGame()
        {
            using var d = new GameDriver();
            d.Seconds(0.6);
            d.Key(Keys.Escape);
            Assert.True(d.Exiting);
        }

        /// <summary>
        /// Escape in the tutorial goes through a "Main Menu" loading screen, rebuilds the menu over
        /// its background, and removes the gameplay screen.
        /// </summary>
        [Fact]
        public void BackToTheMenu_EscapeInTheTutorialLoadsTheMainMenu()
        {
            using var d = new GameDriver();
            d.StartTutorial();
            d.Key(Keys.Escape);
            d.Until(() => d.Top is LoadingScreen, 2, "loading screen");
            Assert.Equal("Main Menu", Field<string>(d.Top, "message"));
            d.Until(() => d.Top is MainMenuScreen, 5, "main menu");
            Assert.IsType<MainMenuBackgroundScreen>(d.Manager.GetScreens()[0]);
            Assert.Null(d.Screen<GameplayScreen>());
        }
    }
}
