namespace Chum2D.Data
{
	/// <summary>
	/// Touch responses for a sprite; this type only names them and applies none.
	/// </summary>
	public enum TouchType
	{
		PassThrough,
		Intercept,
		Touchable
	}
}
