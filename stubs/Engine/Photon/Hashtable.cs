// Stand-in for the ExitGames Photon client library's Hashtable (the table Photon sends room, player and event
// data in) and the Lite event-caching and receiver enums that RaiseEventOptions takes.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	/// <summary>Photon's Hashtable: a dictionary of objects whose indexer answers null for a missing key.</summary>
	public class Hashtable : Dictionary<object, object>
	{
		public Hashtable() { }
		public Hashtable(int capacity) : base(capacity) { }

		public new object this[object key]
		{
			get { object value; return TryGetValue(key, out value) ? value : null; }
			set { base[key] = value; }
		}

		public object Clone() { var copy = new Hashtable(); foreach (var p in this) copy[p.Key] = p.Value; return copy; }

		public override string ToString()
		{
			var parts = new List<string>();
			foreach (var p in this) parts.Add("(" + (p.Key == null ? "null" : p.Key.GetType().Name) + ")" + p.Key + "=" + p.Value);
			return "{" + string.Join(", ", parts) + "}";
		}
	}
}

namespace ExitGames.Client.Photon.Lite
{
	public enum EventCaching : byte { DoNotCache = 0, MergeCache = 1, ReplaceCache = 2, RemoveCache = 3, AddToRoomCache = 4, AddToRoomCacheGlobal = 5, RemoveFromRoomCache = 6 }
	public enum ReceiverGroup : byte { Others = 0, All = 1, MasterClient = 2 }
}
