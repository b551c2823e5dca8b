/*
 * A room entry serialized by protobuf-net through members 1 to 11. CreationTime has no
 * ProtoMember, so it is left out of protobuf payloads. SerialNumber is excluded from .NET
 * serialization and has no ProtoMember either.
 */
using System;

namespace LorvaTo.Server.Shared
{
	[Serializable]
	[ProtoBuf.ProtoContract]
	public class GameRoom
	{
		[ProtoBuf.ProtoMember(1)]
		public string Name;
		[ProtoBuf.ProtoMember(2)]
		public string No;
		[ProtoBuf.ProtoMember(3)]
		public int CurrentPlayers;
		[ProtoBuf.ProtoMember(4)]
		public int MaxPlayers;
		[ProtoBuf.ProtoMember(5)]
		public string Map;
		[ProtoBuf.ProtoMember(6)]
		public string Title;
		[ProtoBuf.ProtoMember(7)]
		public string MasterName;
		[ProtoBuf.ProtoMember(8)]
		public GameType GameType;
		[ProtoBuf.ProtoMember(9)]
		public string Password;
		[ProtoBuf.ProtoMember(10)]
		public bool IsInRace;
		[ProtoBuf.ProtoMember(11)]
		public int Score;
	
		public DateTime CreationTime;

		[NonSerialized]
		public int SerialNumber;


		public GameRoom()
		{

		}
		public bool NeedPassword
		{
			get
			{
				// A null or empty Password means the room is open.
				return !string.IsNullOrEmpty (Password);
			}
		}
		public int Index
		{
			get
			{
				// Turns a one-based serial number into a zero-based index. For example,
				// SerialNumber 1 gives 0, and the default 0 gives -1.
				return SerialNumber - 1;
			}
		}
	}

}
