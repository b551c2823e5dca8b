// Stand-in for Unity's immediate-mode GUI and gizmos: there is no screen, so OnGUI and OnDrawGizmos are not
// called by the host; the calls are accepted and GUILayout keeps the last text it was asked to show.
namespace UnityEngine
{
	public static partial class GUI
	{
		public delegate void WindowFunction(int id);
	}

	public static partial class GUILayout
	{
		public static string LastLabel { get; private set; }
		/// <summary>
		/// Unity's GUILayout.Window may return a moved or resized rect; this stub always returns
		/// clientRect unchanged.
		/// </summary>
		public static Rect Window(int id, Rect clientRect, GUI.WindowFunction func, string text)
		{
			if (func != null) func(id);
			return clientRect;
		}
		public static void Label(string text) { LastLabel = text; }
	}

	public static partial class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
