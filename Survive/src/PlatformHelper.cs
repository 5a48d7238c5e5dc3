/*
 * Static helpers that return their argument unchanged: a vector, a rectangle or a content asset
 * name.
 */
using Microsoft.Xna.Framework;
using Chum2D;

namespace Survive
{
    public struct PlatformHelper
    {
        public static Vector2 ResCorrectVector2(Vector2 vector)
        {
            return vector;
        }

        public static Rectangle ResCorrectRectangle(Rectangle rectangle)
        {
            return rectangle;
        }

        public static string GetContentName(string prefix)
        {
            return prefix;
        }
    }
}
