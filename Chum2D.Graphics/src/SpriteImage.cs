/*
 * A Sprite that draws one Image through the Renderer and hit-tests it as a transformed quad.
 * Assigning Image copies its crop offset into CropOffset. The local transform applies CropOffset
 * before scale, rotation and translation. The content constructor loads an ImageInfo asset, then
 * the texture that asset names, and attaches the sprite to the given parent.
 */
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Chum2D.Data;

namespace Chum2D.Graphics
{
    public class SpriteImage : Sprite
    {
        public SpriteImage()
        {
        }

        public SpriteImage(uint drawOrder)
            : base(drawOrder)
        {
        }

        public SpriteImage(Image image)
            : this()
        {
            Image = image;
        }

        public SpriteImage(ContentManager content, Sprite parent, string info)
            : this(content, parent, info, 0)
        {
        }

        public SpriteImage(ContentManager content, Sprite parent, string info, uint drawOrder)
            : base(parent, drawOrder)
        {
            // The texture asset name is only known after ImageInfo loads, so the two loads must
            // run in this order.
            ImageInfo imageInfo = content.Load<ImageInfo>(info);
            Texture2D texture = content.Load<Texture2D>(imageInfo.ImageFile);

            // The source is the whole texture, and the crop offset is zero. Pivot and flip mode
            // come from ImageInfo.
            Image = new Image(texture, new Rectangle(0, 0, texture.Width, texture.Height), imageInfo.RegPoint, imageInfo.FlipMode);
        }

        protected override void DrawCore(Renderer context, Color effectiveColor, ref Matrix transform)
        {
            // A property cannot be passed by ref, so the struct is copied to a local.
            Image image = Image;
            context.Draw(ref image, effectiveColor, ref transform);
        }

        protected override bool PickCore(Vector2 pickPosition, ref Matrix transform, ref Sprite pickedSprite)
        {
            bool picked = false;

            // Without a texture the sprite is never picked.
            if (Image.Texture != null)
            {
                // The quad corners run in source-rectangle pixels around the rectangle, in order
                // (0,0), (w,0), (w,h), (0,h).
                Vector2[] corner = new Vector2[4];
                corner[0] = new Vector2(0, 0);
                corner[1] = new Vector2(Image.SourceRect.Width, 0);
                corner[2] = new Vector2(Image.SourceRect.Width, Image.SourceRect.Height);
                corner[3] = new Vector2(0, Image.SourceRect.Height);

                for (int c = 0; c < 4; c++)
                {
                    corner[c] -= Image.RotationPoint;
                    corner[c] = Vector2.Transform(corner[c], transform);
                }

                for (int c = 0; c < 4; c++)
                {
                    var edge = corner[(c + 1) % 4] - corner[c];
                    var pos = pickPosition - corner[c];

                    // A negative cross product puts the point outside this edge, and a point
                    // exactly on an edge counts as inside. With an identity transform, zero pivot
                    // and a 10x5 source, picking (5,-1) gives 10 × -1 = -10 on the first edge, so
                    // it misses.
                    if ((edge.X * pos.Y) - (edge.Y * pos.X) < 0)
                    {
                        picked = false;
                        pickedSprite = null;
                        break;
                    }

                    // This is set on every pass, so it only stands if all four edges pass.
                    picked = true;
                    pickedSprite = this;
                }
            }

            return picked;
        }

        /// <summary>
        /// The crop translation comes first, so the offset is scaled and rotated with the sprite.
        /// </summary>
        protected override void GetLocalTransform(out Matrix local)
        {
            Matrix initTranslate;
            Matrix.CreateTranslation(CropOffset.X, CropOffset.Y, 0f, out initTranslate);

            Matrix initScale;
            Matrix.CreateScale(this.Scale.X, this.Scale.Y, 1f, out initScale);
            Matrix initRotate;
            Matrix.CreateRotationZ(this.Rotation, out initRotate);
            Matrix secondTranslate;
            Matrix.CreateTranslation(this.Position.X, this.Position.Y, 0f, out secondTranslate);

            local = initTranslate * initScale * initRotate * secondTranslate;
        }

        /// <summary>
        /// It can be set separately, but assigning Image again overwrites it.
        /// </summary>
        public Vector2 CropOffset { get; set; }

        public Image Image
        {
            get { return image; }
            set
            {
                image = value;
                CropOffset = image.CropOffset;
            }
        }
        private Image image;
    }
}
