/*
 * Shows a crafting plan as a popup whose animated children are hidden and stopped until the popup
 * opens. The children are played when it opens and stopped again when it closes. Dragged items are
 * dropped by position into the first plan slot whose bounds contain them. A drop is accepted only
 * if that slot is still empty and the item type matches its input; the item is then removed from
 * the inventory, parented to the popup and centered in the slot. Completion compares the number of
 * filled slots with the number of slots.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Chum2D.Graphics;
using Chum2D.Graphics.Animation;
using Survive.Data;
using Chum.Input;

namespace Survive
{
    public class HudPopupSchematic : HudPopup
    {
        public HudPopupSchematic(ContentManager commonContent, ContentManager locationContent, Location owner, Hud parent, HudInventory inventory, string schematicInfoName)
            : base(commonContent, owner, parent)
        {
            // The constructor argument is an asset name loaded through the location's content
            // manager, not the plan data itself.
            schematicInfo = locationContent.Load<SchematicInfo>(schematicInfoName);
            this.inventory = inventory;

            // Each child is created stopped and hidden, so nothing draws or animates until Open.
            background = new AnimatedSpriteImage(commonContent, this, "Hud\\Popup\\Schematic\\SchematicBG_Anim");
            background.Stop();
            background.Visible = false;

            schematic = new AnimatedSpriteImage(locationContent, this, schematicInfo.AnimationFile);
            schematic.Stop();
            schematic.Visible = false;

            closeIcon = new AnimatedSpriteImage(commonContent, this, "Hud\\Popup\\X\\X_Anim");
            // ResCorrectVector2 returns its input unchanged, so the icon sits at (1208, 68).
            closeIcon.Position = PlatformHelper.ResCorrectVector2(new Vector2(1208, 68));
            closeIcon.Stop();
            closeIcon.Visible = false;
            // Releasing the close icon routes through Close, so its children are stopped and
            // hidden the same way.
            closeIcon.Released += CloseIcon_Released;

            correctlyFilledSlots = new List<SchematicSlotInfo>();
        }

        public override void Update(float elapsedTime)
        {
            base.Update(elapsedTime);

            // The foreach casts every child to AnimatedSpriteImage, so any other child type would
            // throw InvalidCastException here, in Open and in Close.
            foreach (AnimatedSpriteImage child in Children)
            {
                child.Update(elapsedTime);
            }
        }

        public override void Open(HorizontalAlignment hAlign, VerticalAlignment vAlign)
        {
            base.Open(hAlign, vAlign);

            foreach (AnimatedSpriteImage child in Children)
            {
                child.Visible = true;
                child.Play();
            }
        }

        public override void Close()
        {
            foreach (AnimatedSpriteImage child in Children)
            {
                child.Stop();
                child.Visible = false;
            }

            base.Close();
        }

        public bool AttemptToAddItemToSchematicSlot(AnimatedSpriteImage item, ObjectInfo.ObjectType itemType)
        {
            if (IsOpen)
            {
                // Find what slot the item was dropped in
                SchematicSlotInfo slot = FindSchematicSlotAtPosition(item.Position);

                if (slot != null)
                {
                    // Check to see if the item will fit into the slot
                    if (slot.InputObject == itemType && !correctlyFilledSlots.Contains(slot))
                    {
                        // Remove the item from the hud inventory
                        inventory.RemoveItem(itemType);

                        // Parenting the item to the popup means later Update, Open and Close calls
                        // animate, show and hide it along with the plan.
                        Children.Add(item);
                        item.Touchability = Chum2D.Data.TouchType.PassThrough;
                        // Records the slot; IsSchematicCompleted compares the count of these
                        // entries with the slot count.
                        correctlyFilledSlots.Add(slot);
                        
                        // Center the item in its slot
                        Vector2 slotCenter = new Vector2(slot.Bounds.Center.X, slot.Bounds.Center.Y);
                        // If the slot spans x 100 to 200 and a 64-pixel item has scale 1, the
                        // center is 150 and the half size is 32, so the item lands at x 118.
                        Vector2 itemCenter = item.Image.PreCropSize * item.Scale * 0.5f;
                        item.Position = slotCenter - itemCenter;

                        return true;
                    }
                }
            }

            return false;
        }

        public ObjectInfo.ObjectType GetRolledSchematicObjectType()
        {
            return schematicInfo.RolledSchematicObject;
        }

        public bool IsSchematicCompleted()
        {
            return correctlyFilledSlots.Count == schematicInfo.Slots.Length;
        }
        
        protected SchematicInfo schematicInfo;
        protected HudInventory inventory;

        protected AnimatedSpriteImage background;
        protected AnimatedSpriteImage schematic;
        protected AnimatedSpriteImage closeIcon;

        protected List<SchematicSlotInfo> correctlyFilledSlots;

        protected SchematicSlotInfo FindSchematicSlotAtPosition(Vector2 position)
        {
            SchematicSlotInfo rtnSlot = null;
            foreach (SchematicSlotInfo slot in schematicInfo.Slots)
            {
                // Coordinates are truncated to int, the first slot in the list that contains the
                // point wins, and null is returned when none does.
                if (slot.Bounds.Contains((int)position.X, (int)position.Y))
                {
                    rtnSlot = slot;
                    break;
                }
            }

            return rtnSlot;
        }

        protected void CloseIcon_Released(object sender, AnimatedSpriteImageEventArgs e)
        {
            Close();
        }
    }
}
