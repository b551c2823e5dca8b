namespace LorvaTo.SDK
{
	public delegate void SDKUserLoginCallback(SDKLoginResult result);


	/// <summary>
	/// What a user SDK answers to a login.
	/// </summary>
	public class SDKLoginResult
	{
		public bool IsSuccessful { get; set; }

		public string AuthorizationCode { get; set; }
	}
}
