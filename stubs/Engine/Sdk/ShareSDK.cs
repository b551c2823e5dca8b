// Stand-in for the ShareSDK Unity plugin (cn.sharesdk.unity3d.ShareSDK), the component SDKTool requires:
// calls are recorded in Sdk.Recorder and nothing is shared.
using UnityEngine;

namespace cn.sharesdk.unity3d
{
	public partial class ShareSDK : MonoBehaviour
	{
		public static void close() { Sdk.Recorder.Add("ShareSDK", "close"); }
	}
}
