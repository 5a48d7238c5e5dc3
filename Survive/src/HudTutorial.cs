/*
 * Builds the tutorial location's heads-up display on top of the shared Hud. It adds one glasses
 * popup, three item popups for the door plate, bulb and bulb handle, and a schematic popup tied to
 * the inventory. Update runs the base first and then each popup in turn. Each item-popup open
 * method also adds an item to the inventory, so picking up an object both shows its popup and
 * stocks the bar. The schematic accessors are the overrides that inventory items call when they
 * are selected or released.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Chum2D.Graphics;
using Chum2D.Graphics.Animation;
using Chum.Input;

namespace Survive
{
    public class HudTutorial : Hud
    {
        private HudPopupGlasses popupGlasses;
        private HudPopupItem popupDoorPlate;
        private HudPopupItem popupBulb;
        private HudPopupItem popupBulbHandle;
        private HudPopupSchematic popupSchematic;

        public HudTutorial(Location owner, ContentManager commonContent, ContentManager locationContent)
            : base(owner, commonContent, locationContent)
        {
            this.popupGlasses = new HudPopupGlasses(commonContent, locationContent, owner, this);
            this.popupDoorPlate = new HudPopupItem(commonContent, locationContent, owner, this, Data.ObjectInfo.ObjectType.DoorPlate);
            this.popupBulb = new HudPopupItem(commonContent, locationContent, owner, this, Data.ObjectInfo.ObjectType.Bulb);
            this.popupBulbHandle = new HudPopupItem(commonContent, locationContent, owner, this, Data.ObjectInfo.ObjectType.BulbHandle);
            // Built with this.inventory; inventory items reach this popup through
            // GetPopupSchematic when they are dropped onto a schematic slot.
            this.popupSchematic = new HudPopupSchematic( commonContent, locationContent, owner, this, this.inventory, "Hud\\Popup\\Schematic\\Tutorial_Exit_Schem" );
        }

        public override void Update(float elapsedTime)
        {
            base.Update(elapsedTime);

            // Update the loading popups
            this.popupGlasses.Update(elapsedTime);
            this.popupDoorPlate.Update(elapsedTime);
            this.popupBulb.Update(elapsedTime);
            this.popupBulbHandle.Update(elapsedTime);
            this.popupSchematic.Update(elapsedTime);
        }

        public bool IsGlassesPopupOpen()
        {
            return this.popupGlasses.IsOpen;
        }

        public void OpenGlassesPopup()
        {
            this.OpenPopupInAvailableSlot(this.popupGlasses);
        }
        public void CloseGlassesPopup()
        {
            this.popupGlasses.Close();
        }
        /// <summary>
        /// Returns the average of the left and right wipe progress, each capped at 1, so it runs
        /// from 0 to 1; a fully wiped left side and an untouched right side give 0.5.
        /// </summary>
        public float GetGlassesPopupClearedPercent()
        {
            return this.popupGlasses.SteamClearedPercent;
        }
        public bool IsDoorPlatePopupOpen()
        {
            return this.popupDoorPlate.IsOpen;
        }

        /// <summary>
        /// The popup was built for DoorPlate; the type passed here only decides what is added to
        /// the inventory.
        /// </summary>
        public void OpenDoorPlatePopup(Data.ObjectInfo.ObjectType type)
        {
            // Unlike the glasses popup, the item popups pass 5.0f to OpenPopupInAvailableSlot.
            this.OpenPopupInAvailableSlot(this.popupDoorPlate, 5.0f);
            this.inventory.AddItem(this.locationContentManager, type);
        }
        public void CloseDoorPlatePopup()
        {
            this.popupDoorPlate.Close();
        }
        public bool IsBulbPopupOpen()
        {
            return this.popupBulb.IsOpen;
        }

        public void OpenBulbPopup(Data.ObjectInfo.ObjectType type)
        {
            this.OpenPopupInAvailableSlot(this.popupBulb, 5.0f);
            this.inventory.AddItem(this.locationContentManager, type);
        }
        public void CloseBulbPopup()
        {
            this.popupBulb.Close();
        }
        public bool IsBulbHandlePopupOpen()
        {
            return this.popupBulbHandle.IsOpen;
        }

        public void OpenBulbHandlePopup(Data.ObjectInfo.ObjectType type)
        {
            this.OpenPopupInAvailableSlot(this.popupBulbHandle, 5.0f);
            this.inventory.AddItem(locationContentManager, type);
        }
        public void CloseBulbHandlePopup()
        {
            this.popupBulbHandle.Close();
        }

        public override bool IsSchematicPopupOpen()
        {
            return this.popupSchematic.IsOpen;
        }
        public override void OpenSchematicPopup()
        {
            // The schematic skips the slot search and opens at the top left every time.
            this.popupSchematic.Open(HudPopup.HorizontalAlignment.Left, HudPopup.VerticalAlignment.Top);
        }
        public override void CloseSchematicPopup()
        {
            this.popupSchematic.Close();
        }
        public override HudPopupSchematic GetPopupSchematic()
        {
            return this.popupSchematic;
        }
    }
}
