/*
 * Offline request channel: preparation succeeds at once, no user is remembered or logged in, and
 * every request, direct or coroutine, ends with NoResponse without waiting.
 */
using System.Collections;

using UnityEngine;

namespace LorvaTo.Client.Offline
{
	/// <summary>
	/// Request channel of the offline mode: there is no server, every request ends without a response.
	/// </summary>
	public class MomoOfflineRequestChannel : IMomoRequestChannel
	{
		public string CurrentServerId { get; set; }

		public bool HasUserRemembered { get { return false; } }

		public bool IsLoggedIn { get { return false; } }

		public bool IsPrepared { get { return true; } }

		public void ResetPreparationProgress ()
		{
		}

		public IEnumerator Prepare (MonoBehaviour component, MomoRequestResult result)
		{
			result.ServerResponse = MomoServerResponseType.Successful;
			yield break;
		}

		public void DirectRequest (MomoRequest request, MomoRequestResult result)
		{
			result.ServerResponse = MomoServerResponseType.NoResponse;
		}

		public IEnumerator Request (MomoRequest request, MomoRequestResult result)
		{
			// Only Request copies the request name into the result; DirectRequest leaves it unset.
			result.RequestName = request.RequestName;
			result.ServerResponse = MomoServerResponseType.NoResponse;
			yield break;
		}

		public MomoUser GetInitialUserData ()
		{
			// Returns null, since no user data exists offline.
			return null;
		}
	}
}
