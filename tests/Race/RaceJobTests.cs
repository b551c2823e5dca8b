/*
 * Drives the race frame by frame through the test host: each fact sets RaceWorld's static map
 * options, calls RaceWorld.Load to build the room and load the Race scene, waits for the start,
 * then acts through the UI buttons or the player controllers and polls game state with
 * Host.RunUntil under a limit. Shared helpers find players, pick up and fire props, and gather
 * logged error lines for assertion messages. Two facts instead sign in and go through the menu
 * screens with SignedIn. Because RaceWorld's options are static, they must all be set before Load,
 * and the constructor puts them back before each fact.
 */
using System.Linq;
using LorvaTo.Client;
using LorvaTo.Ragerun;
using LorvaTo.Server.Shared;
using UnityEngine;
using Xunit;

namespace RageRun.Tests.Race
{
	/// <summary>The race's jobs in the frame loop, through GameManager, StartRace, PlayerSpawner and PlayerController.</summary>
	public class RaceJobTests
	{
		/// <summary>
		/// xUnit builds a new instance for each fact, so this runs before every test: Host.Reset
		/// clears the host, and every RaceWorld option a test may change returns to its default.
		/// Without this, an earlier test's wall, strip, mechanism, skill or AI level would be built
		/// into the next test's map, since BuildMap and LoadPropsTable read these statics.
		/// </summary>
		public RaceJobTests() { Host.Reset(); RaceWorld.WithPropsBox = true; RaceWorld.BoxProps = null; RaceWorld.FinishX = 120f; RaceWorld.SlowStripX = null; RaceWorld.WallX = null; RaceWorld.MySkill = null; RaceWorld.MechanismX = 30f; RaceWorld.BotLevel = GameDifficulty.Idot; RaceWorld.Mechanism = null; }

		/// <summary>
		/// Matches the Id that RaceWorld.Bot gives AI player i, so Bot(0) is the first AI added by
		/// Load. First throws if no such player exists, for example when the race was loaded with
		/// fewer AIs than i + 1.
		/// </summary>
		static PlayerController Bot(int i) { return GameManager.Instance.Players.First(p => p.Id == "__bot__" + i); }

		/// <summary>Starts a race whose box gives the props, and runs my player through the box.</summary>
		static void PickUp(PropsType props, int aiCount)
		{
			// Set before Load because BuildMap reads it while the map scene is built, making the
			// box give only this props.
			RaceWorld.BoxProps = props;
			RaceWorld.Load(aiCount);
			StartTheRace();
			// The box sits at PropsBoxX on the way, so my player reaches it just by running; the
			// wait fails with the logged errors if the slot stays empty.
			Assert.True(Host.RunUntil(() => Me.HasPropsInSlot1, 200), Log());
			Assert.Equal(props, Me.PropsInSlot1);
		}

		static void Fire()
		{
			// One frame after the press is enough for the props to be used; an empty hand
			// afterwards shows the button really fired it rather than being ignored.
			GameObject.Find("ButtonProps1").GetComponent<tk2dUIItem>().Press();
			Host.RunFrames(1);
			Assert.False(Me.HasProps, Log());
		}

		internal static string Log()
		{
			// Keeps only logged lines starting with "E", without repeats, at most six, one per
			// line. Tests pass it as an assertion message, and Assert.Equal("", Log()) checks that
			// no such line was logged at all.
			return string.Join("\n", Debug.Lines.Where(l => l.StartsWith("E")).Distinct().Take(6));
		}

		static PlayerController Me { get { return GameManager.Instance.MyPlayer; } }

		static void StartTheRace()
		{
			// GameManager.Instance is only there once the Race scene is built, so it is tested for
			// null before IsGameStarted; my own player's start is awaited separately because the
			// game can start before each player does.
			Assert.True(Host.RunUntil(() => GameManager.Instance != null && GameManager.Instance.IsGameStarted, 300), Log());
			Assert.True(Host.RunUntil(() => Me.IsStarted, 300), Log());
		}

