namespace LorvaTo.SDK
{
	/// <summary>
	/// An SDK that sells the game's items.
	/// </summary>
	public interface IBillingSDK : ISDK
	{
		string GetItemCode(string name);

		void Order(string paycode, int count, string price, string appOrderNumber, string customData, SDKOrderCallback callback);
	}
}
