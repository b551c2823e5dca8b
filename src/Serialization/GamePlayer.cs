/*
 * A player record that can be serialized both by protobuf-net, through numbered members 1 to 13,
 * and by .NET serialization. It can be filled from a property table keyed by MomoPlayerProperties,
 * given as either a generic dictionary or a Hashtable. IsSameId treats RoleId plus ServerId as
 * identity, and CopyFrom copies every serialized field.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace LorvaTo.Server.Shared
{
	/// <summary>
	/// The ProtoMember numbers identify the fields on the wire. Renumbering them breaks reading
	/// data encoded with the current numbers.
	/// </summary>
	[Serializable]
	[ProtoBuf.ProtoContract]
	public class GamePlayer
	{
		[ProtoBuf.ProtoMember(1)]
		public string UserId;
		[ProtoBuf.ProtoMember(2)]
		public string RoleId;
		[ProtoBuf.ProtoMember(3)]
		public string ServerId;
		[ProtoBuf.ProtoMember(4)]
		public string Name;
		[ProtoBuf.ProtoMember(5)]
		public string Level;
		[ProtoBuf.ProtoMember(6)]
		public bool IsAI;
		[ProtoBuf.ProtoMember(7)]
		public byte Position;
		[ProtoBuf.ProtoMember(8)]
		public bool IsReady;
		[ProtoBuf.ProtoMember(9)]
		public byte Group;
		[ProtoBuf.ProtoMember(10)]
		public byte StartingPosition;
        [ProtoBuf.ProtoMember(11)]
        public string Charachter;
        [ProtoBuf.ProtoMember(12)]
        public string Effect;
		[ProtoBuf.ProtoMember(13)]
		public int VIP;

		/// <summary>
		/// Has no ProtoMember and is marked NonSerialized, so after deserialization it is null and
		/// LoadData() with no argument changes nothing.
		/// </summary>
		[NonSerialized]
		private Dictionary<object, object> properties;

		public GamePlayer ()
		{

		}

		/// <summary>
		/// Keeps a reference to the table and reads it at once.
		/// </summary>
		public GamePlayer(Dictionary<object,object> table)
		{
			properties = table;
			LoadData ();
		}

		public void LoadData()
		{
			LoadData (this.properties);
		}

		/// <summary>
		/// Only keys that are present overwrite fields. Absent keys leave the current values, so a
		/// partial table updates just those fields. IsAI, IsReady, Group and StartingPosition are
		/// never read from the table.
		/// </summary>
		public void LoadData(Dictionary<object,object> table)
		{
			if (table != null)
			{
				if (table.ContainsKey(MomoPlayerProperties.RoleId))
				{
					RoleId = table [MomoPlayerProperties.RoleId].ToString();
				}
				if (table.ContainsKey(MomoPlayerProperties.Id))
				{
					UserId = table [MomoPlayerProperties.Id].ToString();
				}
				if (table.ContainsKey(MomoPlayerProperties.ServerId))
				{
					ServerId = table [MomoPlayerProperties.ServerId].ToString();
				}
				if (table.ContainsKey(MomoPlayerProperties.Name))
				{
					Name = table [MomoPlayerProperties.Name].ToString();
				}
				if (table.ContainsKey(MomoPlayerProperties.Level))
				{
					Level = table [MomoPlayerProperties.Level].ToString();
				}
				if (table.ContainsKey(MomoPlayerProperties.Position))
				{
					// An unboxing cast: the stored value must be a boxed byte. A boxed int 3, for
					// example, throws InvalidCastException.
					Position = (byte)table [MomoPlayerProperties.Position];
				}
                if (table.ContainsKey(MomoPlayerProperties.Character))
                {
                    Charachter = table[MomoPlayerProperties.Character].ToString();
                }
                if (table.ContainsKey(MomoPlayerProperties.Effects))
                {
                    Effect = table[MomoPlayerProperties.Effects].ToString();
                }
				if (table.ContainsKey(MomoPlayerProperties.VIP))
				{
					// The value must be a boxed int. Any other numeric type throws
					// InvalidCastException.
					VIP = (int)table[MomoPlayerProperties.VIP];
				}
			}
		}

        /// <summary>
        /// Mirrors the dictionary overload with the same keys and casts, for callers that hold a
        /// Hashtable.
        /// </summary>
        public void LoadData(Hashtable table)
        {
            if (table != null)
            {
                if (table.ContainsKey(MomoPlayerProperties.RoleId))
                {
                    RoleId = table[MomoPlayerProperties.RoleId].ToString();
                }
                if (table.ContainsKey(MomoPlayerProperties.Id))
                {
                    UserId = table[MomoPlayerProperties.Id].ToString();
                }
                if (table.ContainsKey(MomoPlayerProperties.ServerId))
                {
                    ServerId = table[MomoPlayerProperties.ServerId].ToString();
                }
                if (table.ContainsKey(MomoPlayerProperties.Name))
                {
                    Name = table[MomoPlayerProperties.Name].ToString();
                }
                if (table.ContainsKey(MomoPlayerProperties.Level))
                {
                    Level = table[MomoPlayerProperties.Level].ToString();
                }
                if (table.ContainsKey(MomoPlayerProperties.Position))
                {
                    // As with the dictionary overload, the value must be a boxed byte.
                    Position = (byte)table[MomoPlayerProperties.Position];
                }
                if (table.ContainsKey(MomoPlayerProperties.Character))
                {
                    Charachter = table[MomoPlayerProperties.Character].ToString();
                }
                if (table.ContainsKey(MomoPlayerProperties.Effects))
                {
                    Effect = table[MomoPlayerProperties.Effects].ToString();
                }
				if (table.ContainsKey(MomoPlayerProperties.VIP))
				{
					VIP = (int)table[MomoPlayerProperties.VIP];
				}
            }
        }

		/// <summary>
		/// UserId and Name are not compared. A null RoleId or ServerId on this instance throws. A
		/// null on the other player simply makes Equals return false.
		/// </summary>
		public bool IsSameId(GamePlayer player)
		{
			return player != null && RoleId.Equals(player.RoleId) && ServerId.Equals(player.ServerId); 
		}

		/// <summary>
		/// Copies all thirteen serialized fields but not the properties table. A null player
		/// throws.
		/// </summary>
		public void CopyFrom(GamePlayer player)
		{
			UserId = player.UserId;
			RoleId = player.RoleId;
			ServerId = player.ServerId;
			Name = player.Name;
			Level = player.Level;
			IsAI = player.IsAI;
			Position = player.Position;
			IsReady = player.IsReady;
			Group = player.Group;
			StartingPosition = player.StartingPosition;
            Charachter = player.Charachter;
            Effect = player.Effect;
			VIP = player.VIP;
		}
	}
}
