using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chum2D.Data
{
	/// <summary>
	/// Plain public fields with no logic, so the content pipeline can fill them when loaded as
	/// content; nothing here checks FPS or file names.
	/// </summary>
	public class AnimationInfo
	{
		public string AnimFile;
		public float FPS;
		public LoopType Loop;
		public SpriteEffects FlipMode;
		public Vector2 InitialPos;
		public Vector2 RegPoint;
		public bool UseSpriteSheet;
		public TouchType Touchability;
	}

	public enum LoopType
	{
		Forward,
		Backward,
		PingPong,
		Loop,
		// Plays once and completes.
		LoopOnce = Forward,
		// Loops until the queued step's duration runs out, or for good when it has none.
		LoopCountdown = Loop
	}
}
