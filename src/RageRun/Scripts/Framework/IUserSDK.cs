namespace LorvaTo.SDK
{
	/// <summary>
	/// An SDK that signs the user in.
	/// </summary>
	public interface IUserSDK : ISDK
	{
		void Login(SDKUserLoginCallback callback);

		void LoginPersistence(string userId, string acceccToken);
	}
}
