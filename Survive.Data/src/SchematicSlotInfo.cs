/*
 * Pairs the object type a schematic slot accepts with its Rectangle bounds.
 */
using Microsoft.Xna.Framework;

namespace Survive.Data
{
    public class SchematicSlotInfo
    {
        public ObjectInfo.ObjectType InputObject;
        public Rectangle Bounds;
    }
}
