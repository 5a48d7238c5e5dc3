/*
 * Drives the tutorial location through GameDriver the way a player would, with clicks, drags and
 * stepped game time, and checks Dad's position, scale and animation, the HUD popups, the inventory
 * and the door's states. Each test makes its own driver and disposes it at the end, so no test
 * sees another's state. Most tests start by clearing the glasses, and the plan tests start from
 * OpenPlan. Points such as Bulb, DoorPlate and Door come through the static imports, and animation
 * states are compared as ints.
 */
using Chum2D.Graphics.Animation;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Xunit;
using static Survive.Data.ObjectInfo;
using static Survive.Tests.Tutorial;

namespace Survive.Tests
{
    /// <summary>Walking, picking up, the door and its plan, and leaving.</summary>
    public class DoorJobTests
    {
        [Fact]
        public void Walk_DadWalksToTheFloorClickedScaledByTheFloorMapAndTheCameraFollows()
        {
            using var d = new GameDriver();
            d.ClearGlasses();
            var dad = d.Dad();
            // The click is well above the floor, but Dad is expected to end at Y 517, on the
            // walkable area below the click.
            d.ClickWorld(new Vector2(735, 300));                              // black on the floor map
            d.Step(10);
            Assert.Equal(new Vector2(735, 517), dad.Position);

            d.ClickWorld(new Vector2(1000, 520));
            d.Step(10);
            Assert.Equal((int)Character.AnimationState.Walk_Right, dad.CurrentAnimationState);
            // Until waits for the condition and takes a labelled limit, so a stuck walk fails with
            // "arrival" rather than hanging.
            d.Until(() => dad.Waypoints.Count == 0, 3, "arrival");
            d.Step();
            Assert.InRange(dad.Position.X, 995, 1000);
            Assert.Equal((int)Character.AnimationState.Idle_Front, dad.CurrentAnimationState);
            // This mirrors the floor map's vertical grey ramp, which runs from 80 at Y 450 to 255
            // at Y 585. At Y 520 it gives 80 + 70 * 175 / 135 = 170.7, which the cast truncates to
            // 170.
            int grey = (int)(80 + ((int)dad.Position.Y - 450) * 175 / 135f);     // the floor map's grey there
            // Grey 64 to 255 maps to scale 0.6 to 1.0. Grey 170 gives 0.6 + 106 / 191 * 0.4, or
            // about 0.822, checked to three places.
            Assert.Equal(0.6f + (grey - 64) / 191f * 0.4f, dad.Scale.X, 3);
            d.Seconds(1);
            // After a second of following, Dad sits at screen X 640.
            Assert.Equal(640, d.ToScreen(dad.Position).X, 0);

            d.ClickWorld(new Vector2(1900, 520));
            d.Until(() => dad.Waypoints.Count == 0, 6, "arrival");
            d.Seconds(1);
            // Near the right edge the camera's centre holds at world X 1560, so a world X maps to
            // X - 1560 + 640.
            Assert.Equal(dad.Position.X - 1560 + 640, d.ToScreen(dad.Position).X, 0);  // the camera stops at its bound

            d.ClickWorld(new Vector2(1800, 455));                             // up and left: he ends facing back
            d.Until(() => dad.Waypoints.Count == 0, 3, "arrival");
            d.Step();
            Assert.Equal((int)Character.AnimationState.Idle_Back, dad.CurrentAnimationState);
            // At Y about 455 the ramp gives grey 86 and a scale of about 0.646, which is below the
            // 0.65 checked here.
            Assert.True(dad.Scale.X < 0.65f);
        }

        [Fact]
        public void PickUp_DadGrabsTheBulbAndThePlateIntoTheInventoryAndAScrew()
        {
            using var d = new GameDriver();
            d.ClearGlasses();
            d.Until(() => d.Find(ObjectType.Bulb).Visible, 3, "bulb");
            d.ClickWorld(Bulb);
            // Facing front, Dad plays PickUpBack, as LocationTutorial chooses.
            d.Until(() => d.Dad().CurrentAnimationState == (int)Character.Animations.PickUpBack, 5, "pick-up");
            Assert.InRange(Vector2.Distance(new Vector2(1150, 530), d.Dad().Position), 0, 5);
            Assert.True(d.Find(ObjectType.Bulb).Visible);
            // The bulb is still shown when the pick-up animation starts and vanishes partway
            // through it, at frame 11.
            d.Until(() => !d.Find(ObjectType.Bulb).Visible, 2, "grab");
            Assert.Equal(11, d.Dad().CurrentAnimationFrame);
            Assert.True(d.Hud().IsBulbPopupOpen());
            // This reaches private fields through reflection to get the animated item inside the
            // bulb popup.
            var shown = Field<AnimatedSpriteImage>(Field<HudPopupItem>(d.Hud(), "popupBulb"), "item");
            Assert.False(shown.Visible);                                     // until the border has opened
            d.Seconds(0.3);
            Assert.True(shown.Visible);
            Assert.True(d.InInventory(ObjectType.Bulb));
            // 5.5 more seconds is enough for the bulb popup to close by itself.
            d.Seconds(5.5);
            Assert.False(d.Hud().IsBulbPopupOpen());

            // PickUp wraps the same click-and-wait sequence for the remaining items.
            d.PickUp(DoorPlate, ObjectType.DoorPlate);
            Assert.True(d.Hud().IsDoorPlatePopupOpen());
            Assert.True(d.InInventory(ObjectType.DoorPlate));
            d.PickUp(new Vector2(300, 570), ObjectType.Screw01);
            Assert.True(d.Hud().IsScrewPopupOpen());
        }

