namespace Chum2D.Data
{
	/// <summary>
	/// Touch responses for a sprite; this type only names them and applies none.
	/// </summary>
	public enum TouchType
	{
		PassThrough,
		Intercept,
		Touchable,
		// Touchable, but not a drop target: over it the pointer stays Normal instead of Use.
		TouchWithoutDrop
	}
}
