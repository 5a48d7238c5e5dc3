using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Chum2D.Graphics;
using Chum2D.Graphics.Animation;
using Chum.Input;

namespace Survive
{
    /// <summary>
    /// Handles the entire inventory properties and display
    /// </summary>
    public class HudInventory : Sprite
    {
        protected Location OwnerLocation { get; set; }              // Location that owns this instance

        private HudInventoryBar inventoryBar;                       // Inventory bar that this object contains
        private AnimatedSpriteImage bottomBackground;               // The background that this object contains
        private AnimatedSpriteImage buttonLeft;                     // Button used to go back a screen of inventory
        private AnimatedSpriteImage buttonRight;                    // Button used to go forward a screen of inventory
        private AnimatedSpriteImage groupMask;                      // Visual mask used to cover the items at the edges of the inventory bar

        public HudInventory( ContentManager content, Location owner, Hud parent )
            :base(parent)
        {
            this.OwnerLocation = owner;

            // Create the background with its spritesheet stored
            this.bottomBackground = new AnimatedSpriteImage(content, this, "Hud\\InventoryBar\\InventoryBar_Anim", 0);
            // Add the inventory bar to this instance
            this.inventoryBar = new HudInventoryBar(content, owner, this, parent);
            // Create the groupmask with its spritesheet stored
            this.groupMask = new AnimatedSpriteImage(content, this, "Hud\\InventoryBar\\InventoryBarMask_Anim", 1);

            // Create the buttons with their spritesheets stored
            this.buttonLeft = new AnimatedSpriteImage(content, this, "Hud\\InventoryBar\\ButtonLeft_Anim", 2);
            this.buttonRight = new AnimatedSpriteImage(content, this, "Hud\\InventoryBar\\ButtonRight_Anim", 2);

            // Allow the controls to be touched/clicked
            this.Touchability = Chum2D.Data.TouchType.Touchable;
        }
        /// <summary>
        /// Attempts to add an item to this object
        /// </summary>
        /// <param name="content">Loaded ContentManager, in case the new item needs to be loaded</param>
        /// <param name="type">Type of item to be added</param>
        public void AddItem( ContentManager content, Data.ObjectInfo.ObjectType type )
        {
            // Delegate the call to the HudInventoryBar
            this.inventoryBar.AddItem(content, type);
        }
        /// <summary>
        /// Removes an item of the passed type
        /// The first instance of the passed type in the group is removed
        /// </summary>
        /// <param name="type">Type of item to remove</param>
        public void RemoveItem(Data.ObjectInfo.ObjectType type)
        {
            // Delegate the call to the HudInventoryBar
            this.inventoryBar.RemoveItem(type);
        }
        public void Update( float elapsedTime )
        {
            // Update all the managed objects and controls
            this.inventoryBar.Update(elapsedTime);

            this.bottomBackground.Update(elapsedTime);
            this.buttonLeft.Update(elapsedTime);
            this.buttonRight.Update(elapsedTime);
            this.groupMask.Update(elapsedTime);
        }
    }
}
