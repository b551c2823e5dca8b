namespace UI
{
	/// <summary>
	/// What a reward shown by UIItemShow is: its sprite is the base name followed by this name.
	/// </summary>
	public enum eSpriteName
	{
		None,
		Gold,
		Diamond,
		Physical,
		Exp,
	}
}
