/*
 * A value type that pairs a texture with the rectangle to draw from it, the pivot used for
 * rotation, mirroring flags, and crop data for an image trimmed out of a larger frame.
 * Constructors without crop arguments use a zero crop offset and the whole texture as the pre-crop
 * size. The full constructor mirrors the crop offset on each flipped axis. This keeps the trimmed
 * region in the right place within the flipped, untrimmed frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chum2D.Graphics
{
    public struct Image
    {
        public Texture2D Texture;
        /// <summary>
        /// Region of Texture that is drawn. Its Width and Height also feed the crop-offset
        /// mirroring below.
        /// </summary>
        public Rectangle SourceRect;
        /// <summary>
        /// Pivot in source-rectangle pixels. SpriteImage subtracts it from the quad corners before
        /// transforming them.
        /// </summary>
        public Vector2 RotationPoint;
        public SpriteEffects FlipMode;
        /// <summary>
        /// Top-left of the trimmed region inside the untrimmed frame.
        /// </summary>
        public Vector2 CropOffset;
        public Vector2 PreCropSize;

        public Image(Texture2D texture)
        {
            Texture = texture;
            SourceRect = new Rectangle(0, 0, texture.Width, texture.Height);
            RotationPoint = new Vector2(texture.Width / 2f, texture.Height / 2f);
            FlipMode = SpriteEffects.None;
            CropOffset = Vector2.Zero;
            PreCropSize = new Vector2(texture.Width, texture.Height);
        }

        /// <summary>
        /// The rectangle is used as given, but the pivot and PreCropSize still come from the whole
        /// texture.
        /// </summary>
        public Image(Texture2D texture, Rectangle sourceRect)
        {
            Texture = texture;
            SourceRect = sourceRect;
            RotationPoint = new Vector2(texture.Width / 2f, texture.Height / 2f);
            FlipMode = SpriteEffects.None;
            CropOffset = Vector2.Zero;
            PreCropSize = new Vector2(texture.Width, texture.Height);
        }

        public Image(Texture2D texture, Vector2 rotationPoint, SpriteEffects flipMode)
        {
            Texture = texture;
            SourceRect = new Rectangle(0, 0, texture.Width, texture.Height);
            RotationPoint = rotationPoint;
            FlipMode = flipMode;
            CropOffset = Vector2.Zero;
            PreCropSize = new Vector2(texture.Width, texture.Height);
        }

        public Image(Texture2D texture, Rectangle sourceRect, Vector2 rotationPoint, SpriteEffects flipMode)
        {
            Texture = texture;
            SourceRect = sourceRect;
            RotationPoint = rotationPoint;
            FlipMode = flipMode;
            CropOffset = Vector2.Zero;
            PreCropSize = new Vector2(texture.Width, texture.Height);
        }

        public Image(Texture2D texture, Rectangle sourceRect, Vector2 rotationPoint, SpriteEffects flipMode, Vector2 cropOffset, Vector2 preCropSize)
        {
            Texture = texture;
            SourceRect = sourceRect;
            RotationPoint = rotationPoint;
            FlipMode = flipMode;
            CropOffset = cropOffset;
            PreCropSize = preCropSize;

            // Example: preCropSize.X 100, cropOffset.X 10, width 30 gives 100 - (10 + 30) = 60.
            // A combined flag value mirrors both.
            if ((FlipMode & SpriteEffects.FlipHorizontally) != 0)
                CropOffset.X = preCropSize.X - (cropOffset.X + sourceRect.Width);

            // Same rule on the vertical axis, using heights instead of widths.
            if ((FlipMode & SpriteEffects.FlipVertically) != 0)
                CropOffset.Y = preCropSize.Y - (cropOffset.Y + sourceRect.Height);
        }

    }
}
