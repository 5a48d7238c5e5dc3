/*
 * Plain public fields describing one location: its type and name, a character scale range, camera
 * bounds, navigation images, and background and foreground objects.
 */
using System;

namespace Survive.Data
{
    public class LocationInfo
    {
        public enum LocationType
        {
            Tutorial = 0,
            Kitchen = 1
        }

        public LocationType Type;
        public string Name;
        // Character scalings, used for the character's current scale
        public float CharacterScaleMin;
        public float CharacterScaleMax;
        // Camera scrolling boundaries
        public float CameraBoundaryLeft;
        public float CameraBoundaryRight;
        /// <summary>
        /// Each entry pairs an image file name with a Vector2 offset.
        /// </summary>
        public NavigationInfo[] NavigationImages;

        public ObjectInfo[] BackgroundObjects;
        public ObjectInfo[] ForegroundObjects;
    }
}
