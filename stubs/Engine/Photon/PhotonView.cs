// Stand-in for PUN's PhotonView, Photon.MonoBehaviour, PhotonPlayer, Room, PhotonStream, PhotonMessageInfo and
// PhotonStatsGui: views carry their owner and instantiation data, RPCs run on the [RPC] methods of the view's
// object, players and rooms keep their custom properties and report changes through the in-process server.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		PhotonView view;
		public PhotonView photonView
		{
			get { if (view == null || view.gameObject != gameObject) view = PhotonView.Get(this); return view; }
		}
		public PhotonView networkView { get { return photonView; } }
	}
}

public class PhotonView : UnityEngine.MonoBehaviour
{
	public int viewID;
	public int ownerId;
	public object[] instantiationData;
	public Component observed;
	public ViewSynchronization synchronization;
	public int group;

	public bool isSceneView { get { return ownerId == 0; } }
	public PhotonPlayer owner { get { return PhotonNetwork.room == null ? (ownerId == PhotonNetwork.player.ID ? PhotonNetwork.player : null) : PhotonNetwork.room.GetPlayer(ownerId); } }
	public bool isMine { get { return ownerId == PhotonNetwork.player.ID || (isSceneView && PhotonNetwork.isMasterClient); } }

	public static PhotonView Get(Component component) { return component == null ? null : component.GetComponent<PhotonView>(); }
	public static PhotonView Get(GameObject gameObj) { return gameObj == null ? null : gameObj.GetComponent<PhotonView>(); }
	public static PhotonView Find(int viewID) { return PhotonNetwork.GetView(viewID); }

	void Awake() { PhotonNetwork.RegisterView(this); }
	void OnDestroy() { PhotonNetwork.UnregisterView(this); }

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.SendRpc(this, methodName, target, null, parameters ?? new object[0]);
	}

	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		PhotonNetwork.SendRpc(this, methodName, PhotonTargets.Others, targetPlayer, parameters ?? new object[0]);
	}

	/// <summary>Runs an RPC that reached this machine on the [RPC] methods of this object's components.</summary>
	internal void ExecuteRpc(string methodName, object[] parameters, PhotonPlayer sender)
	{
		bool found = false;
		foreach (var mb in GetComponents<UnityEngine.MonoBehaviour>())
		{
			for (var t = mb.GetType(); t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
			{
				var method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == methodName && m.IsDefined(typeof(RPC), true) && Fits(m.GetParameters(), parameters));
				if (method == null) continue;
				var ps = method.GetParameters();
				var args = parameters;
				if (ps.Length == parameters.Length + 1)
				{
					args = new object[ps.Length];
					Array.Copy(parameters, args, parameters.Length);
					// The timestamp is this machine's time when the RPC runs, whereas in PUN it is
					// the server timestamp of the message that carried the RPC.
					args[parameters.Length] = new PhotonMessageInfo(sender, PhotonNetwork.time, this);
				}
				for (int i = 0; i < parameters.Length; i++) args[i] = Coerce(args[i], ps[i].ParameterType);
				try { method.Invoke(mb, args); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
				found = true;
				break;
			}
		}
		if (!found) Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [RPC](C#) or @RPC(JS) property! Args: " + string.Join(", ", parameters.Select(p => p == null ? "null" : p.GetType().Name)));
	}

	/// <summary>Photon sends an enum as its underlying number: any integral value reaches an integral or enum parameter.</summary>
	static bool Integral(Type t)
	{
		if (t.IsEnum) t = Enum.GetUnderlyingType(t);
		var c = Type.GetTypeCode(t);
		return c >= TypeCode.SByte && c <= TypeCode.UInt64;
	}

	static object Coerce(object value, Type p)
	{
		if (value == null || p.IsInstanceOfType(value) || !Integral(value.GetType()) || !Integral(p)) return value;
		var number = Convert.ChangeType(value is Enum ? Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType())) : value, p.IsEnum ? Enum.GetUnderlyingType(p) : p);
		return p.IsEnum ? Enum.ToObject(p, number) : number;
	}

	static bool Fits(ParameterInfo[] ps, object[] args)
	{
		int n = ps.Length;
		if (n == args.Length + 1 && ps[n - 1].ParameterType == typeof(PhotonMessageInfo)) n--;
		else if (n != args.Length) return false;
		for (int i = 0; i < n; i++)
		{
			if (args[i] == null) { if (ps[i].ParameterType.IsValueType) return false; continue; }
			var a = args[i].GetType();
			var p = ps[i].ParameterType;
			// An integral argument also fits an integral or enum parameter of another type and is
			// converted to it before the call, so a byte reaches an int parameter; PUN accepts
			// only the argument's own type, or an enum's underlying type.
			if (!p.IsAssignableFrom(a) && !(Integral(a) && Integral(p))) return false;
		}
		return true;
	}

	public override string ToString() { return string.Format("View ({0}) {1} (owner {2})", viewID, gameObject != null ? gameObject.name : "GO==null", ownerId); }
}

