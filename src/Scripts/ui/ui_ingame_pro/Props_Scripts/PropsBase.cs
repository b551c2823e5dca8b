/*
 * Abstract base for active props. Load stores the source player, calls the subclass's
 * SelectTargets, and returns true only when that call left a non-empty TargetPlayers. Subclasses
 * usually fill TargetPlayers with one of the protected Select helpers. ApplyEffect and the
 * HitAnimation overloads then act on each target. The helpers that filter lists share one static
 * tempList under a lock and copy it with ToArray, so every TargetPlayers array is the prop's own.
 * SourcePlayer must be set before any helper runs, because group and rank checks read it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LorvaTo.Server.Shared;

namespace LorvaTo.Ragerun
{
	public abstract class PropsBase : IProps
	{

        public virtual void ResetAnimation(PlayerController player)
        {

        }

		public abstract PropsType Type {get;}

        public abstract void SelectTargets(IList<PlayerController> allPlayers);

        public abstract void Release();

        public abstract void ApplyEffect(PlayerController target);

        public PlayerController SourcePlayer { get; protected set; }

        /// <summary>
        /// May be null or empty after selection. Load treats both as no target.
        /// </summary>
        public PlayerController[] TargetPlayers { get; protected set; }
        public bool IsTargetLocked { get; protected set; }

        internal float EffectiveTime { get; set; }

        public bool Load(PlayerController source)
        {
            SourcePlayer = source;
            // Cleared before selection, so a failed Load never reports a lock from an earlier
            // call.
            IsTargetLocked = false;
            SelectTargets(source.GetAllPlayers());
            if (TargetPlayers != null && TargetPlayers.Length > 0)
                IsTargetLocked = true;
            return IsTargetLocked;
        }

        public void SetSourcePlayer(PlayerController source)
        {
            SourcePlayer = source;
        }

        protected void SelectMyself(IList<PlayerController> allPlayers)
        {
            // Ignores allPlayers and targets only the source, even if it has finished.
            TargetPlayers = new PlayerController[1];
            TargetPlayers[0] = SourcePlayer;
        }

        protected void SelectMyGroup(IList<PlayerController> allPlayers)
        {
            lock (tempList)
            {
                tempList.Clear();
                for (int i = 0; i < allPlayers.Count; i++)
                {
                    // The source is in its own group, so it is included here when it has not
                    // finished.
                    if (!allPlayers[i].IsFinished && IsMyGroup(allPlayers[i]))
                    {
                        tempList.Add(allPlayers[i]);
                    }
                }

                //**** props should be applied for all players in my group not just 1 of them ! 
            
                TargetPlayers = tempList.ToArray();
            }
        }

        protected void SelectEnemyGroup(IList<PlayerController> allPlayers)
        {
            lock (tempList)
            {
                tempList.Clear();
                for (int i = 0; i < allPlayers.Count; i++)
                {
                    // Same filter as SelectMyGroup with the group test reversed. An empty result
                    // becomes an empty array, not null.
                    if (!allPlayers[i].IsFinished && !IsMyGroup(allPlayers[i]))
                    {
                        tempList.Add(allPlayers[i]);
                    }
                }
                TargetPlayers = tempList.ToArray();
            }

        }

		protected void SelectAllExceptMyself(IList<PlayerController> allPlayers)
		{
			lock ( tempList )
			{
				tempList.Clear();
				
				for ( int i = 0 ; i < allPlayers.Count ; ++i )
				{
					// The IsMyGroup test already excludes the source, so the result matches
					// SelectEnemyGroup's.
					if ( !ReferenceEquals( allPlayers[i], SourcePlayer ) && !allPlayers[i].IsFinished && !IsMyGroup(allPlayers[i]))
					{
						tempList.Add( allPlayers[i] );
					}
				}
				
				TargetPlayers = tempList.ToArray();
			}
		}
		
		protected bool IsMyGroup(PlayerController player)
		{
			return player.Player.Group == SourcePlayer.Player.Group;
		}

        /// <summary>
        /// Finds the closest unfinished opponent ranked above the source. It writes TargetPlayers
        /// directly and does not use tempList.
        /// </summary>
        protected void SelectHigherRank(IList<PlayerController> allPlayers)
        {
            int rank = SourcePlayer.Player.Rank;
            if (rank >= 2)
            {
                TargetPlayers = new PlayerController[1];
                // For example, with the source at rank 4 the loop tests ranks 3, 2, then 1. The
                // first rank with an unfinished player from another group wins, and within that
                // rank the first such player in list order is taken.
                for (int j = rank - 1; j > 0; --j)
                {
                    bool found = false;
                    for (int i = 0; i < allPlayers.Count; ++i)
                    {
                        if (allPlayers[i].Player.Rank == j && !allPlayers[i].IsFinished && !IsMyGroup(allPlayers[i]))
                        {
                            TargetPlayers[0] = allPlayers[i];
                            found = true;
                            break;
                        }
                    }

                    if (found)
                        break;
                }

                // No match leaves slot 0 null, and it is turned into null so Load reports no
                // target. A source at rank 1 also gets null.
                if (TargetPlayers[0] == null)
                    TargetPlayers = null;
            }
            else
                TargetPlayers = null;
        }

        // In Boss mode, sometimes the player with higher rank)
        // could be the player with the same group (indeed, in the
        // same group, we don't allow player to have the different
        // rank). So here we want to find the player with the highest
        // that with different group.
        protected void SelectFirstPlace(IList<PlayerController> allPlayers)
        {
            lock (tempList)
            {
                tempList.Clear();
                const int FIRST_PLACE = 1;

                // When the source itself is first, the method does nothing and TargetPlayers keeps
                // its earlier value.
                if (SourcePlayer.Player.Rank != FIRST_PLACE)
                {
                    for (int i = 0; i < allPlayers.Count; ++i)
                    {
                        if (allPlayers[i].Player.Rank == FIRST_PLACE)
                        {
                            if (!allPlayers[i].Player.IsFinished)
                            {
                                tempList.Add(allPlayers[i]);
                            }
                            else
                            {
                                // Scanning stops at the first finished rank-1 player. Only
                                // unfinished rank-1 players listed before it are kept.
                                break;
                            }
                        }
                    }

                    if (tempList.Count == 0)
                    {
                        TargetPlayers = null;
                    }
                    else
                    {
                        TargetPlayers = tempList.ToArray();
                    }
                }
            }
        }

        protected void SelectFirstPlaceExceptMyGroup(IList<PlayerController> allPlayers)
        {
            lock (tempList)
            {
                tempList.Clear();
                const int FIRST_PLACE = 1;

                if (SourcePlayer.Player.Rank != FIRST_PLACE)
                {
                    for (int i = 0; i < allPlayers.Count; ++i)
                    {
                        if (allPlayers[i].Player.Rank == FIRST_PLACE)
                        {
                            // The scan stops at the first rank-1 player that is finished or in the
                            // source's group. Teammates sharing first place can therefore block
                            // enemies listed after them.
                            if (!allPlayers[i].Player.IsFinished && !IsMyGroup(allPlayers[i]))
                            {
                                tempList.Add(allPlayers[i]);
                            }
                            else
                            {
                                break;
                            }
                        }
                    }

                    if (tempList.Count == 0)
                    {
                        TargetPlayers = null;
                    }
                    else
                    {
                        TargetPlayers = tempList.ToArray();
                    }
                }
            }
        }

        protected void SelectFirstPlacePlayerOfOtherGroup(IList<PlayerController> allPlayers)
        {
            lock (tempList)
            {
                tempList.Clear();
                // Walks places upward from 1 and keeps the first place that yields an unfinished
                // enemy. For example, if the source is 3rd and 1st is a teammate, place 2 is tried
                // next.
                for (int cur_place = 1; cur_place <= allPlayers.Count; ++cur_place)
                {
                    if (SourcePlayer.Player.Rank == cur_place) // Should not apply onto self.
                        return;

                    // Look up the player with rank `cur_place'.
                    for (int i = 0; i < allPlayers.Count; ++i)
                    {
                        if (allPlayers[i].Player.Rank == cur_place)
                        {
                            // The other group.
                            if (!allPlayers[i].Player.IsFinished && !IsMyGroup(allPlayers[i]))
                            {
                                tempList.Add(allPlayers[i]);
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                    // Stops at the first place where some enemy was collected. Otherwise the next
                    // place is tried.
                    if (tempList.Count != 0) break;
                }

                if (tempList.Count == 0)
                {
                    TargetPlayers = null;
                }
                else
                {
                    TargetPlayers = tempList.ToArray();
                }
            }
        }        

        protected void ShowWOW(PlayerController target)
        {
            // The "wow" is shown only on the client whose own player used the prop on someone
            // else.
            if (target != null && SourcePlayer != null &&
                SourcePlayer.IsMine && !target.IsMine)
            {
                GameManager.Instance.ShowWow(target.gameObject);
            }
        }

        /// <summary>
        /// By default the effect argument is dropped, so a subclass can override either overload.
        /// </summary>
        public virtual void HitAnimation(PlayerController target, float effectiveTime, LorvaTo.Server.Shared.IPlayerEffect effect)
        {
            HitAnimation(target, effectiveTime);
        }

        public virtual void HitAnimation(PlayerController target, float effectiveTime)
        {
        }

        public void PlayPersonalBuffSound(PlayerController target)
        {
            float scale;
            if (GameManager.Instance.isPlayerInSoundRange(target, out scale))
            {
                target.Audio.PlayPersonalSound(target.Player.Character, "audio_buffState", scale);
            }

        }
        public void PlayPersonalNegativeStateSound(PlayerController target)
        {
            float scale;
            // Plays only when SourcePlayer is set, the target is within sound range, and
            // SourcePlayer.IsMyGroup is true.
            if (SourcePlayer != null && GameManager.Instance.isPlayerInSoundRange(target, out scale) && SourcePlayer.IsMyGroup)
            {
                target.Audio.PlayPersonalSound(target.Player.Character, "audio_negativeState", scale);
            }
        }


		/// <summary>
		/// One list shared by every prop instance. The lock in each helper keeps concurrent
		/// selections from mixing entries.
		/// </summary>
		private static List<PlayerController> tempList = new List<PlayerController>();
	}
}