		[Fact]
		public void PlayersSpawnCountDownAndStart()
		{
			// Three AIs plus my player makes four, which the next wait expects.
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
		public void AHellAIStartsWithItsCharactersTopStarBuff()
		{
			// With BotLevel set before Load, RaceWorld.Bot gives the AI this level; the box is
			// left out so no props can add or remove a buff during the check.
			RaceWorld.BotLevel = GameDifficulty.Hell;
			RaceWorld.WithPropsBox = false;
			RaceWorld.Load(1);
			StartTheRace();
			Assert.True(Host.RunUntil(() => Bot(0).IsStarted, 30), Log());
			// The AI's flag is read through ScreenKit.Get by the member name IsPlayerHasBuff; my
			// player, at no such level, must have it unset.
			Assert.True(RageRun.Tests.Screens.ScreenKit.Get<bool>(Bot(0), "IsPlayerHasBuff"));
			Assert.False(RageRun.Tests.Screens.ScreenKit.Get<bool>(Me, "IsPlayerHasBuff"));
		}
	
		[Fact]
		public void PlayersRunOnTheFloorAndJump()
		{
			RaceWorld.Load(0);
			StartTheRace();
			float x0 = Me.transform.position.x;
			Host.RunSeconds(1f);
			// After one second a running player has moved more than 5 units to the right of where
			// it started.
			Assert.True(Me.transform.position.x > x0 + 5f, "x " + Me.transform.position.x + Log());
			Assert.True(Me.IsGrounded);
			// The floor's collider is centred at y -0.5 with height 1, so its top is at 0; the
			// third argument compares to one decimal place.
			Assert.Equal(0f, Me.transform.position.y, 1);
			GameObject.Find("ButtonJump").GetComponent<tk2dUIItem>().Press();
			Host.RunFrames(3);
			// Three frames after the press the player must already be above 0.5, and then land
			// back on the floor top.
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
			// Any props the box gives must lie at or below PipeSender or at or above GroupBubble
			// in the enum; a value strictly between them fails.
			Assert.True(Me.PropsInSlot1 <= PropsType.PipeSender || Me.PropsInSlot1 >= PropsType.GroupBubble);
		}
	
		[Fact]
		public void AThunderStunsTheOtherPlayersForItsTime()
		{
			PickUp(PropsType.Thunder, 1);
			var bot = Bot(0);
			Fire();
			// The message dumps the bot's props count, shield and both positions so a miss can be
			// told apart from a block or being out of reach.
			Assert.True(bot.IsStunned, "props " + bot.Player.PlayerProps.Count + " shield " + bot.IsShielded + " x " + bot.transform.position.x + " me " + Me.transform.position.x + Log());
			Assert.False(Me.IsStunned);
			// The stun lasts a limited time: the bot must come out of it within the limit.
			Assert.True(Host.RunUntil(() => !bot.IsStunned, 120), Log());
		}
	
		[Fact]
		public void LiveRankingFollowsPosition()
		{
			// A far finish keeps every player running through the two seconds of checks.
			RaceWorld.FinishX = 1000f;
			RaceWorld.Load(3);
			StartTheRace();
			for (int i = 0; i < 4; i++)
			{
				Host.RunSeconds(0.5f);
				var byPosition = GameManager.Instance.Players.OrderByDescending(p => p.transform.position.x).ToList();
				// When the two leaders are within 0.01 of each other the first place is not clear,
				// so that round is skipped.
				if (byPosition[0].transform.position.x - byPosition[1].transform.position.x < 0.01f) continue;
				Assert.True(1 == byPosition[0].Player.Rank, string.Join(", ", byPosition.Select(p => p.Id + "@" + p.transform.position.x + "#" + p.Player.Rank)));
				// PlayerRanks must hold each rank from 1 to 4 once, in that order.
				Assert.True(GameManager.Instance.PlayerRanks.Select(p => p.Rank).SequenceEqual(new[] { 1, 2, 3, 4 }), string.Join(", ", GameManager.Instance.PlayerRanks.Select(p => p.Id + "#" + p.Rank)));
			}
			// a stunned leader falls behind and the ranks follow
			var leader = GameManager.Instance.Players.First(p => p.Player.Rank == 1);
			// A 10 second stun holds the leader long enough for the others to pass it.
			leader.Stun(10f);
			Assert.True(Host.RunUntil(() => leader.Player.Rank != 1, 300));
			Assert.True(1 != leader.Player.Rank, string.Join(", ", GameManager.Instance.Players.Select(p => p.Id + "@" + p.transform.position.x + "#" + p.Player.Rank + (p.IsStunned ? "S" : ""))) + Log());
			// After the change, whoever is furthest right must be the one ranked first.
			var first = GameManager.Instance.Players.OrderByDescending(p => p.transform.position.x).First();
			Assert.True(1 == first.Player.Rank, string.Join(", ", GameManager.Instance.Players.Select(p => p.Id + "@" + p.transform.position.x + "#" + p.Player.Rank + (p.IsFinished ? "F" : ""))) + Log());
		}

		[Fact]
		public void CrossingTheFinishRanksThePlayerAndTheRaceEndsWithTheRanks()
		{
			// Without the box no props can stop either player on the way to the finish.
			RaceWorld.WithPropsBox = false;
			RaceWorld.Load(1);
			StartTheRace();
			Assert.True(Host.RunUntil(() => Me.IsFinished, 600), "x " + Me.transform.position.x + Log());
			// The finish trigger is 1 unit wide and centred on FinishX, so a finished player
			// stands at least FinishX - 1.
			Assert.True(Me.transform.position.x >= RaceWorld.FinishX - 1f);
			Assert.True(Me.Player.IsRanked);
			int myRank = Me.Player.Rank;
			// Global.Ranks fills as both players finish; with one AI it ends at two entries,
			// ranked 1 and 2.
			Assert.True(Host.RunUntil(() => Global.Ranks.Count == 2, 900), Log());
			Assert.Equal(myRank, Global.Ranks.First(p => p.Id == RaceWorld.MyId).Rank);
			Assert.Equal(new[] { 1, 2 }, Global.Ranks.Select(p => p.Rank).ToArray());
			// The Rank scene is one Prepare registers; loading it marks the end of the race.
			Assert.True(Host.RunUntil(() => Host.LoadedScene == "Rank", 100), Log());
		}
	
		[Fact]
		public void AnObstacleSlowsThePlayerThatRunsOverItUntilTheSlowExpires()
		{
			RaceWorld.WithPropsBox = false;
			// The strip is 4 units wide and centred at 40, so it spans 38 to 42; the check below
			// allows one more unit each side.
			RaceWorld.SlowStripX = 40f;
			RaceWorld.Load(0);
			StartTheRace();
			Assert.True(Host.RunUntil(() => Me.IsInSlowEffect, 200), "x " + Me.transform.position.x + Log());
			Assert.InRange(Me.transform.position.x, 37f, 43f);
			// While the slow lasts, the strip's props type is in my player's props list; it must
			// leave the list when the slow ends.
			Assert.Contains(PropsType.DecelerationStrip, Me.Player.PlayerProps);
			Host.RunSeconds(1f);
			// A second on the strip must keep the speed under 80% of the top run speed; the
			// message prints the controller's speeds to show which one did not drop.
			Assert.True(Me.Velocity.x < Me.MaxRunSpeed * 0.8f, "v " + Me.Velocity.x + " base " + Me.CharacterController.movement.RunSpeedBase + " slow " + Me.IsInSlowEffect + " run " + Me.CharacterController.movement.runSpeed + " cur " + Me.CharacterController.CurrentRunSpeed);
			Assert.True(Host.RunUntil(() => !Me.IsInSlowEffect, 120), Log());
			Assert.DoesNotContain(PropsType.DecelerationStrip, Me.Player.PlayerProps);
		}

		[Fact]
		public void AFireAccelerationSpeedsMeUpUntilItExpires()
		{
			PickUp(PropsType.FireAcceleration, 1);
			// One and a half seconds gets my player up to its steady speed, so the speed measured
			// before firing is not still rising.
			Host.RunSeconds(1.5f);
			Assert.False(Me.IsInSpeedEffect);
			float before = Me.Velocity.x;
			Fire();
			Assert.True(Me.IsInSpeedEffect, Log());
			Host.RunSeconds(0.5f);
			// Half a second into the effect the speed must exceed 1.2 times the earlier one: 8
			// before needs more than 9.6.
			Assert.True(Me.Velocity.x > before * 1.2f, before + " -> " + Me.Velocity.x);
			Assert.True(Host.RunUntil(() => !Me.IsInSpeedEffect, 200), Log());
		}

		[Fact]
		public void AShieldGuardsMeFromAStunUntilItExpires()
		{
			PickUp(PropsType.NiMaShield, 1);
			Fire();
			Assert.True(Me.IsShielded, Log());
			// A one second stun built by the effect factory, sent as the bot's thunder, goes
			// straight to my player, bypassing the props button.
			Me.AddEffectByProps(PlayerEffectFactory.Instance.BuildStunEffect(1f), PropsType.Thunder, Bot(0));
			Assert.False(Me.IsStunned);
			Assert.True(Host.RunUntil(() => !Me.IsShielded, 330), Log());
			// The same stun once the shield has expired must land, which shows the shield was what
			// blocked the first.
			Me.AddEffectByProps(PlayerEffectFactory.Instance.BuildStunEffect(1f), PropsType.Thunder, Bot(0));
			Assert.True(Me.IsStunned);
		}

		[Fact]
		public void ABlinderBlindsTheOthersUntilItExpires()
		{
			PickUp(PropsType.Blinder, 2);
			Fire();
			// Both AIs get the Blinder, so it reaches every other player, not only one.
			Assert.Contains(PropsType.Blinder, Bot(0).Player.PlayerProps);
			Assert.Contains(PropsType.Blinder, Bot(1).Player.PlayerProps);
			Assert.True(Host.RunUntil(() => !Bot(0).Player.PlayerProps.Contains(PropsType.Blinder), 210), Log());
		}
	
		[Fact]
		public void TheSpecialSkillRunsOnlyAfterItsCoolDown()
		{
			RaceWorld.WithPropsBox = false;
			RaceWorld.FinishX = 1000f;
			RaceWorld.Load(1);
			StartTheRace();
			var skillButton = GameObject.Find("ButtonSkill").GetComponent<tk2dUIItem>();
			Host.RunSeconds(1.5f);
			// Right after the start the skill is still cooling down, and a press then must give no
			// speed effect.
			Assert.False(Me.PlayerSpecialSkillCDEffect.isCanBeUsed);
			skillButton.Press();
			Host.RunFrames(1);
			Assert.False(Me.IsInSpeedEffect);
			// the cool-down is the served character's at its star (4 s) from the start
			Assert.True(Host.RunUntil(() => Me.PlayerSpecialSkillCDEffect.isCanBeUsed, 300), Log());
			// The button is released before pressing again, so the second press is a fresh one.
			skillButton.Release();
			skillButton.Press();
			Host.RunFrames(1);
			Assert.True(Me.IsInSpeedEffect, Log());
			// Using the skill starts its cool-down again.
			Assert.False(Me.PlayerSpecialSkillCDEffect.isCanBeUsed);
			Assert.True(Host.RunUntil(() => !Me.IsInSpeedEffect, 200), Log());
		}
	
		[Fact]
		public void AIPlayersPickUpFireAndJump()
		{
			RaceWorld.BoxProps = PropsType.Thunder;
			RaceWorld.WallX = 60f;
			RaceWorld.FinishX = 1000f;
			RaceWorld.Load(1);
			StartTheRace();
			var bot = Bot(0);
			Assert.True(bot.IsAI);
			// Thirty seconds still keeps my player behind, so the AI reaches the box at 30 and the
			// wall at 60 first.
			Me.StopPlayerMovement(30f);
			// the AI runs through the box, gets the thunder and fires it at once: I am stunned
			Assert.True(Host.RunUntil(() => Me.IsStunned, 200), "bot x " + bot.transform.position.x + Log());
			// The AI fires what it picked up at once, so its hand is empty again.
			Assert.False(bot.HasProps);
			var jumps = new System.Collections.Generic.List<float>();
			// Records the x of every jump the AI's controller makes from here on.
			bot.CharacterController.CharacterJumpEvent += (x, y, velocity, doubleJump) => jumps.Add(x);
			Assert.Equal(RC_Direction.NONE, bot.CharacterController.wallJumpDirection);
			// the wall stops it (its controller's wall side: right) and PropsAI jumps it over, taking the wall side up
			Assert.True(Host.RunUntil(() => bot.transform.position.x > RaceWorld.WallX + 2f, 300), "bot x " + bot.transform.position.x + Log());
			Assert.Equal(RC_Direction.UP, bot.CharacterController.wallJumpDirection);
			// The wall is 1 wide and centred at 60, so its face is at 59.5; the first jump must
			// come within 1.5 before the wall's centre.
			Assert.InRange(jumps[0], RaceWorld.WallX.Value - 1.5f, RaceWorld.WallX.Value);
		}
	
		[Fact]
		public void AnAIsOilReachesMeAndItsSmearComesOverMyScreen()
		{
			RaceWorld.BoxProps = PropsType.Oil;
			RaceWorld.WallX = 60f;
			RaceWorld.FinishX = 1000f;
			RaceWorld.Load(1);
			StartTheRace();
			var bot = Bot(0);
			var hits = new System.Collections.Generic.List<PropsType>();
			// Collects the props of every effect that reaches my player.
			Me.EffectAction += (type, props, time, source) => hits.Add(props);
			// I start late; the AI ahead runs through the box and gets the oil, and the wall stopping it has it lay the oil
			// there at once, not 20 s after the pick-up
			Me.StopPlayerMovement(2f);
			// The limit must cover the AI reaching the box at 30 before my late start lets me
			// catch up.
			Assert.True(Host.RunUntil(() => bot.HasProps, 300), "bot x " + bot.transform.position.x + Log());
			Assert.True(Host.RunUntil(() => Object.FindObjectOfType<PropsOilPlatform>() != null, 90), "bot x " + bot.transform.position.x + Log());
			// The oil must lie just before the wall, between 58.5 and 60, where the wall stopped
			// the AI.
			Assert.InRange(Object.FindObjectOfType<PropsOilPlatform>().transform.position.x, RaceWorld.WallX.Value - 1.5f, RaceWorld.WallX.Value);
			Assert.True(Host.RunUntil(() => hits.Contains(PropsType.Oil), 1200), "bot x " + bot.transform.position.x + " me x " + Me.transform.position.x + Log());
			// Having laid it, the AI holds no props any more.
			Assert.False(bot.HasProps);
			// Running through the oil puts its screen smear, a clone of the pool's
			// Oil_ScreenEffect prefab, under the UI camera.
			Assert.NotNull(GameManager.Instance.ComponentsCache.UICamera.transform.Find("Oil_ScreenEffect(Clone)"));
			Assert.Equal("", Log());
		}

		[Fact]
		public void ABubbleFiredAtThePlayerAheadSlowsItUntilItExpires()
		{
			PickUp(PropsType.Bubble, 1);
			var bot = Bot(0);
			// I stop, the AI player goes ahead, and my bubble goes for the player ranked above me
			Me.StopPlayerMovement(1.5f);
			Assert.True(Host.RunUntil(() => bot.Player.Rank == 1 && bot.transform.position.x > Me.transform.position.x + 5f, 200), Log());
			// The stop turns my input off for a while; firing only after it is back on keeps the
			// props press from being lost.
			Assert.True(Host.RunUntil(() => Me.CharacterInput.enabled, 100));
			// The bubble goes for the player ranked above me, so this order must hold before
			// firing.
			Assert.True(bot.Player.Rank < Me.Player.Rank);
			Assert.False(bot.IsInSlowEffect);
			Fire();
			Assert.True(Host.RunUntil(() => bot.IsInSlowEffect, 60), Log());
			Assert.Contains(PropsType.Bubble, bot.Player.PlayerProps);
			Assert.False(Me.IsInSlowEffect);
			Assert.True(Host.RunUntil(() => !bot.IsInSlowEffect, 150), Log());
		}
	
		/// <summary>
		/// Where my player is when it fires in the theory below: leading, behind the three AIs, or
		/// in the air.
		/// </summary>
		public enum Seat { First, Last, Jumping }

		/// <summary>Every props a box, the guide or an AI gives, fired from the props button, and each character's special
		/// skill fired from the skill button, reaches its effect: "me:" or "others:" name the players an effect of that
		/// props reaches (as the game's effect event tells), the other checks what the props shows or sets. I fire first
		/// in the race, last (the AIs ahead), or in a jump. A box's SoapMachine is not fired from the button (its Release
		/// does nothing): the map's soap machine fires it (see the mechanisms).</summary>
		[Theory]
		[InlineData("Thunder", Seat.First, "others:Thunder")]
		[InlineData("Rocket", Seat.Last, "others:Rocket")]
		[InlineData("IronBallChain", Seat.First, "others:IronBallChain")]
		[InlineData("FireAcceleration", Seat.First, "me:FireAcceleration")]
		[InlineData("Bubble", Seat.Last, "others:Bubble")]
		[InlineData("Blinder", Seat.First, "others:Blinder")]
		[InlineData("Magnet", Seat.Last, "others:Magnet")]
		[InlineData("TorroVelFlywheel", Seat.First, "others:TorroVelFlywheel")]
		[InlineData("SupperPotion", Seat.First, "me:SupperPotion")]
		[InlineData("NiMaEmperor", Seat.Last, "others:NiMaEmperor")]
		[InlineData("SpiderNet", Seat.First, "others:SpiderNet")]
		[InlineData("Refine", Seat.First, "me:Refine")]
		[InlineData("TornadoGenerator", Seat.Last, "others:TornadoGenerator")]
		[InlineData("Oil", Seat.First, "others:Oil")]
		[InlineData("MentalDisturbance", Seat.First, "others:MentalDisturbance")]
		[InlineData("PaperAirplane", Seat.Jumping, "me:PaperAirplane")]
		[InlineData("NiMaShield", Seat.First, "me:NiMaShield")]
		[InlineData("PipeSender", Seat.First, "fog")]
		[InlineData("NimaMace", Seat.First, "skill ready")]
		[InlineData("GroupBubble", Seat.First, "others:GroupBubble")]
		[InlineData("GroupRefine", Seat.First, "me:GroupRefine")]
		[InlineData("GroupFireAcc", Seat.First, "me:GroupFireAcc")]
		[InlineData("03", Seat.First, "speed")]
		[InlineData("06", Seat.First, "shown:SpecialSkill06")]
		[InlineData("10", Seat.First, "protected")]
		public void EveryPropsAndSkillReachesItsEffect(string fire, Seat seat, string effect)
		{
			// The skill rows give a character's skill number, which begins with a digit; props
			// rows give a PropsType name.
			bool skill = char.IsDigit(fire[0]);
			// Set before Load, since LoadPropsTable, reached through Prepare, buys and selects the
			// character with this special skill.
			if (skill) RaceWorld.MySkill = fire;
			RaceWorld.WithPropsBox = false;
			RaceWorld.FinishX = 1000f;
			RaceWorld.Load(3);
			StartTheRace();
			// The player information cached at the start must carry the chosen skill, or the skill
			// button would fire another.
			if (skill) Assert.Equal(fire, GameManager.GetCache(MomoClient.CurrentPlayer.Id).Skill);
			var hits = new System.Collections.Generic.List<string>();
			foreach (var p in GameManager.Instance.Players)
			{
				// Each handler tags the props by whether the effect reached my player or an AI,
				// giving the same strings as the rows' expected effects.
				var who = p.IsMine ? "me:" : "others:";
				p.EffectAction += (type, props, time, source) => hits.Add(who + props);
			}
			if (seat == Seat.Last)
			{
				Me.StopPlayerMovement(1.5f);
				// Rank 4 of four shows all three AIs are ahead; waiting for my input again keeps
				// the fire from being lost.
				Assert.True(Host.RunUntil(() => Me.Player.Rank == 4 && Me.CharacterInput.enabled, 200), Log());
			}
			// For a props, the "|| !skill" makes this true at once; for a skill, it waits out the
			// cool-down.
			Assert.True(Host.RunUntil(() => Me.PlayerSpecialSkillCDEffect.isCanBeUsed || !skill, 200), Log());
			if (seat == Seat.Jumping)
			{
				GameObject.Find("ButtonJump").GetComponent<tk2dUIItem>().Press();
				// Three frames after the jump press my player is already in the air.
				Host.RunFrames(3);
			}
			if (skill) GameObject.Find("ButtonSkill").GetComponent<tk2dUIItem>().Press();
			else
			{
				// With no box in this map, the props goes straight into my hand, parsed from its
				// enum name.
				Me.Pickup((PropsType)System.Enum.Parse(typeof(PropsType), fire));
				Fire();
			}
			System.Func<bool> reached;
			// "shown:" also holds a colon, so it is kept out here and handled next.
			if (effect.Contains(":") && !effect.StartsWith("shown")) reached = () => hits.Contains(effect);
			else if (effect.StartsWith("shown")) reached = () => Me.GetComponentsInChildren<Transform>().Any(t => t.name == effect.Substring(6) + "(Clone)");
			else if (effect == "fog") reached = () => GameManager.Instance.PropsPool.GetComponentsInChildren<PropsPipeSenderPlatform>(true).Any(p => p.EffectObj.activeSelf);
			else if (effect == "skill ready") reached = () => Me.PlayerSpecialSkillCDEffect.isCanBeUsed;
			else if (effect == "speed") reached = () => Me.IsInSpeedEffect;
			else reached = () => Me.HasBuffOneTimeProtectionCount > 0;
			// Every row shares the same limit, and a miss prints all effects that did arrive.
			Assert.True(Host.RunUntil(reached, 150), string.Join(", ", hits) + Log());
			Assert.Equal("", Log());
		}

		/// <summary>A player signed in against the server stand-in at the start, whose scenes and the race's assets are there.</summary>
		static RageRun.Server.GameServer SignedIn(string name)
		{
			// The returned server is disposed by the caller's using block; the screens, the race
			// assets and the scene builders all depend on it being up.
			var server = Screens.ScreenKit.StartServer();
			RageRun.Example.Scenes.RegisterAll();
			RaceWorld.Assets();
			var ui = Screens.ScreenKit.StartScreens();
			new GameObject("NetworkRoom").AddComponent<NetworkRoom>();
			new GameObject("UINetworkHelper").AddComponent<UINetworkHelper>();
			new GameObject("UIAcrossScene").AddComponent<UI.UIAcrossScene>();
			// One frame lets the components just added wake before the config loads and sign-in
			// begins.
			Host.Frame();
			LorvaTo.Server.Configs.Config.InitOnGameStart();
			Screens.ScreenKit.SignIn(ui, name);
			return server;
		}

		/// <summary>The single race as a signed-in player plays it: on the setup screen the map from the map window and a
		/// difficulty, start; the Loading scene loads the race, which runs with its AIs to my finish; the Rank scene's
		/// settlement shows the ranks and the result the server paid, and its return button goes back to the main menu.</summary>
		[Fact]
		public void ASingleRaceGoesFromItsSetupScreenToTheSettlementAndBackToTheMainMenu()
		{
			using (var server = SignedIn("Runner"))
			{
				// The role's gold is read before the race to check the reward afterwards.
				var role = server.Api.Roles[LorvaTo.Client.MomoClient.CurrentPlayer.Id];
				int gold = role.Gold;
				// The map window's item and series prefabs are built with the fields its code
				// fills in, so it can list the maps when opened.
				var mapItem = Screens.ScreenKit.Prefab<UI.UIMapItem>("_test", "MapItem", i =>
				{
					i.root = Screens.ScreenKit.Child(i, "Root");
					i.mapIcon = Screens.ScreenKit.Child<UISprite>(i, "Icon");
					i.mapName = Screens.ScreenKit.Child<UILabel>(i, "Name");
					i.activity = Screens.ScreenKit.Child(i, "Activity");
				});
				var series = Screens.ScreenKit.Prefab<UI.UIMapSeriesItem>("_test", "Series", i =>
				{
					i.background = Screens.ScreenKit.Child<UISprite>(i, "Background");
					i.names = Screens.ScreenKit.Child<UILabel>(i, "Name");
				});
				Screens.ScreenKit.Prefab<UI.UIMap>("_UIResources/Prefab", "UIWMap", m =>
				{
					m.gridMaps = Screens.ScreenKit.Child<UIGrid>(m, "Maps");
					m.gridSeries = Screens.ScreenKit.Child<UIGrid>(m, "Series");
					m.modeMaps = mapItem.gameObject;
					m.modeSeries = series.gameObject;
				});
				var setup = Screens.ScreenKit.PushSingleSetup();
				Host.Frame();

				Screens.ScreenKit.Click(setup.MapBtn);
				Host.Frame();
				// The map button opens the map window as the current view.
				var window = Assert.IsType<UI.UIMap>(UI.UIManager.SCurrentView);
				window.gridMaps.GetComponentsInChildren<UI.UIMapItem>().First(i => i.name == "新手训练").OnSeleted();
				Host.Frame();
				// Choosing a map closes the window, makes the setup screen current again, and sets
				// the map and its icon.
				Assert.Same(setup, UI.UIManager.SCurrentView);
				Assert.Equal(RaceWorld.Map, Global.CurrentMap);
				// With the map 01_01 the icon name becomes UIMap_Icon_01_01Show.
				Assert.Equal("UIMap_Icon_" + RaceWorld.Map + "Show", setup.MapIcon.spriteName);
				Screens.ScreenKit.Click(setup.CommonBtn);
				// The common button sets the difficulty at once, with no frame run.
				Assert.Equal(GameDifficulty.JuSoSo, Global.CurrentGameDifficulty);
				Screens.ScreenKit.Click(setup.StartBtn);

				Assert.True(Screens.ScreenKit.WaitFor(() => Host.LoadedScene == "Loading"), Log());
				// The race starts from the Loading scene, with three AIs added for the single
				// race.
				Assert.True(Screens.ScreenKit.WaitFor(() => Host.LoadedScene == "Race" && GameManager.Instance != null && GameManager.Instance.IsGameStarted, 600), Log());
				Assert.Equal(3, GameManager.Instance.Players.Count(p => p.IsAI));
				Assert.True(Host.RunUntil(() => Me.IsFinished, 900), "x " + Me.transform.position.x + Log());
				Assert.True(Screens.ScreenKit.WaitFor(() => Host.LoadedScene == "Rank", 900), Log());
				var settlement = Object.FindObjectOfType<UI.UISettlement>();
				var ranked = Global.Ranks.OrderBy(p => p.Rank).Select(p => p.PlayerName).ToArray();
				Assert.True(Screens.ScreenKit.WaitFor(() => settlement.tables.mix.activeSelf), Log());
				// The mixed table lists the player names in rank order, the same as Global.Ranks
				// sorted by rank.
				Assert.Equal(ranked, settlement.tables.mixedName.Select(l => l.text));
				int myRank = Global.Ranks.First(p => p.IsMine).Rank;
				// The server pays (5 - rank) times 50 gold: rank 1 gets 200, rank 4 gets 50; the
				// client's coins must match the server's gold.
				Assert.Equal(gold + (5 - myRank) * 50, role.Gold);
				Assert.Equal(role.Gold, LorvaTo.Client.MomoClient.CurrentPlayer.Coins);

				settlement.OnReturnMainBtnClick();
				Assert.True(Screens.ScreenKit.WaitFor(() => Host.LoadedScene == "Start" && UI.UIManager.SCurrentView != null && UI.UIManager.SCurrentView.name == "UIPMain"), Log());
				// Each logged line starting with "Exception" is cut to its first eight lines
				// joined by " | ", so a failure shows where it was thrown.
				var thrown = string.Join("\n", Debug.Lines.Where(l => l.StartsWith("Exception")).Select(l => string.Join(" | ", l.Split('\n').Take(8))));
				Assert.True(thrown == "", thrown);
			}
		}

		/// <summary>Each mechanism of a map, built as the map holds it, acts on my player as it runs into it: "me:" names
		/// the props of the effect I get (as the game's effect event tells), the others check what the mechanism does.</summary>
		[Theory]
		[InlineData("BigBenSwitcher", "me:Bigben")]
		[InlineData("SOAPSwitcher", "me:SoapMachine")]
		[InlineData("QuickSand", "held, then freed by the jump button")]
		[InlineData("FragileObjects", "broken")]
		[InlineData("BeiKe", "opened")]
		[InlineData("DoubleFlyWheel", "passed")]
		[InlineData("GluePool", "me:GluePool")]
		[InlineData("AceelerationStrip", "me:AceelerationStrip")]
		[InlineData("DecelerationStrip", "me:DecelerationStrip")]
		[InlineData("Thorns", "me:Thorns")]
		[InlineData("PowerGrid", "me:PowerGrid")]
		[InlineData("Urchin", "me:Urchin")]
		[InlineData("OneTimeRoad", "broken")]
		[InlineData("SlipperyGround", "sliding")]
		[InlineData("MagicBox", "pushed back")]
		[InlineData("SpringSeat", "sprung")]
		[InlineData("Ghost", "haunted")]
		[InlineData("OrganDoor", "passed")]
		[InlineData("ObstacleGeyser", "raised")]
		[InlineData("CollisionDoor", "carried")]
		[InlineData("TrunkShell", "faded")]
		[InlineData("FlyKite", "sunk")]
		[InlineData("Coco", "me:Coco")]
		public void EachMechanismActsOnThePlayerThatRunsIntoIt(string mechanism, string effect)
		{
			// A far finish keeps the race on while the mechanism acts; with MechanismX at its
			// default 30, it stands 30 units down the way.
			RaceWorld.WithPropsBox = false;
			RaceWorld.FinishX = 1000f;
			RaceWorld.Mechanism = mechanism;
			RaceWorld.Load(0);
			var hits = new System.Collections.Generic.List<string>();
			// Subscribed before the start so an effect on the first frames is not missed.
			Me.EffectAction += (type, props, time, source) => hits.Add("me:" + props);
			// BuildMap names the mechanism's object after its key; lid is its first edge collider,
			// which is the shell's lid for BeiKe.
			var built = GameObject.Find(mechanism);
			var lid = built.GetComponentInChildren<EdgeCollider2D>();
			StartTheRace();
			System.Func<bool> reached = () => hits.Contains(effect);
			// Unity's overloaded == treats a destroyed object as null, so this catches the
			// mechanism breaking away.
			if (effect == "broken") reached = () => built == null;
			else if (effect == "opened") reached = () => !lid.enabled;
			else if (effect == "sliding") reached = () => Me.GetComponent<PlayerVelocityController>() != null && !Me.CharacterInput.enabled;
			else if (effect == "pushed back") reached = () => Me.AnimatorController.anima.gameObject.activeSelf && Me.transform.position.x < RaceWorld.MechanismX - 20f;
			else if (effect == "sprung") reached = () => Me.transform.position.y > 3f;
			else if (effect == "haunted") reached = () => hits.Count > 0;
			else if (effect == "raised") reached = () => built.transform.Find("Stage").position.y >= 0f;
			else if (effect == "carried") reached = () => built.transform.rotation != Quaternion.identity && Vector3.Distance(Me.transform.position, built.transform.Find("Stand").position) < 0.01f;
			else if (effect == "faded") reached = () => built.GetComponentInChildren<tk2dSprite>().color.a < 0.5f;
			else if (effect == "sunk") reached = () => built.transform.position.y < -0.2f;
			else if (effect == "passed") reached = () => Me.transform.position.x > RaceWorld.MechanismX + 5f;
			else if (effect.StartsWith("held"))
			{
				// The quicksand's effect object appears once it holds my player; my position must
				// then stay put for a second.
				Assert.True(Host.RunUntil(() => Object.FindObjectOfType<QuickSandEffect>() != null, 200), Log());
				float x = Me.transform.position.x;
				Host.RunSeconds(1f);
				Assert.Equal(x, Me.transform.position.x, 1);
				var jump = GameObject.Find("ButtonJump").GetComponent<tk2dUIItem>();
				// Presses and releases the jump button TotalClickNum + 1 times in one frame, one
				// more than the quicksand's count.
				for (int i = 0; i <= Object.FindObjectOfType<QuickSandEffect>().TotalClickNum; i++) { jump.Press(); jump.Release(); }
				reached = () => Me.transform.position.x > x + 5f;
			}
			Assert.True(Host.RunUntil(reached, 200), "x " + Me.transform.position.x + " " + string.Join(", ", hits) + Log());
			Assert.Equal("", Log());
		}

		/// <summary>Slippery ground from just before a wall: my player first meets it as the wall stops him, and gets his control back.</summary>
		[Fact]
		public void APlayerStoppedOnSlipperyGroundGetsHisControlBack()
		{
			RaceWorld.WithPropsBox = false;
			// The wall is 1 wide at 20, so its face is at 19.5; slippery ground 6 wide centred at
			// 22.2 starts at 19.2, under a player the wall stops.
			RaceWorld.WallX = 20f;
			RaceWorld.Mechanism = "SlipperyGround";
			RaceWorld.MechanismX = 22.2f;
			RaceWorld.Load(0);
			StartTheRace();
			// A velocity controller on my player marks the slide; then my input must come back on.
			Assert.True(Host.RunUntil(() => Me.GetComponent<PlayerVelocityController>() != null, 200), Log());
			Assert.True(Host.RunUntil(() => Me.CharacterInput.enabled, 300), Log());
		}

		/// <summary>A player held by the quicksand who does not click his way out is let go when its time runs out, and
		/// the jump button jumps again.</summary>
		[Fact]
		public void QuickSandGivesTheJumpButtonBackWhenItsTimeRunsOut()
		{
			RaceWorld.WithPropsBox = false;
			RaceWorld.FinishX = 1000f;
			RaceWorld.Mechanism = "QuickSand";
			RaceWorld.Load(0);
			StartTheRace();
			Assert.True(Host.RunUntil(() => Object.FindObjectOfType<QuickSandEffect>() != null, 200), Log());
			// Nine seconds without clicking lets the quicksand's hold run out.
			Host.RunSeconds(9f);
			Assert.True(Host.RunUntil(() => Me.IsGrounded, 120), Log());
			GameObject.Find("ButtonJump").GetComponent<tk2dUIItem>().Press();
			Host.RunFrames(3);
			// A jump out of the released state rises above 0.5 within three frames, so the jump
			// button works again.
			Assert.True(Me.transform.position.y > 0.5f, "y " + Me.transform.position.y + Log());
		}

		/// <summary>A new player's guided race on the newbie map, started from the main menu's newbie room: the map's guide
		/// trigger I run into shows its step's hint by the jump button, which it opens, the game paused until I jump.</summary>
		[Fact]
		public void TheGuideTriggerShowsItsStepToTheNewbieThatRunsIntoIt()
		{
			RaceWorld.WithPropsBox = false;
			// Set before signing in because the race map is built later from it.
			RaceWorld.Mechanism = "GuideTrigger";
			using (SignedIn("Newbie"))
			{
				// the main menu's newbie room, then the room screen's start
				Screens.ScreenKit.Prefab<UI.UIViewController>("_UIResources/Prefab", "UIPOnlineGame", null);
				// The menu object is made inactive before UIMain is added, so the newbie room is
				// entered without the menu waking.
				var menu = new GameObject("UIPMain");
				menu.SetActive(false);
				menu.AddComponent<UI.UIMain>().OnNewbieRoom();
				UI.UIAcrossScene.Instance.fcStartMultiplayerGames();
				Assert.True(Screens.ScreenKit.WaitFor(() => Host.LoadedScene == "Race" && PlayerGuideManager.Instance != null, 600), Log());
				var guide = PlayerGuideManager.Instance;
				var jump = UI.UIGetMatchObject.Instance.JumpButton;
				// During the guided race the jump button stays off until the guide's step opens
				// it.
				Assert.False(jump.enabled);
				Assert.True(Host.RunUntil(() => guide.GuideJumpButton.gameObject.activeSelf, 600), "x " + Me.transform.position.x + Log());
				// The trigger stands across the way at MechanismX, so my player is stopped within
				// 2 units before it.
				Assert.InRange(Me.transform.position.x, RaceWorld.MechanismX - 2f, RaceWorld.MechanismX);
				Assert.Equal(RaceWorld.GuideHint, guide.GuideJumpButton.content.Text);
				// The step pauses the game by a time scale of 0, which the jump press sets back to
				// 1.
				Assert.Equal(0f, Time.timeScale);
				Assert.True(jump.enabled);
				jump.GetComponent<tk2dUIItem>().Press();
				Host.Frame();
				Assert.False(guide.GuideJumpButton.gameObject.activeSelf);
				Assert.Equal(1f, Time.timeScale);
				Global.Clear(); // no guide in the next test's race
			}
		}
	}
}
