using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Chum2D.Graphics
{
    /// <summary>
    /// One texture holding the frames of an animation. Each frame was trimmed of its empty border
    /// when the content was built: its source rectangle, where it sat in its original frame (crop
    /// offset) and the original frame's size are kept.
    /// </summary>
    public class SpriteSheet
    {
        private readonly List<Rectangle> sourceRectangles = new List<Rectangle>();
        private readonly List<Vector2> cropOffsets = new List<Vector2>();
        private readonly List<Vector2> preCropSizes = new List<Vector2>();

        public Texture2D Texture { get; private set; }

        public int NumberOfSprites
        {
            get { return sourceRectangles.Count; }
        }

        public Rectangle SourceRectangle(int index)
        {
            return sourceRectangles[index];
        }

        public Vector2 CropOffset(int index)
        {
            return cropOffsets[index];
        }

        public Vector2 PreCropSize(int index)
        {
            return preCropSizes[index];
        }

        /// <summary>
        /// Reads what the content pipeline's sprite-sheet writer wrote: the texture, the frame
        /// count, then per frame its source rectangle, crop offset and original size.
        /// </summary>
        internal class Reader : ContentTypeReader<SpriteSheet>
        {
            protected override SpriteSheet Read(ContentReader input, SpriteSheet existingInstance)
            {
                SpriteSheet sheet = new SpriteSheet();
                sheet.Texture = input.ReadObject<Texture2D>();

                int count = input.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    sheet.sourceRectangles.Add(new Rectangle(input.ReadInt32(), input.ReadInt32(), input.ReadInt32(), input.ReadInt32()));
                    sheet.cropOffsets.Add(input.ReadVector2());
                    sheet.preCropSizes.Add(input.ReadVector2());
                }

                return sheet;
            }
        }
    }
}