        [Fact]
        public void DoorAndPlan_TheDoorGivesTheRolledPlanWhichOpensThePlanAgainFromTheInventory()
        {
            using var d = new GameDriver();
            d.ClearGlasses();
            d.ClickWorld(Door);
            // The door that can take a handle appears when Dad reaches the door. The plain door
            // hides and goes into the inventory.
            d.Until(() => d.Find(ObjectType.BulbHandleDoor).Visible, 10, "at the door");
            Assert.False(d.Find(ObjectType.Door).Visible);
            Assert.Equal((int)Character.Animations.Inspect, d.Dad().CurrentAnimationState);
            Assert.True(d.Hud().IsRolledSchematicPopupOpen());
            Assert.True(d.InInventory(ObjectType.Door));
            // The rolled plan's popup gives way, and the full plan opens a little over a second
            // later.
            d.Seconds(7);
            Assert.False(d.Hud().IsSchematicPopupOpen());
            d.Seconds(1.2);
            Assert.True(d.Hud().IsSchematicPopupOpen());

            d.Seconds(0.2);
            d.Click(1230, 90);                                               // its X
            Assert.False(d.Hud().IsSchematicPopupOpen());
            // The plan takes inventory slot 0, so clicking that slot reopens it.
            var plan = InventorySlot(0);
            d.Click(plan.X, plan.Y);
            Assert.True(d.Hud().IsSchematicPopupOpen());
        }

        [Fact]
        public void FillThePlan_ItemsStayInTheirSlotsAndTheHandleComesWhenAllAreIn()
        {
            using var d = new GameDriver();
            d.OpenPlan();
            var plate = InventorySlot(1);
            // This drop lands outside both of the plan's slots.
            d.Drag(plate, new Vector2(200, 300));                            // not a slot
            // The failed drop sends the plate back to the inventory.
            Assert.True(d.InInventory(ObjectType.DoorPlate));
            Assert.Equal((int)Character.Animations.GlassesRemoveFront, d.Dad().CurrentAnimationState);

            d.Drag(InventorySlot(0), new Vector2(460, 280));                 // the bulb into its slot
            Assert.False(d.InInventory(ObjectType.Bulb));
            Assert.True(d.Hud().IsSchematicPopupOpen());
            // A second bulb item, dropped at the bulb slot's own point, shows that a filled slot
            // refuses another item.
            var spare = new AnimatedSpriteImage(Field<ContentManager>(d.Hud(), "locationContentManager"), null, "Hud\\Popup\\Item\\Bulb_Anim") { Position = new Vector2(460, 280) };
            Assert.False(d.Hud().GetPopupSchematic().AttemptToAddItemToSchematicSlot(spare, ObjectType.Bulb));   // the slot is full
            Assert.False(d.Hud().GetPopupSchematic().IsSchematicCompleted());
            // With the bulb gone from the inventory, the plate has moved from slot 1 to slot 0.
            d.Drag(InventorySlot(0), new Vector2(820, 280));                 // the plate, moved up a place
            Assert.False(d.InInventory(ObjectType.DoorPlate));
            // The plan closes one step after its last slot fills.
            d.Step();
            Assert.False(d.Hud().IsSchematicPopupOpen());
            Assert.Equal((int)Character.Animations.MentionBack, d.Dad().CurrentAnimationState);
            d.Until(() => d.Hud().IsBulbHandlePopupOpen(), 3, "handle popup");
            Assert.True(d.InInventory(ObjectType.BulbHandleDoor));
        }

        [Fact]
        public void OpenTheDoorAndLeave_TheHandleOpensTheDoorAndDadWalksOutToTheMenu()
        {
            using var d = new GameDriver();
            d.OpenPlan();
            d.Drag(InventorySlot(0), new Vector2(460, 280));
            d.Drag(InventorySlot(0), new Vector2(820, 280));
            d.Until(() => d.InInventory(ObjectType.BulbHandleDoor), 4, "handle");
            var door = d.Find(ObjectType.BulbHandleDoor);

            // The handle sits in slot 1 behind the plan. It is dropped at the door's screen
            // position.
            d.Drag(InventorySlot(1), d.ToScreen(Door));
            Assert.False(d.InInventory(ObjectType.BulbHandleDoor));
            Assert.Equal((int)Character.Animations.TalkFront, d.Dad().CurrentAnimationState);
            Assert.Equal(1, door.CurrentAnimationState);                     // Open
            d.Until(() => door.CurrentAnimationState == 2, 2, "open");       // OpenIdle

            d.ClickWorld(new Vector2(1900, 520));
            d.Until(() => d.Top is LoadingScreen, 6, "loading");
            // The loading screen comes only after Dad has walked past world X 1688.
            Assert.True(d.Dad().Position.X > 1688);
            d.Until(() => d.Top is MainMenuScreen, 5, "main menu");
            d.StartTutorial();
            // Starting the tutorial again puts Dad back at the same start point the walk test
            // begins from.
            Assert.Equal(new Vector2(735, 517), d.Dad().Position);
        }
    }
}
