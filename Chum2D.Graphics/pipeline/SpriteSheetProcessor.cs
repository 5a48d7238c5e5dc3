using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;

namespace Chum2D.Graphics.Pipeline
{
    /// <summary>
    /// Build-time form of Chum2D.Graphics.SpriteSheet.
    /// </summary>
    public class SpriteSheetContent
    {
        public TextureContent Texture;
        public List<Rectangle> SourceRectangles = new List<Rectangle>();
        public List<Vector2> CropOffsets = new List<Vector2>();
        public List<Vector2> PreCropSizes = new List<Vector2>();
    }

    /// <summary>
    /// Makes a sprite sheet from an image of FrameCount equal frames laid left to right. Each
    /// frame is trimmed to the pixels that are not fully transparent; the trimmed rectangle is its
    /// source rectangle in the texture, its corner within the frame its crop offset, and the
    /// frame's full size its pre-crop size.
    /// </summary>
    [ContentProcessor(DisplayName = "Sprite Sheet - Chum2D")]
    public class SpriteSheetProcessor : ContentProcessor<TextureContent, SpriteSheetContent>
    {
        [DefaultValue(1)]
        public int FrameCount { get; set; } = 1;

        public override SpriteSheetContent Process(TextureContent input, ContentProcessorContext context)
        {
            input.ConvertBitmapType(typeof(PixelBitmapContent<Color>));
            PixelBitmapContent<Color> bitmap = (PixelBitmapContent<Color>)input.Faces[0][0];

            SpriteSheetContent sheet = new SpriteSheetContent();
            int frameWidth = bitmap.Width / FrameCount;

            for (int frame = 0; frame < FrameCount; frame++)
            {
                int left = frameWidth, top = bitmap.Height, right = -1, bottom = -1;

                for (int y = 0; y < bitmap.Height; y++)
                {
                    for (int x = 0; x < frameWidth; x++)
                    {
                        if (bitmap.GetPixel(frame * frameWidth + x, y).A != 0)
                        {
                            left = MathHelper.Min(left, x);
                            right = MathHelper.Max(right, x);
                            top = MathHelper.Min(top, y);
                            bottom = MathHelper.Max(bottom, y);
                        }
                    }
                }

                // A frame with nothing in it keeps one pixel, so every frame can be drawn.
                if (right < 0)
                {
                    left = right = top = bottom = 0;
                }

                sheet.SourceRectangles.Add(new Rectangle(frame * frameWidth + left, top, right - left + 1, bottom - top + 1));
                sheet.CropOffsets.Add(new Vector2(left, top));
                sheet.PreCropSizes.Add(new Vector2(frameWidth, bitmap.Height));
            }

            sheet.Texture = context.Convert<TextureContent, TextureContent>(input, nameof(TextureProcessor));
            return sheet;
        }
    }

    [ContentTypeWriter]
    public class SpriteSheetWriter : ContentTypeWriter<SpriteSheetContent>
    {
        protected override void Write(ContentWriter output, SpriteSheetContent value)
        {
            output.WriteObject(value.Texture);
            output.Write(value.SourceRectangles.Count);
            for (int i = 0; i < value.SourceRectangles.Count; i++)
            {
                Rectangle r = value.SourceRectangles[i];
                output.Write(r.X);
                output.Write(r.Y);
                output.Write(r.Width);
                output.Write(r.Height);
                output.Write(value.CropOffsets[i]);
                output.Write(value.PreCropSizes[i]);
            }
        }

        public override string GetRuntimeType(TargetPlatform targetPlatform)
        {
            return "Chum2D.Graphics.SpriteSheet, Chum2D.Graphics";
        }

        public override string GetRuntimeReader(TargetPlatform targetPlatform)
        {
            return "Chum2D.Graphics.SpriteSheet+Reader, Chum2D.Graphics";
        }
    }
}
