/*
 * Plain public fields describing one scene object: its type, name and visibility, a pickup
 * position, a HUD popup animation file and its animation states. In the ObjectType enum, most
 * tutorial objects have both a Tutorial_ name and a shorter alias with the same value, so the two
 * names compare equal.
 */
using System;
using Microsoft.Xna.Framework;

namespace Survive.Data
{
    public class ObjectInfo
    {
        public enum ObjectType
        {
            /// <summary>
            /// Values 0 to 15 are set explicitly and the aliases below reuse them, so a switch
            /// cannot list an alias and its Tutorial_ name as separate cases.
            /// </summary>
            Generic = 0,
            Tutorial_Chain = 1,
            Tutorial_ShowerHead = 2,
            Tutorial_Dad = 3,
            Tutorial_DadFace = 4,
            Tutorial_Water = 5,
            /// <summary>
            /// Tutorial_WhiteMask has no alias, like Generic and Minion.
            /// </summary>
            Tutorial_WhiteMask = 6,
            Tutorial_Steam = 7,
            Tutorial_Door = 8,
            Tutorial_DoorPlate = 9,
            Tutorial_Arrow = 10,
            Tutorial_Bulb = 11,
            Tutorial_Screw01 = 12,
            Tutorial_Screw02 = 13,
            Tutorial_BulbHandleDoor = 14,
            Minion = 15,

            // The names the game code uses for the same tutorial objects.
            Chain = Tutorial_Chain,
            ShowerHead = Tutorial_ShowerHead,
            Dad = Tutorial_Dad,
            DadFace = Tutorial_DadFace,
            Water = Tutorial_Water,
            Steam = Tutorial_Steam,
            Door = Tutorial_Door,
            DoorPlate = Tutorial_DoorPlate,
            Arrow = Tutorial_Arrow,
            Bulb = Tutorial_Bulb,
            Screw01 = Tutorial_Screw01,
            Screw02 = Tutorial_Screw02,
            BulbHandleDoor = Tutorial_BulbHandleDoor,
            // The Hud's screw popup shows the first screw; the handle popup shows the
            // bulb-handle door.
            Screw = Tutorial_Screw01,
            /// <summary>
            /// Screw shares value 12 with Screw01 and Tutorial_Screw01, so Enum.ToString on that
            /// value may return any of those names.
            /// </summary>
            BulbHandle = Tutorial_BulbHandleDoor
        }

        public ObjectType Type;
        public string Name;
        public bool Visible;

        public Vector2 PickupPosition;
        public string HudPopupAnimFile;

        public Chum2D.Data.AnimationInfo[] AnimStates;
    }
}
