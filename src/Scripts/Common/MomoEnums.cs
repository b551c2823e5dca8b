/*
 * Shared enums for the client's server requests, login, shop payments, skills and game status,
 * plus the delegate type that receives a request's result.
 */
namespace LorvaTo.Client
{
	public delegate void MomoClientCallBack(MomoRequestResult result);

	public enum MomoHttpRequestType
	{
		Get = 0,
		/// <summary>
		/// GET is an alias of Get, so both names give the value 0.
		/// </summary>
		GET = Get,
		Post = 1,
	}

	public enum MomoServerResponseType
	{
		NoResponse,
		Successful,
		NetworkError,
		InternalError,
		ReturnedError,
		ServerInternalError,
		UpgradeNeeded,
	}

	public enum MomoClientFailureCause
	{
		Unknown,
		Timeout,
		NotFound,
		Exception,
	}

	public enum MomoServerType
	{
		RageRun,
		RageAPI,
		OfflineMode,
		ZcAd,
	}

	public enum MomoServerStatus
	{
		Normal,
		Maintenance,
		Shutdown,
		Busy,
		TooBusy,
	}

	public enum MomoUserLoginType
	{
		guest = 0,
		zc = 1,
	}

	public enum MomoOrderPaymentStatus
	{
		Processing,
		Completed,
		Failed,
	}

	public enum MomoOrderPaymentType
	{
		Unknown,
	}

	/// <summary>As MomoShopItem.paytype counts them (UIShop.GetSkinData writes one into the other): 0 diamonds, 1 coins.</summary>
	public enum MomoPlayerItemPaymentType
	{
		ByDiamonds = 0,
		/// <summary>
		/// Diamond and COIN are aliases of ByDiamonds and ByCoins; Both is 3.
		/// </summary>
		Diamond = ByDiamonds,
		ByCoins = 1,
		COIN = ByCoins,
		Both = 3,
	}

	/// <summary>
	/// Here coins are 1 and diamonds are 2, unlike MomoPlayerItemPaymentType, where diamonds are 0
	/// and coins are 1.
	/// </summary>
	public enum MomoPlayerSkillUpgradeType
	{
		ByCoins = 1,
		ByDiamonds = 2,
	}

	public enum MomoPlayerItemCategory
	{
		Character = 1,
		SpecialEffect = 2,
		UnlockCoins = 3,
	}

	public enum MomoPlayerSkill
	{
		Jump,
		Speed,
		SpeedReducingProps,
		StunningProps,
		GroupProps,
		BuffProps,
	}

	public enum MomoPlayerGameStatus
	{
		Playing = 0,
		Completed = 1,
		Quit = 2,
	}
}
