using System;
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
    /// Stores information and animations for an object
    /// This class handles drawing, animating, and positioning the current object in the proper way as well
    /// </summary>
    public class Object : ActionQueue
    {
        private Data.ObjectInfo objectInfo;

        /// <summary>
        /// Returns the name of this object
        /// </summary>
        public string Name
        {
            get { return this.objectInfo.Name; }
        }
        /// <summary>
        /// Returns what type of object this is
        /// </summary>
        public Data.ObjectInfo.ObjectType Type
        {
            get { return this.objectInfo.Type; }
        }
        /// <summary>
        /// Returns the position where the player should stand to pickup this object
        /// </summary>
        public Vector2 PickupPosition
        {
            // The character walks to this point when sent to the object with NavigateToObject.
            get { return this.objectInfo.PickupPosition; }
        }
        /// <summary>
        /// Returns the animation file used for the icon popup window
        /// </summary>
        public string HudPopupAnimFile
        {
            // The inventory item image also uses this file, so it serves as the object's icon.
            get { return this.objectInfo.HudPopupAnimFile; }
        }

        /// <summary>
        /// Parameterized Constructor for Object
        /// Sets up animations given XML data file
        /// </summary>
        /// <param name="content">Loaded ContentManager to load objectInfo from</param>
        /// <param name="parent">Parent sprite for this object</param>
        /// <param name="info">ObjectInfo containing data to set this object up</param>
        public Object( ContentManager content, Sprite parent, Data.ObjectInfo info )
            :base( content, parent, info.AnimStates )
        {
            this.objectInfo = info;
        }
    }
}
