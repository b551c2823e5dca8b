/*
 * Keeps incoming player states sorted by Time, hands them out for playback and recycles
 * PlayerState objects through a pool. Every public method locks the same syncRoot, so adds, reads
 * and pool access don't interleave across threads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace LorvaTo.Ragerun.Network
{
	public class PlayerStateBuffer
	{
		private object syncRoot = new object();
		
		/// <summary>
		/// The pool starts with this many states. When the pool is empty and the list holds at
		/// least this many, the oldest queued state is reused.
		/// </summary>
		private int maxStatesCount = 20;
		
		private LinkedList<PlayerState> list = new LinkedList<PlayerState>();
		private Stack<PlayerState> Pool;

		public PlayerStateBuffer()
		{
			Pool = new Stack<PlayerState>( maxStatesCount );
			for( int iCounter = 0; iCounter < maxStatesCount; iCounter++ )
			{
				Pool.Push( new PlayerState() );
			}
		}
		
		public PlayerState GetStateAtTime(double time)
		{
			lock (syncRoot) 
			{
				PlayerState ret = null;
				
				if(list.Count > 0)
				{
					for(LinkedListNode<PlayerState> node = list.First; node != null; node = node.Next)
					{
						// Walks from the oldest state and returns the first one at or before time
						// that is critical, or that has no successor at or before time, removing
						// it from the list. Skipped older states stay queued. With non-critical
						// times 1, 2 and 3 and time 2.5, the state at 2 is returned with Next
						// pointing to the state at 3.
						if(node.Value.Time <= time)
						{
							if(node.Value.IsCritical || node.Next == null || node.Next.Value.Time > time)
							{
								ret = node.Value;
								if(node.Next != null)
								{
									ret.Next = node.Next.Value;
								}
								list.Remove(node);
								break;
							}
						}
					}
				}
				 
				return ret;
			}
		}
		
		public void Add(PlayerState state)
		{
			lock (syncRoot)
			{	
				LinkedListNode<PlayerState> after = null;
				if(list.Count > 0)
				{
					after = list.Last;
					if(after.Value.Time > state.Time)
					{
						// Scans back from the newest state for the last one not later than the new
						// state, so states with equal times keep their arrival order. If none is
						// found, the new state goes to the front.
						while((after = after.Previous) != null)
						{
							if(after.Value.Time <= state.Time)
								break;
						}	
					}
				}

				if(after != null)
				{
					list.AddAfter(after, state);
				}
				else
				{
					list.AddFirst(state);
				}
			}
		}

		/// <summary>
		/// Gets a new state from the pool
		/// </summary>
		/// <returns></returns>
		public PlayerState GetNewState()
		{
			lock( syncRoot )
			{
				PlayerState ret = null;
				
				if( Pool.Count == 0 )
				{
					if( list.Count >= maxStatesCount )
					{						
						ret = list.First.Value;
						list.RemoveFirst();
						ret.Reset();
					}
					else
					{
						ret = new PlayerState();
					}
				}
				else
				{
					ret = Pool.Pop();
				}
				
				return ret;
			}
		}
		
		/// <summary>
		/// Sends the state back to the pool so it can be reused
		/// </summary>
		/// <param name="state">State.</param>
		public void ReturnToPool( PlayerState state )
		{
			lock( syncRoot )
			{
				// The state is stored without Reset, and GetNewState doesn't reset pooled states
				// either, so callers start with its previous values and flags.
				Pool.Push( state );
			}
		}
	}
}
