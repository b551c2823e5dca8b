// Stand-in for Unity's Font asset: a named asset that ResourceLoader hands to the UI. Nothing is drawn.
namespace UnityEngine
{
	public partial class Font : Object { }
}
