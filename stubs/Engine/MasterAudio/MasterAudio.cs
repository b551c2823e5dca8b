// Stand-in for Dark Tonic's Master Audio: the game only names its namespace; the UI's sounds go through
// AudioSource, so nothing here plays.
namespace DarkTonic.MasterAudio
{
	public class MasterAudio : UnityEngine.MonoBehaviour
	{
	}
}
