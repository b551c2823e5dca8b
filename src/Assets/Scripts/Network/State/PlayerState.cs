/*
 * Holds one timestamped snapshot of a player's networked state. Every property setter also sets a
 * matching Is…Set flag, so readers can tell which fields this snapshot actually carried, even when
 * a value equals its default. Reset clears the values and flags for reuse. PlayerStateBuffer pools
 * these objects, orders them by Time and links each returned state to its successor through Next.
 */
using UnityEngine;
using System.Text;
using LorvaTo.Server.Shared;

namespace LorvaTo.Ragerun.Network
{
	public class PlayerState
	{
		/// <summary>
		/// The constructor is internal, so instances are created within the assembly, for example
		/// by PlayerStateBuffer's pool.
		/// </summary>
		internal PlayerState()
		{
			Reset();
		}

		/// <summary>
		/// Timestamp used by PlayerStateBuffer to order states and match them against a requested
		/// time. It has no Is…Set flag.
		/// </summary>
		public double Time;
		
		private Vector3 _Position;
		public Vector3 Position
		{
			get { return _Position; }
			set	
			{
				_Position = value;
				IsPositionSet = true;
			}
		}
		public bool IsPositionSet { get; private set; }

		private Vector3 _TargetPosition;
		public Vector3 TargetPosition
		{
			get { return _TargetPosition; }
			set
			{
				_TargetPosition = value;
				IsTargetPositionSet = true;
			}
		}
		public bool IsTargetPositionSet { get; private set; }
		
		private Vector2 _Velocity;
		public Vector2 Velocity
		{
			get { return _Velocity; }
			set
			{
				_Velocity = value;
				IsVelocitySet = true;
			}
		}
		public bool IsVelocitySet { get; private set; }

		private PropsType _Props;
		public PropsType Props
		{
			get { return _Props; }
			set
			{
				_Props = value;
				IsPropsSet = true;
			}
		}
		public bool IsPropsSet { get; private set; }

		private PlayerEffectType _Effect;
		public PlayerEffectType Effect
		{
			get { return _Effect; }
			set
			{
				_Effect = value;
				IsEffectSet = true;
			}
		}
		public bool IsEffectSet { get; private set; }

		private float _EffectTime;
		
		public float EffectTime
		{
			get { return _EffectTime; }
			set
			{
				_EffectTime = value;
				IsEffectTimeSet = true;
			}
		}
		public bool IsEffectTimeSet { get; private set; }

		private int _PlatformId;
		public int PlatformId
		{
			get { return _PlatformId; }
			set
			{
				_PlatformId = value;
				IsPlatformIdSet = true;
			}
		}
		public bool IsPlatformIdSet { get; private set; }

		private string _SourcePlayerId;
		public string SourcePlayerId
		{
			get { return _SourcePlayerId; }
			set
			{
				_SourcePlayerId = value;
				IsSourcePlayerIdSet = true;
			}
		}
		public bool IsSourcePlayerIdSet { get; private set; }

		private string _TargetPlayerId;
		public string TargetPlayerId
		{
			get { return _TargetPlayerId; }
			set
			{
				_TargetPlayerId = value;
				IsTargetPlayerIdSet = true;
			}
		}
		public bool IsTargetPlayerIdSet { get; private set; }

		private Vector3 _Rotation;
		public Vector3 Rotation
		{
			get { return _Rotation; }
			set
			{
				_Rotation = value;
				IsRotationSet = true;
			}
		}
		public bool IsRotationSet { get; private set; }

		private PlayerAction _Action;
		public PlayerAction Action
		{
			get { return _Action; }
			set
			{
				_Action = value;
				IsActionSet = true;
			}
		}
		public bool IsActionSet { get; private set; }

		/// <summary>
		/// Gets a value indicating whether this <see cref="LorvaTo.Ragerun.Network.PlayerState"/> is critical. 
		/// </summary>
		public bool IsCritical
		{
			get
			{
				// A state is critical when an effect was assigned or the action is anything other
				// than Move. PlayerStateBuffer.GetStateAtTime hands out such a state before any
				// later one.
				return IsEffectSet || _Action != PlayerAction.Move;
			}
		}

		/// <summary>
		/// Set by PlayerStateBuffer.GetStateAtTime to the state queued after this one, if there is
		/// one. Reset clears it.
		/// </summary>
		public PlayerState Next { get; internal set; }
		
		public void Reset()
		{
			Time = 0;

			_Position = Vector3.zero;
			IsPositionSet = false;
			
			_TargetPosition = Vector3.zero;
			IsTargetPositionSet = false;

			_Velocity = Vector2.zero;
			IsVelocitySet = false;
			
			_Rotation = Vector3.zero;
			IsRotationSet = false;
			
			_Props = default(PropsType);
			IsPropsSet = false;
			
			IsEffectSet = false;

			_EffectTime = 0f;
			IsEffectTimeSet = false;

			_PlatformId = 0;
			IsPlatformIdSet = false;
			
			// This goes through the setter, which sets the flag, so the flag has to be cleared
			// after it.
			SourcePlayerId = null;
			IsSourcePlayerIdSet = false;
			
			_TargetPlayerId = null;
			IsTargetPlayerIdSet = false;

			// Action returns to Move, so a reset state isn't critical.
			_Action = PlayerAction.Move;
			IsActionSet = false;

			// Dropping the link stops a pooled state from holding on to another state.
			Next = null;
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			// Builds diagnostic text of the field values. Time and most of the Is…Set flags aren't
			// included.
			sb.Append("[PlayerState: Position=").Append(Position)
				.Append( ",IsPositionSet=").Append(IsPositionSet)
				.Append( ",TargetPosition=").Append(TargetPosition)
				.Append( ",Velocity=").Append(Velocity)
				.Append( ",Props=").Append(Props)
				.Append( ",Effect=").Append(Effect)
				.Append( ",EffectTime=").Append(EffectTime)
				.Append( ",PlatformId=").Append(PlatformId)
				.Append( ",SourcePlayerId=").Append(SourcePlayerId)
				.Append( ",TargetPlayerId=").Append(TargetPlayerId)
				.Append( ",Rotation=").Append(Rotation)
				.Append( ",Action=").Append(Action)
				.Append( ",IsCritical=").Append(IsCritical);
			return sb.ToString();
		}
	}
}
