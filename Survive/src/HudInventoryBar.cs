/*
 * Keeps collected items in a list of item groups, filling the first group with room and adding a
 * new group when every group is full. Removing an item takes it from the first group holding that
 * type, then pulls one item back from each later group to close the gap. That group is dropped if
 * it ends up empty, unless only the minimum number of groups remain. Each update also slides the
 * bar sideways by a step based on how far the items' total width exceeds two full groups.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Survive.Data;
using Chum2D.Graphics;

namespace Survive
{
    public class HudInventoryBar : Sprite
    {
        public HudInventoryBar(ContentManager content, Location owner, HudInventory parent, Hud hud)
            : base(parent)
        {
            OwnerLocation = owner;
            contentCommon = content;
            BaseHud = hud;

            itemGroups = new List<HudInventoryItemGroup>();
            // Two groups are created up front to match MinNumItemGroups, so the bar starts at the
            // minimum group count.
            AddItemGroup();

            AddItemGroup();

            Touchability = Chum2D.Data.TouchType.Touchable;
        }

        public void AddItem(ContentManager content, ObjectInfo.ObjectType type)
        {
            HudInventoryItemGroup group = null;
            foreach (HudInventoryItemGroup iter in itemGroups)
            {
                if (!iter.Full)
                {
                    group = iter;
                    break;
                }
            }

            // Didnt find a group so make a new one
            if (group == null)
            {
                // Only reached when every existing group reports Full.
                group = AddItemGroup();
            }

            group.AddItem(content, type);
        }

        public void RemoveItem(ObjectInfo.ObjectType type)
        {
            for (int i = 0; i < itemGroups.Count; i++)
            {
                if (itemGroups[i].ContainsItemOfType(type))
                {
                    itemGroups[i].RemoveItem(type);

                    // Adjust the itemgroups
                    for (int j = i + 1; j < itemGroups.Count; j++)
                    {
                        // Each later group hands its first item to the group before it, so every
                        // item shifts one place toward the front across group boundaries.
                        itemGroups[j - 1].GiveItem(itemGroups[j].TakeItem(0));
                    }

                    // Remove the last item group if the shift has emptied it
                    if (itemGroups[itemGroups.Count - 1].NumItems == 0 && itemGroups.Count > MinNumItemGroups)
                    {
                        RemoveItemGroup(itemGroups[itemGroups.Count - 1]);
                    }

                    // Only the first group containing the type loses an item, even if later groups
                    // hold the same type.
                    break;
                }
            }
        }

        public void Update(float elapsedTime)
        {
            float slideSpeed = 0.01f;
            foreach (HudInventoryItemGroup group in itemGroups)
            {
                group.Update(elapsedTime);
            }

            // Adjust the item bar based on the number of items there are
            float boundary = TotalWidth - HudInventoryItem.Width * HudInventoryItemGroup.MaxItems * MinNumItemGroups - HudInventoryItem.Width * 0.5f;

            // The boundary is the total item width minus two full groups and half an item. Each
            // call moves the bar by 1% of it, whatever elapsedTime is. With a boundary of 200 the
            // bar moves 2 units left per call, and once X drops below -200 it snaps back to zero.
            Position -= new Vector2(boundary * slideSpeed, 0);

            if (Position.X < -boundary)
            {
                Position = Vector2.Zero;
            }
        }

        protected Location OwnerLocation { get; set; }
        private Hud BaseHud { get; set; }

        protected HudInventoryItemGroup AddItemGroup()
        {
            HudInventoryItemGroup group = new HudInventoryItemGroup(contentCommon, OwnerLocation, this, BaseHud);

            itemGroups.Add(group);

            return group;
        }

        protected void RemoveItemGroup(HudInventoryItemGroup groupToRemove)
        {
            itemGroups.Remove(groupToRemove);
            Children.Remove(groupToRemove);
        }

        protected float TotalWidth
        {
            get
            {
                float width = 0;

                foreach (HudInventoryItemGroup group in itemGroups)
                {
                    // Counts only the items actually held, so a partly filled group adds just its
                    // used slots.
                    width += group.NumItems * HudInventoryItem.Width;
                }

                return width;
            }
        }

        private List<HudInventoryItemGroup> itemGroups;

        /// <summary>
        /// RemoveItem never removes a group when the list holds this many or fewer.
        /// </summary>
        private const uint MinNumItemGroups = 2;

        private ContentManager contentCommon;
    }
}
