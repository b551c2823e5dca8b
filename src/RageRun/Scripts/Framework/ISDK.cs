namespace LorvaTo.SDK
{
	/// <summary>
	/// The SDKs the game can be built with.
	/// </summary>
	public enum SDKType
	{
		MM,
		SDK360,
		UnicomSDK,
		TelecomSDK,
		AppStore
	}


	/// <summary>
	/// Common interface of all SDK wrappers.
	/// </summary>
	public interface ISDK
	{
		SDKType Type { get; }
	}
}
