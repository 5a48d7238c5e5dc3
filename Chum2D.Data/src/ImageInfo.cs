/*
 * Plain data holder pairing an ImageFile string with a SpriteEffects flip and RegPoint vector.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chum2D.Data
{
	public class ImageInfo
	{
		public string ImageFile;
		public SpriteEffects FlipMode;
		public Vector2 RegPoint;
	}
}
