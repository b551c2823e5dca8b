/*
 * Tests for Player.Sort, which reorders the given list in place. Each test builds players with
 * Runner, marks some as finished or gone, sorts, then checks the order of ids.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace RageRun.Tests.Race
{
	/// <summary>Player.Sort: finished players by their rank, then the others by how far they have run.</summary>
	public class RankingTests
	{
		/// <summary>
		/// xUnit creates a new instance for every test, so Host.Reset runs before each one.
		/// </summary>
		public RankingTests() { Host.Reset(); }

		/// <summary>
		/// Only x is set, and the sort reads it as how far a player has run.
		/// </summary>
		static Player Runner(string id, float x)
		{
			var p = new Player { Id = id, PlayerName = id };
			var go = new GameObject("_player_" + id);
			go.transform.position = new Vector3(x, 0f, 0f);
			p.SetGameObject(go);
			return p;
		}

		[Fact]
		public void FinishedPlayersComeFirstByRankThenTheFarthestRunner()
		{
			var slow = Runner("slow", 10f);
			var fast = Runner("fast", 50f);
			var second = Runner("second", 100f);
			var first = Runner("first", 90f);
			// At x 100, second is farther than first at 90, yet rank 2 still follows rank 1.
			second.SetRank(2); second.FinishRace(30f);
			first.SetRank(1); first.FinishRace(28f);
			var ranks = new List<Player> { slow, fast, second, first };
			Player.Sort(ranks);
			Assert.Equal(new[] { "first", "second", "fast", "slow" }, ranks.ConvertAll(p => p.Id).ToArray());
		}

		[Fact]
		public void RunnersSwapPlacesAsTheyOvertakeAndLeaversGoLast()
		{
			var a = Runner("a", 20f);
			var b = Runner("b", 10f);
			var gone = Runner("gone", 80f);
			// At x 80, gone is the farthest runner, but HasLeftGame puts it after everyone.
			gone.HasLeftGame = true;
			var ranks = new List<Player> { gone, b, a };
			Player.Sort(ranks);
			Assert.Equal(new[] { "a", "b", "gone" }, ranks.ConvertAll(p => p.Id).ToArray());
			// b moves to 30 and passes a at 20, so sorting the same list again shows the sort
			// reads positions on each call.
			b.GameObject.transform.position = new Vector3(30f, 0f, 0f);
			Player.Sort(ranks);
			Assert.Equal(new[] { "b", "a", "gone" }, ranks.ConvertAll(p => p.Id).ToArray());
		}
	}
}
