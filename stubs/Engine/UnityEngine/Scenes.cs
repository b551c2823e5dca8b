// Part of the stand-in's frame loop for the race: a scene loaded additively (a map into the race) adds its objects
// to those already there, as Unity does, instead of replacing them; its objects are
// there before the Start of the objects that loaded it, as in Unity.
namespace UnityEngine
{
	public static partial class Host
	{
		internal static void LoadAdditive(string name)
		{
			if (!scenes.TryGetValue(name, out var build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: no builder is registered for it."); return; }
			build();
		}
	}
}
