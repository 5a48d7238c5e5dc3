namespace Chum2D.Graphics
{
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Content;
	using Microsoft.Xna.Framework.Graphics;
	using Chum2D.Data;
	
	/// <summary>
	/// Defines the possible horiztonal text alignments.
	/// </summary>
	public enum TextHorizontalAlignment
	{
		/// <summary>
		/// The text is aligned to the center.
		/// </summary>
		Center = 0,
		
		/// <summary>
		/// The text is aligned to the left side.
		/// </summary>
		Left,
		
		/// <summary>
		/// The text is aligned to the right side.
		/// </summary>
		Right,
	}
	
	/// <summary>
	/// Defines the possible vertical text alignments.
	/// </summary>
	public enum TextVerticalAlignment
	{
		/// <summary>
		/// The text is aligned to the center.
		/// </summary>
		Center = 0,
		
		/// <summary>
		/// The text is aligned to the top.
		/// </summary>
		Top,
		
		/// <summary>
		/// The text is aligned to the bottom.
		/// </summary>
		Bottom,
	}
}