public class PhotonPlayer
{
	public int ID { get; internal set; }
	public readonly bool isLocal;
	public string name;
	public Hashtable customProperties { get; internal set; }
	internal Room room;
	/// <summary>The authentication the player connected with (the game's access token first).</summary>
	internal string authParameters;

	public PhotonPlayer(bool isLocal, int actorID, string name)
	{
		this.isLocal = isLocal;
		ID = actorID;
		this.name = name;
		customProperties = new Hashtable();
	}

	public bool isMasterClient { get { return room != null && room.MasterClient == this; } }

	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		if (propertiesToSet == null) return;
		var changed = new Hashtable();
		// Keys of any type are stored and reported; PUN drops keys that are not strings before it
		// stores and sends the properties.
		foreach (var p in propertiesToSet)
		{
			if (p.Value == null) customProperties.Remove(p.Key); else customProperties[p.Key] = p.Value;
			changed[p.Key] = p.Value;
		}
		if (room != null && PhotonNetwork.room == room)
			PhotonNetwork.Enqueue(() => PhotonNetwork.SendMonoMessage("OnPhotonPlayerPropertiesChanged", this, changed));
	}

	public override string ToString() { return string.Format("#{0:00} '{1}'", ID, name); }
}

public class Room
{
	public string name { get; internal set; }
	public int maxPlayers;
	public bool open = true;
	public bool visible = true;
	public Hashtable customProperties { get; internal set; }
	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	internal TypedLobby lobby;
	internal int lastActor;
	internal readonly PhotonServer.RoomState state = new PhotonServer.RoomState();

	internal Room(string name) { this.name = name; customProperties = new Hashtable(); }

	public int playerCount { get { return players.Count; } }
	internal PhotonPlayer MasterClient { get { return players.OrderBy(p => p.ID).FirstOrDefault(); } }
	internal PhotonPlayer GetPlayer(int id) { return players.FirstOrDefault(p => p.ID == id); }

	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		if (propertiesToSet == null) return;
		var changed = new Hashtable();
		foreach (var p in propertiesToSet)
		{
			if (p.Value == null) customProperties.Remove(p.Key); else customProperties[p.Key] = p.Value;
			changed[p.Key] = p.Value;
		}
		if (PhotonNetwork.room == this)
			PhotonNetwork.Enqueue(() => PhotonNetwork.SendMonoMessage("OnPhotonCustomRoomPropertiesChanged", changed));
	}

	public override string ToString() { return string.Format("Room: '{0}' visible: {1} open: {2} max: {3} count: {4}", name, visible, open, maxPlayers, playerCount); }
}

public class PhotonMessageInfo
{
	public readonly PhotonPlayer sender;
	public readonly double timestamp;
	public readonly PhotonView photonView;
	public PhotonMessageInfo(PhotonPlayer player, double timestamp, PhotonView view) { sender = player; this.timestamp = timestamp; photonView = view; }
}

public class PhotonStream
{
	readonly bool write;
	readonly List<object> data;
	int index;
	public PhotonStream(bool write, object[] incomingData) { this.write = write; data = incomingData == null ? new List<object>() : new List<object>(incomingData); }
	public bool isWriting { get { return write; } }
	public bool isReading { get { return !write; } }
	public int Count { get { return data.Count; } }
	public void SendNext(object obj) { if (!write) { Debug.LogError("Error: you cannot write/send to this stream as it's not writing. Did you check isWriting?"); return; } data.Add(obj); }
	public object ReceiveNext() { if (write) { Debug.LogError("Error: you cannot read this stream as it's writing. Did you check isReading?"); return null; } return data[index++]; }
	public object[] ToArray() { return data.ToArray(); }
}

/// <summary>PUN's on-screen traffic window: nothing is drawn here.</summary>
public class PhotonStatsGui : UnityEngine.MonoBehaviour
{
	public bool statsWindowOn = true;
	public bool statsOn = true;
	public bool trafficStatsOn;
}
