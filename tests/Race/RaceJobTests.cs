using System.Linq;
using LorvaTo.Server.Shared;
using UnityEngine;
using Xunit;

namespace RageRun.Tests.Race
{
	/// <summary>The race's jobs in the frame loop, through GameManager, StartRace, PlayerSpawner and PlayerController.</summary>
	public class RaceJobTests
	{
		public RaceJobTests() { Host.Reset(); RaceWorld.WithPropsBox = true; RaceWorld.BoxProps = null; RaceWorld.FinishX = 120f; }

		static PlayerController Bot(int i) { return GameManager.Instance.Players.First(p => p.Id == "__bot__" + i); }

		/// <summary>Starts a race whose box gives the props, and runs my player through the box.</summary>
		static void PickUp(PropsType props, int aiCount)
		{
			RaceWorld.BoxProps = props;
			RaceWorld.Load(aiCount);
			StartTheRace();
			Assert.True(Host.RunUntil(() => Me.HasPropsInSlot1, 200), Log());
			Assert.Equal(props, Me.PropsInSlot1);
		}

		static void Fire()
		{
			GameObject.Find("ButtonProps1").GetComponent<tk2dUIItem>().Press();
			Host.RunFrames(1);
			Assert.False(Me.HasProps, Log());
		}

		internal static string Log()
		{
			return string.Join("\n", Debug.Lines.Where(l => l.StartsWith("E")).Distinct().Take(6));
		}

		static PlayerController Me { get { return GameManager.Instance.MyPlayer; } }

		static void StartTheRace()
		{
			Assert.True(Host.RunUntil(() => GameManager.Instance != null && GameManager.Instance.IsGameStarted, 300), Log());
			Assert.True(Host.RunUntil(() => Me.IsStarted, 300), Log());
		}

		[Fact]
		public void PlayersSpawnCountDownAndStart()
		{
			RaceWorld.Load(3);
			var game = GameManager.Instance;
			Assert.NotNull(game);
			Assert.True(Host.RunUntil(() => game.Players.Count == 4, 100), "players: " + game.Players.Count + "\n" + string.Join("\n", Debug.Lines.Where(l => l.StartsWith("E"))));
			Assert.Equal(3, game.Players.Count(p => p.IsAI));
			Assert.True(Me.IsMine);
			StartTheRace();
			Assert.True(game.Players.All(p => p.IsStarted), Log());
		}
	
		[Fact]
		public void PlayersRunOnTheFloorAndJump()
		{
			RaceWorld.Load(0);
			StartTheRace();
			float x0 = Me.transform.position.x;
			Host.RunSeconds(1f);
			Assert.True(Me.transform.position.x > x0 + 5f, "x " + Me.transform.position.x + Log());
			Assert.True(Me.IsGrounded);
			Assert.Equal(0f, Me.transform.position.y, 1);
			GameObject.Find("ButtonJump").GetComponent<tk2dUIItem>().Press();
			Host.RunFrames(3);
			Assert.True(Me.transform.position.y > 0.5f, "y " + Me.transform.position.y);
			Assert.False(Me.IsGrounded);
			Assert.True(Host.RunUntil(() => Me.IsGrounded, 120));
			Assert.Equal(0f, Me.transform.position.y, 1);
		}

		[Fact]
		public void APlayerPicksUpAPropsFromABox()
		{
			RaceWorld.Load(0);
			StartTheRace();
			Assert.False(Me.HasProps);
			Assert.True(Host.RunUntil(() => Me.HasPropsInSlot1, 200), "x " + Me.transform.position.x + Log());
			Assert.True(Me.PropsInSlot1 <= PropsType.PipeSender || Me.PropsInSlot1 >= PropsType.GroupBubble);
		}
	
		[Fact]
		public void AThunderStunsTheOtherPlayersForItsTime()
		{
			PickUp(PropsType.Thunder, 1);
			var bot = Bot(0);
			Fire();
			Assert.True(bot.IsStunned, "props " + bot.Player.PlayerProps.Count + " shield " + bot.IsShielded + " x " + bot.transform.position.x + " me " + Me.transform.position.x + Log());
			Assert.False(Me.IsStunned);
			Assert.True(Host.RunUntil(() => !bot.IsStunned, 120), Log());
		}
	
		[Fact]
		public void LiveRankingFollowsPosition()
		{
			RaceWorld.FinishX = 1000f;
			RaceWorld.Load(3);
			StartTheRace();
			for (int i = 0; i < 4; i++)
			{
				Host.RunSeconds(0.5f);
				var byPosition = GameManager.Instance.Players.OrderByDescending(p => p.transform.position.x).ToList();
				if (byPosition[0].transform.position.x - byPosition[1].transform.position.x < 0.01f) continue;
				Assert.True(1 == byPosition[0].Player.Rank, string.Join(", ", byPosition.Select(p => p.Id + "@" + p.transform.position.x + "#" + p.Player.Rank)));
				Assert.True(GameManager.Instance.PlayerRanks.Select(p => p.Rank).SequenceEqual(new[] { 1, 2, 3, 4 }), string.Join(", ", GameManager.Instance.PlayerRanks.Select(p => p.Id + "#" + p.Rank)));
			}
			// a stunned leader falls behind and the ranks follow
			var leader = GameManager.Instance.Players.First(p => p.Player.Rank == 1);
			leader.Stun(3f);
			Host.RunSeconds(2f);
			Assert.NotEqual(1, leader.Player.Rank);
			var first = GameManager.Instance.Players.OrderByDescending(p => p.transform.position.x).First();
			Assert.True(1 == first.Player.Rank, string.Join(", ", GameManager.Instance.Players.Select(p => p.Id + "@" + p.transform.position.x + "#" + p.Player.Rank + (p.IsFinished ? "F" : ""))) + Log());
		}

		[Fact]
		public void CrossingTheFinishRanksThePlayerAndTheRaceEndsWithTheRanks()
		{
			RaceWorld.WithPropsBox = false;
			RaceWorld.Load(1);
			StartTheRace();
			Assert.True(Host.RunUntil(() => Me.IsFinished, 600), "x " + Me.transform.position.x + Log());
			Assert.True(Me.transform.position.x >= RaceWorld.FinishX - 1f);
			Assert.True(Me.Player.IsRanked);
			int myRank = Me.Player.Rank;
			Assert.True(Host.RunUntil(() => Global.Ranks.Count == 2, 900), Log());
			Assert.Equal(myRank, Global.Ranks.First(p => p.Id == RaceWorld.MyId).Rank);
			Assert.Equal(new[] { 1, 2 }, Global.Ranks.Select(p => p.Rank).ToArray());
			Assert.True(Host.RunUntil(() => Host.LoadedScene == "Rank", 100), Log());
		}
	}
}
