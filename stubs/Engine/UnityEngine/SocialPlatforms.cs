// Stand-in for Unity's UnityEngine.SocialPlatforms: no game service is signed in.
namespace UnityEngine.SocialPlatforms
{
	/// <summary>
	/// Unity's ILocalUser gets userName from IUserProfile and also declares Authenticate, friends
	/// and underage; this stub has only these two.
	/// </summary>
	public interface ILocalUser
	{
		string userName { get; }
		bool authenticated { get; }
	}
}
