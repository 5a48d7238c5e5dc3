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
		Multi,

		// Other names the code uses for the same responses: Sprite.Pick enters only Enabled or
		// Multi, so every touchable name is one of those two.
		Disabled = PassThrough,
		None = PassThrough,
		Untouchable = PassThrough,
		Enabled = Touchable,
		Children = Touchable,
		TouchAndDrop = Touchable,
		TouchesBegan = Touchable,
		EndOnly = Touchable,
		TouchWithoutDrop = Multi
	}
}
