using System;
using System.Linq;
using Chum.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Survive.Tests
{
    /// <summary>
    /// Runs the real game in this process: one RunOneFrame starts it on the built content, then
    /// each step calls ScreenManager.Update and Draw with a 1/60 s GameTime. Input that a test gives
    /// is handed to the top screen after the manager's own update, the way a player's would.
    /// </summary>
    public sealed class GameDriver : IDisposable
    {
        static readonly TimeSpan Frame = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
        TimeSpan total;
        MouseState mouse;

        public SurviveGame Game { get; }
        public ScreenManager Manager { get; }

        public GameDriver()
        {
            Game = new SurviveGame();
            Game.RunOneFrame();
            Manager = Game.Components.OfType<ScreenManager>().Single();
        }

        public Screen Top => Manager.GetScreens().Last();

        public T Screen<T>() where T : Screen => Manager.GetScreens().OfType<T>().SingleOrDefault();

        public void Step(int frames = 1, InputState input = null)
        {
            for (int i = 0; i < frames; i++)
            {
                total += Frame;
                var time = new GameTime(total, Frame);
                Manager.Update(time);
                if (input != null)
                    Top.HandleInput(input);
                Manager.Draw(time);
            }
        }

        public void Seconds(double seconds) => Step((int)Math.Ceiling(seconds * 60));

        /// <summary>Steps until the condition holds; fails past the time limit.</summary>
        public void Until(Func<bool> condition, double maxSeconds, string what)
        {
            for (int i = 0; !condition(); i++)
            {
                if (i > maxSeconds * 60)
                    throw new TimeoutException(what);
                Step();
            }
        }

        /// <summary>Moves the mouse (with the left button as given) and hands that to the top screen.</summary>
        public void Mouse(float x, float y, bool down)
        {
            var input = new InputState { LastMouseState = mouse };
            mouse = new MouseState((int)x, (int)y, 0, down ? ButtonState.Pressed : ButtonState.Released,
                ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
            input.CurrentMouseState = mouse;
            Step(1, input);
        }

        public void Click(float x, float y)
        {
            Mouse(x, y, false);
            Mouse(x, y, true);
            Mouse(x, y, false);
        }

        /// <summary>Presses the left button at from, moves to to in steps, and lets go there.</summary>
        public void Drag(Vector2 from, Vector2 to, int steps = 10)
        {
            Mouse(from.X, from.Y, false);
            Mouse(from.X, from.Y, true);
            for (int i = 1; i <= steps; i++)
            {
                var p = Vector2.Lerp(from, to, i / (float)steps);
                Mouse(p.X, p.Y, true);
            }
            Mouse(to.X, to.Y, false);
        }

        public void Key(Keys key)
        {
            var input = new InputState { LastMouseState = mouse, CurrentMouseState = mouse };
            input.CurrentKeyboardState = new KeyboardState(key);
            Step(1, input);
            input = new InputState { LastMouseState = mouse, CurrentMouseState = mouse, LastKeyboardState = new KeyboardState(key) };
            Step(1, input);
        }

        /// <summary>The colour drawn at a point of the back buffer by the last step.</summary>
        public Color Pixel(int x, int y)
        {
            var data = new Color[1];
            Game.GraphicsDevice.GetBackBufferData(new Rectangle(x, y, 1, 1), data, 0, 1);
            return data[0];
        }

        public bool Exiting => (bool)typeof(Microsoft.Xna.Framework.Game).GetField("_shouldExit", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Game);

        public void Dispose() => Game.Dispose();
    }
}

namespace Survive.Tests
{
    using System.Reflection;
    using Chum2D.Graphics;
    using Survive.Data;

    /// <summary>
    /// Reads the running tutorial: its Location, Dad, objects and Hud, and turns world points into
    /// the screen points a player would click.
    /// </summary>
    public static class Tutorial
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        public static Location Location(this GameDriver d) =>
            (Location)typeof(GameplayScreen).GetField("location", Any).GetValue(d.Screen<GameplayScreen>());

        public static Character Dad(this GameDriver d) =>
            (Character)typeof(Location).GetProperty("Dad", Any).GetValue(d.Location());

        public static HudTutorial Hud(this GameDriver d) => (HudTutorial)typeof(Location).GetField("hud", Any).GetValue(d.Location());

        public static Object Find(this GameDriver d, ObjectInfo.ObjectType type) => d.Location().FindObjectByType(type);

        public static T Field<T>(object o, string name)
        {
            var type = o.GetType();
            while (type.GetField(name, Any) == null)
                type = type.BaseType;
            return (T)type.GetField(name, Any).GetValue(o);
        }

        public static Vector2 ToScreen(this GameDriver d, Vector2 world)
        {
            var camera = (Camera)typeof(Location).GetProperty("Camera", Any).GetValue(d.Location());
            return Vector2.Transform(world, camera.Transform);
        }

        public static void ClickWorld(this GameDriver d, Vector2 world)
        {
            var p = d.ToScreen(world);
            d.Click(p.X, p.Y);
        }

        public static readonly Vector2 DadAtStart = new Vector2(735, 400), ChainMiddle = new Vector2(850, 230);

        /// <summary>Clicks Dad and waits for the chain to pop on and the clock to open.</summary>
        public static void StartFire(this GameDriver d)
        {
            d.ClickWorld(DadAtStart);
            d.Until(() => d.Hud().IsClockPopupOpen(), 5, "clock popup");
        }

        /// <summary>Pulls the chain and waits for the glasses popup.</summary>
        public static void SaveDad(this GameDriver d)
        {
            d.ClickWorld(ChainMiddle);
            d.Until(() => d.Hud().IsGlassesPopupOpen(), 10, "glasses popup");
            d.Seconds(0.5);
        }

        /// <summary>Rubs back and forth over one steam side of the glasses popup (screen x).</summary>
        public static void Wipe(this GameDriver d, float left, float right, int strokes)
        {
            d.Mouse(left, 250, false);
            d.Mouse(left, 250, true);
            for (int i = 0; i < strokes; i++)
                d.Mouse(i % 2 == 0 ? right : left, 250, true);
            d.Mouse(left, 250, false);
        }

        /// <summary>Fire, chain and both glasses sides: the state where Dad may walk.</summary>
        public static void ClearGlasses(this GameDriver d)
        {
            d.StartTutorial();
            d.StartFire();
            d.SaveDad();
            d.Wipe(960, 1095, 5);
            d.Wipe(1127, 1262, 5);
            d.Step(2);
        }

        public static readonly Vector2 Bulb = new Vector2(1150, 360), DoorPlate = new Vector2(420, 560), Door = new Vector2(1600, 400);

        /// <summary>Clicks an object and waits until Dad has grabbed it and its popup is open.</summary>
        public static void PickUp(this GameDriver d, Vector2 world, ObjectInfo.ObjectType type)
        {
            var target = d.Find(type);
            d.ClickWorld(world);
            d.Until(() => !target.Visible, 10, "grab " + type);
        }

        /// <summary>Screen point of the middle of the inventory item at an index of the first group.</summary>
        public static Vector2 InventorySlot(int index) => new Vector2(220 + 115 * index, 646);

        public static bool InInventory(this GameDriver d, ObjectInfo.ObjectType type)
        {
            var bar = Field<HudInventoryBar>(Field<HudInventory>(d.Hud(), "inventory"), "inventoryBar");
            return Field<System.Collections.Generic.List<HudInventoryItemGroup>>(bar, "itemGroups").Any(g => g.ContainsItemOfType(type));
        }

        /// <summary>Glasses cleared, the bulb and the door plate picked up, the plan opened.</summary>
        public static void OpenPlan(this GameDriver d)
        {
            d.ClearGlasses();
            d.Until(() => d.Find(ObjectInfo.ObjectType.Bulb).Visible, 3, "bulb");
            d.PickUp(Bulb, ObjectInfo.ObjectType.Bulb);
            d.PickUp(DoorPlate, ObjectInfo.ObjectType.DoorPlate);
            d.ClickWorld(Door);
            d.Until(() => d.Hud().IsSchematicPopupOpen(), 20, "plan");
            d.Seconds(0.5);
        }

        /// <summary>Plays from the main menu into the tutorial with a click on Play.</summary>
        public static void StartTutorial(this GameDriver d)
        {
            d.Seconds(0.6);
            d.Click(800, 460);
            d.Until(() => d.Top is GameplayScreen, 10, "tutorial");
            d.Step();
        }
    }
}
