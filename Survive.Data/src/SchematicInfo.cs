/*
 * Plain public fields describing a schematic: its type, name, animation file and slots, plus the
 * RolledSchematicObject and CompositeObject types.
 */
using System;

namespace Survive.Data
{
    public class SchematicInfo
    {
        public enum SchematicType
        {
            Tutorial_Exit = 0
        }

        public SchematicType Type;
        public string Name;
        public string AnimationFile;
        public SchematicSlotInfo[] Slots;
        public ObjectInfo.ObjectType RolledSchematicObject;
        public ObjectInfo.ObjectType CompositeObject;
    }
}
