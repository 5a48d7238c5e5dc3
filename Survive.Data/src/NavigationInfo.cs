/*
 * Pairs a navigation image file name with a Vector2 offset.
 */
using Microsoft.Xna.Framework;

namespace Survive.Data
{
    public class NavigationInfo
    {
        public string Filename;
        public Vector2 Offset;
    }
}
