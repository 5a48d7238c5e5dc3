/*
 * Owns the HUD's inventory, border and the clock, screw and rolled-schematic popups, and decides
 * which screen corner each popup opens in. A four-entry flag array records which corner slots are
 * taken. Popups mark and clear their slots through SetPopupSlotTaken as they open and close, and
 * FindAvailablePopupSlot reads those flags to pick a corner by popup kind. Subclasses supply the
 * schematic popup through the abstract members. Update forwards the frame time to the inventory
 * and the three popups.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

using Chum2D.Data;
using Chum2D.Graphics;
using Chum2D.Graphics.Animation;

using Survive.Data;


namespace Survive
{
    public abstract class Hud : Sprite
    {
        /// <summary>
        /// Corners are numbered 0 to 3 so they index popupSlots directly; NumPopupSlots, 4, sizes
        /// the array, and Invalid, -1, marks that no corner fits.
        /// </summary>
        public enum PopupSlot : int
        {
            Invalid = -1,

            UpperLeft,
            UpperRight,
            LowerLeft,
            LowerRight,

            NumPopupSlots,
        }

        protected ContentManager commonContentManager;
        protected ContentManager locationContentManager;

        protected HudInventory inventory;

        private SpriteImage border;

        private HudPopupClock popupClock;
        private HudPopupItem popupScrew;
        private HudPopupItem popupRolledSchematic;

        /// <summary>
        /// One flag per corner, true while some popup occupies it.
        /// </summary>
        private bool[] popupSlots;


        public abstract HudPopupSchematic GetPopupSchematic();
        public abstract bool IsSchematicPopupOpen();
        public abstract void OpenSchematicPopup();
        public abstract void CloseSchematicPopup();


        public Hud( Location owner, ContentManager commonContent, ContentManager locationContent )
        {
            commonContentManager = commonContent;
            locationContentManager = locationContent;


            // Create the inventory
            inventory = new HudInventory( commonContent, owner, this );

            // Create the HUD border
            border = new SpriteImage( commonContent, this, "Hud\\Border\\Border_Image", 3 );

            // Create all the popups
            popupClock  = new HudPopupClock( commonContent, owner, this );
            popupScrew  = new HudPopupItem( commonContent, commonContent, owner, this, ObjectInfo.ObjectType.Screw );
            popupRolledSchematic = new HudPopupItem( commonContent, commonContent, owner, this, "Hud\\Popup\\Item\\RolledSchematic_Anim" );

            popupSlots = new bool[ (int)PopupSlot.NumPopupSlots ];
            // All four corners start free.
            for( int i = 0; i < (int)PopupSlot.NumPopupSlots; i++ ) {
                popupSlots[i] = false;
            }



            // Let us touch the top corners of the HUD and nothing else
            Touchability = TouchType.Touchable;
        }


        public virtual void Update( float elapsedTime )
        {
            inventory.Update( elapsedTime );

            popupClock.Update( elapsedTime );
            popupScrew.Update( elapsedTime );
            popupRolledSchematic.Update( elapsedTime );
        }


        public void UseInventoryItem( ObjectInfo.ObjectType type )
        {
            // Take away the item from the inventory
            inventory.RemoveItem( type );
        }


        public bool IsClockPopupOpen()
        {
            return popupClock.IsOpen;
        }

        public void OpenClockPopup( float duration )
        {
            OpenPopupInAvailableSlot( popupClock, duration );
        }

        public void CloseClockPopup()
        {
            popupClock.Close();
        }


        public bool IsScrewPopupOpen()
        {
            return popupScrew.IsOpen;
        }

        public void OpenScrewPopup( ObjectInfo.ObjectType type )
        {
            // The screw popup is retyped before each opening so it shows the requested object;
            // ChangeType only records the type, and the item animation is rebuilt when the popup
            // opens.
            popupScrew.ChangeType( commonContentManager, type );
            OpenPopupInAvailableSlot( popupScrew, 5.0f );
        }

        public void CloseScrewPopup()
        {
            popupScrew.Close();
        }


        public bool IsRolledSchematicPopupOpen()
        {
            return popupRolledSchematic.IsOpen;
        }

        public virtual void OpenRolledSchematicPopup( ObjectInfo.ObjectType type )
        {
            // Retyping also replaces the animation given at construction, because the item popup
            // rebuilds its animation from the type on every open.
            popupRolledSchematic.ChangeType( commonContentManager, type );
            OpenPopupInAvailableSlot( popupRolledSchematic, 5.0f );

            // Add it to the inventory when the popup for it opens so that it shows up as it retracts
            inventory.AddItem( commonContentManager, type );
        }

        public void CloseRolledSchematicPopup()
        {
            popupRolledSchematic.Close();
        }


        public void SetPopupSlotTaken( PopupSlot slot, bool taken )
        {
            // The slot must be one of the four corners; Invalid or NumPopupSlots indexes outside
            // the array and throws IndexOutOfRangeException.
            popupSlots[ (int)slot ] = taken;
        }


        protected void OpenPopupInAvailableSlot( HudPopup popup )
        {
            // Opens with a duration of zero.
            OpenPopupInAvailableSlot( popup, 0.0f );
        }

        protected void OpenPopupInAvailableSlot( HudPopup popup, float duration )
        {
            // The chosen corner is mapped to a horizontal and vertical alignment; an Invalid
            // result, when no suitable corner is free, ends in the exception below.
            PopupSlot availableSlot = FindAvailablePopupSlot( popup );

            // Upper-left
            if( availableSlot == PopupSlot.UpperLeft ) {
                popup.Open( HudPopup.HorizontalAlignment.Left, HudPopup.VerticalAlignment.Top, duration );

            // Upper-right
            } else if( availableSlot == PopupSlot.UpperRight ) {
                popup.Open( HudPopup.HorizontalAlignment.Right, HudPopup.VerticalAlignment.Top, duration );
            
            // Lower-left
            } else if( availableSlot == PopupSlot.LowerLeft ) {
                popup.Open( HudPopup.HorizontalAlignment.Left, HudPopup.VerticalAlignment.Bottom, duration );
            
            // Lower-right
            } else if( availableSlot == PopupSlot.LowerRight ) {
                popup.Open( HudPopup.HorizontalAlignment.Right, HudPopup.VerticalAlignment.Bottom, duration );

            // If there's no slot available, raise hell
            } else {
                throw new Exception( "There was no slot available to open the popup!" );
            }
        }

        private PopupSlot FindAvailablePopupSlot( HudPopup popup )
        {
            // If we are dealing with a small popup, we try to open it in the first slot available
            if( popup is HudPopupSmall ) {
                // Small popups take the first free corner in enum order: upper-left, upper-right,
                // lower-left, lower-right; for example, with only upper-left taken, upper-right is
                // returned.
                for( int i = 0; i < (int)PopupSlot.NumPopupSlots; i++ ) {
                    if( !popupSlots[i] ) {
                        return (PopupSlot) i;
                    }
                }

                // If all of the slots are taken, we return an error
                return PopupSlot.Invalid;


            // If we are dealing with a one-third popup
            } else if( popup is HudPopupOneThird ) {
                // If it opens right...
                if( !popupSlots[(int)PopupSlot.UpperRight] && !popupSlots[(int)PopupSlot.LowerRight] ) {
                    // A one-third popup needs both corners of one column; the right column is
                    // tried first, so if a small popup holds upper-right, the left column is used
                    // when both its corners are free.
                    return PopupSlot.UpperRight;
                
                // ...or left...
                } else if( !popupSlots[(int)PopupSlot.UpperLeft] && !popupSlots[(int)PopupSlot.LowerLeft] ) {
                    return PopupSlot.UpperLeft;

                // ...and if both sides are taken, return an error
                } else {
                    return PopupSlot.Invalid;
                }


            // If we are dealing with a schematic...
            } else if( popup is HudPopupSchematic ) {
                // Schematics take up the whole HUD, so make sure no popup is open
                
                foreach( bool slot in popupSlots ) {
                    // A schematic needs every corner free; any taken slot gives Invalid, otherwise
                    // UpperLeft is returned, which opens it aligned left and top.
                    if( slot ) {
                        return PopupSlot.Invalid;
                    }
                }

                return PopupSlot.UpperLeft;
            }


            // Any other popup kind gets no corner, which makes OpenPopupInAvailableSlot throw.
            return PopupSlot.Invalid;
        }
    }
}
