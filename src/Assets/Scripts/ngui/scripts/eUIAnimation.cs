namespace UI
{
	/// <summary>
	/// What a UIAnimation moves: the scale or the position of its object.
	/// </summary>
	public enum eUIAnimation
	{
		Scale,
		Position,
	}
}
