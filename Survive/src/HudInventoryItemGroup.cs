using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Chum2D.Graphics;
using Chum2D.Graphics.Animation;
using Chum.Input;

namespace Survive
{
    /// <summary>
    /// Holds a group of InventoryItem's
    /// </summary>
    public class HudInventoryItemGroup : Sprite
    {
        /// <summary>
        /// The limit of 4 matches the 115 px item width; four items fill 460 px, against the 452 px
        /// step between groups.
        /// </summary>
        private const int maxItemsInGroup = 4;                                      // Max number of items allowed in each group 
        /// <summary>
        /// Shared across all groups ever built; the layout goes by each bar's own groups instead.
        /// </summary>
        private static int numInstances = 0;                                        // Counter of how many group instances have been created

        protected Location OwnerLocation { get; set; }                              // Location that owns this instance  
        private Hud BaseHud { get; set; }                                           // Base Heads-Up Display that owns this object

        private AnimatedSpriteImage itemGroupBackground;                            // Image displayed behind each group
        private List<HudInventoryItem> items;                                       // List of items that are contained within this object

        /// <summary>
        /// Checks whether or not this object is full
        /// </summary>
        public bool Full
        {
            get { return this.items.Count >= maxItemsInGroup; }
        }
        /// <summary>
        /// Checks whether or not this object is empty
        /// </summary>
        public bool Empty
        {
            get { return this.items.Count == 0; }
        }
        /// <summary>
        /// Returns how many items are in this object
        /// </summary>
        public int NumItems
        {
            get { return this.items.Count; }
        }
        /// <summary>
        /// Returns the number of items that can be in each group
        /// </summary>
        public static float MaxItems
        {
            get { return maxItemsInGroup; }
        }

        public HudInventoryItemGroup( ContentManager content, Location owner, HudInventoryBar parent, Hud hud)
            :base(parent)
        {
            this.OwnerLocation = owner;
            this.BaseHud = hud;

            // Place each instance within its own bar, to the right of the groups built before it
            // (the base constructor has already added this group to the bar's children)
            this.Position += PlatformHelper.ResCorrectVector2( new Vector2(170.0f + 452.0f*(parent.Children.Count - 1), 590.0f));

            this.itemGroupBackground = new AnimatedSpriteImage(content, this, "Hud\\InventoryBar\\InventoryItemGroup_Anim");
            this.items = new List<HudInventoryItem>(maxItemsInGroup);

            // Counts every group built, in every bar.
            ++HudInventoryItemGroup.numInstances;
            this.Touchability = Chum2D.Data.TouchType.Touchable;
        }
        /// <summary>
        /// The finalizer runs only when the GC collects the group, so the count may stay high for
        /// some time after a group is dropped.
        /// </summary>
        ~HudInventoryItemGroup()
        {
            --HudInventoryItemGroup.numInstances;
        }

        /// <summary>
        /// Attempts to add an item to this object
        /// </summary>
        /// <param name="content">Loaded ContentManager, in case the new item needs to be loaded</param>
        /// <param name="type">Type of item to be added</param>
        /// <returns>true if the item was added, false if it failed</returns>
        public bool AddItem( ContentManager content, Data.ObjectInfo.ObjectType type )
        {
            // A full group rejects the item silently; the caller has to try another group.
            bool bSuccess = false;

            // Attempt to add the item
            if( this.Full == false )
            {
                // Create a new item of the passed type and store it within the group
                this.items.Add( new HudInventoryItem(content, type, this, this.items.Count, this.OwnerLocation, this.BaseHud) );
                bSuccess = true;
            }

            return bSuccess;
        }
        /// <summary>
        /// Removes an item of the passed type
        /// The first instance of the passed type in the group is removed
        /// </summary>
        /// <param name="type">Type of item to remove</param>
        public void RemoveItem( Data.ObjectInfo.ObjectType type )
        {
            // Attempt to find an item of the passed type
            foreach( HudInventoryItem item in this.items )
            {
                // Only the first match is removed. Breaking right after the Remove keeps the
                // foreach from going on over a list that has changed.
                if( item.ItemType == type )
                {
                    // Remove the object from the list since it is no longer retrievable
                    this.items.Remove( item );
                    // The item is also a child sprite, so it has to leave Children too or it would
                    // still be drawn and touchable.
                    this.Children.Remove( item );
                    break;
                }
            }

            // Re-correct the group index values of each item in the list since one was removed
            for( int ii = 0; ii < this.items.Count; ++ii )
            {
                // Indices are recomputed so that later items shift left and no gap is left in the
                // layout.
                this.items[ii].GroupIndex = ii;
            }
        }
        /// <summary>
        /// Removes and returns an item at the given index
        /// This item can be used elsewhere by another inventory item group
        /// </summary>
        /// <param name="index">Index of the item to search for</param>
        /// <returns>The item if there is one, null if not</returns>
        public HudInventoryItem TakeItem( int index )
        {
            // Only Empty is checked. An index that is out of range on a non-empty group throws.
            HudInventoryItem item = null;

            // Check that there is an item to take
            if( this.Empty == false )
            {
                // Get the object
                item = this.items[index];
                // Tell our parent that this object is under new management
                this.Children.Remove( item );
                // Let the object know that it is no longer under the management of this instance
                item.Parent = null;
                // Remove the object from this group's list since it is no longer owned
                this.items.RemoveAt( index );

                // Later items shift left, as in RemoveItem
                for( int ii = index; ii < this.items.Count; ++ii )
                {
                    this.items[ii].GroupIndex = ii;
                }
            }

            return item;
        }
        /// <summary>
        /// The passed item is added to the group
        /// </summary>
        /// <param name="item">The item to be added</param>
        public void GiveItem( HudInventoryItem item )
        {
            // A null item or a full group is ignored without notice, so the caller keeps ownership
            // of the item.
            if( item != null && this.Full == false )
            {
                this.items.Add(item);
                // Tell our parent that we are taking control
                this.Children.Add( item );
                item.Parent = this;

                // Set the group index to the new item
                item.GroupIndex = this.items.Count - 1;
            }
        }
        /// <summary>
        /// Checks to see if there is an item in this group that matches the passed type
        /// </summary>
        /// <param name="type">Type of object to search for</param>
        /// <returns>true if there is a match, false if not</returns>
        public bool ContainsItemOfType(Data.ObjectInfo.ObjectType type)
        {
            foreach (HudInventoryItem item in items)
            {
                if (item.ItemType == type)
                {
                    return true;
                }
            }

            return false;
        }
        public void Update( float elapsedTime )
        {
            this.itemGroupBackground.Update(elapsedTime);

            // Update each inventory item
            foreach( HudInventoryItem item in this.items )
            {
                item.Update(elapsedTime);
            }
        }
    }
}
