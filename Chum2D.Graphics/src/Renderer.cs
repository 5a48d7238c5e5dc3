using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chum2D.Graphics
{
    /// <summary>
    /// The sprite batch the sprites draw through. Begin takes the camera transform; Draw and
    /// DrawString place an image or a text at the origin of a sprite's own transform, so what is
    /// drawn lies where SpriteImage.PickCore looks for it.
    /// </summary>
    public class Renderer : SpriteBatch
    {
        public Renderer(GraphicsDevice graphicsDevice)
            : base(graphicsDevice)
        {
        }

        public void Begin(Matrix transform)
        {
            Begin(SpriteSortMode.Deferred, null, null, null, null, null, transform);
        }

        /// <summary>
        /// Draws the image's source rectangle with its RotationPoint at the transform's origin.
        /// </summary>
        public void Draw(ref Image image, Color color, ref Matrix transform)
        {
            Vector2 position, scale;
            float rotation;
            Decompose(ref transform, out position, out rotation, out scale);
            Draw(image.Texture, position, image.SourceRect, color, rotation, image.RotationPoint, scale, image.FlipMode, 0f);
        }

        /// <summary>
        /// Draws the text with the given point of it at the transform's origin.
        /// </summary>
        public void DrawString(SpriteFont font, string text, Vector2 origin, Color color, ref Matrix transform)
        {
            Vector2 position, scale;
            float rotation;
            Decompose(ref transform, out position, out rotation, out scale);
            DrawString(font, text, position, color, rotation, origin, scale, SpriteEffects.None, 0f);
        }

        /// <summary>
        /// Splits a 2D scale, rotation and translation matrix into its parts.
        /// </summary>
        private static void Decompose(ref Matrix transform, out Vector2 position, out float rotation, out Vector2 scale)
        {
            position = new Vector2(transform.M41, transform.M42);
            rotation = (float)Math.Atan2(transform.M12, transform.M11);
            scale = new Vector2(new Vector2(transform.M11, transform.M12).Length(), new Vector2(transform.M21, transform.M22).Length());
        }
    }
}
