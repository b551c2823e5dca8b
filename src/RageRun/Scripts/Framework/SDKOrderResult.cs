namespace LorvaTo.SDK
{
	public delegate void SDKOrderCallback(SDKOrderResult result);


	/// <summary>
	/// What a billing SDK answers to an order.
	/// </summary>
	public class SDKOrderResult
	{
		public SDKOrderResult(bool isSuccessful)
		{
			this.IsSuccessful = isSuccessful;
		}

		public bool IsSuccessful { get; private set; }

		public string SDKOrderNumber { get; set; }

		public string Message { get; set; }
	}
}
