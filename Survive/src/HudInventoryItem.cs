using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Chum2D.Graphics;
using Chum2D.Graphics.Animation;
using Chum.Input;

namespace Survive
{
    /// <summary>
    /// Handles displaying objects on the inventory screen
    /// </summary>
    public class HudInventoryItem : Sprite
    {
        /// <summary>
        /// Column width in unscaled pixels; it is resolution-corrected wherever it is used.
        /// </summary>
        private static float itemPixelWidth = 115.0f;                       // Width in pixels that each item takes up in its group space                        
        public static float Width
        {
            get { return itemPixelWidth; }
        }

        protected Location OwnerLocation { get; set; }                      // Location that owns this instance
        private Hud BaseHud { get; set; }                                   // Base Heads-Up Display that owns this object

        private AnimatedSpriteImage item;                                   // Image displayed on the inventory grid
        public int GroupIndex { get; set; }                                 // Which index relative to the group this item is in
        private Data.ObjectInfo.ObjectType itemType;                        // Type of object that this instance holds
        /// <summary>
        /// Returns the type of object that this instance can hold
        /// </summary>
        public Data.ObjectInfo.ObjectType ItemType
        {
            get { return itemType; }
        }

        private bool bSelected;                                             // Flag for whether this object has been clicked or not
        private Vector2 vSelectedOffset;                                    // Offset for when this item is selected

        public HudInventoryItem( ContentManager content, Data.ObjectInfo.ObjectType type, HudInventoryItemGroup parent, int groupIndex, Location owner, Hud hud )
            :base(parent)
        {
            this.OwnerLocation = owner;
            this.BaseHud = hud;
            this.GroupIndex = groupIndex;

            // Add the appropriate image with the info given
            this.item = new AnimatedSpriteImage( content, this, this.OwnerLocation.FindObjectByType(type).HudPopupAnimFile, 4 );
            // The popup art is reused here at 35% of its size.
            this.item.Scale = new Vector2(0.35f);

            this.item.Touchability = Chum2D.Data.TouchType.Touchable;
            this.item.Selected += new EventHandler<AnimatedSpriteImageEventArgs>( Item_Selected );
            this.item.Released += new EventHandler<AnimatedSpriteImageEventArgs>( Item_Released );
            this.itemType = type;

            this.Touchability = Chum2D.Data.TouchType.Touchable;
        }
        public void Update( float elapsedTime )
        {
            // Correct the position on the screen of this instance
            Position = PlatformHelper.ResCorrectVector2( new Vector2(HudInventoryItem.itemPixelWidth*GroupIndex, 0) );
            item.Update( elapsedTime );

            // If selected, then just position the item where the mouse is instead of where the group is
            if( bSelected == true )
            {
                // The item must be placed where the drag started instead of where the mouse is by previously calculated offset
                this.item.Position = PlatformHelper.ResCorrectVector2( new Vector2(HudInventoryItem.itemPixelWidth*GroupIndex, 0) );
                this.item.Position += OwnerLocation.screenMousePos + vSelectedOffset;
            }
        }

        /// <summary>
        /// Called when an item is selected
        /// </summary>
        protected void Item_Selected( object sender, AnimatedSpriteImageEventArgs e )
        {
            // Check to see if what was clicked is still in the schematic slot
            if( this.BaseHud.GetPopupSchematic().GetRolledSchematicObjectType() == this.itemType )
            {
                // If the schematic popup is not open, then open it
                if( this.BaseHud.IsSchematicPopupOpen() == false )
                {
                    // Open the schematic popup again, since something was clicked on it
                    this.BaseHud.OpenSchematicPopup();
                }
            }
            else
            {
                // Otherwise, the item was dragged out
                bSelected = true;

                // Set the offsetted amount of where the mouse is actually placed instead of where the object is drawn
                vSelectedOffset = ( Parent.Parent.Position + Parent.Position) - OwnerLocation.screenMousePos;

                // Remove it from our list since we are taking over drawing it
                this.Children.Remove( item );
                // Tell the base hud to take care of it
                this.BaseHud.Children.Add( item );

                // Runs right away so the image is placed correctly in the same frame the HUD
                // starts drawing it.
                this.Update(0.0f);  // select should just update right away
            }
        }
        /// <summary>
        /// Called when an item is release
        /// </summary>
        protected void Item_Released( object sender, AnimatedSpriteImageEventArgs e )
        {
            // Stop drawing this object given over to the hud
            this.BaseHud.Children.Remove( item );

            // Check to see if what was selected was dropped onto a valid schematic slot
            if( BaseHud.GetPopupSchematic().AttemptToAddItemToSchematicSlot( item, itemType ) == false )
            {
                // Otherwise, return the object back to our control
                this.Children.Add( item );
                // Back under this item, the image sits at the item's origin.
                item.Position = Vector2.Zero;   // default sprite position
                OwnerLocation.OnFailedInventoryDrop();
            }

            bSelected = false;
        }
    }
}
