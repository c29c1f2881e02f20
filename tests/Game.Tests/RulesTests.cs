using System.Collections;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules the jobs rest on, run through GameManager's own methods on a dealt table. With seed 3 the
/// banco is seat 4, the play order is 5, 0, 1, 2, 3, 4 and the owner (seat 0) is on turn.
/// </summary>
public class RulesTests
{
	static Table Dealt(int seed = 3)
	{
		Table table = new Table();
		UnityEngine.Random.InitState(seed);
		table.NewGame();
		Assert.True(table.WaitForOwnerTurn());
		return table;
	}

	static void Run(Table table, string coroutine, params object[] args)
	{
		table.Manager.StartCoroutine((IEnumerator)table.Call(coroutine, args));
	}

	static void Hand(Table table, int seat, float score, float bet = 10, bool reale = false)
	{
		table.Player(seat).current_score_total = score;
		table.Player(seat).bet = bet;
		table.Player(seat).Ha7mezzoReale = reale;
	}

	/// <summary>Cards are suit * 10 + value - 1; 9 is the matta (king of the first suit), 8 a plain nine of that suit.</summary>
	[Theory]
	[InlineData(new[] { 8, 13, 12 }, 7.5f, 7f, false)]	// no matta: a figure's half (covered) + 4 + 3
	[InlineData(new[] { 13, 9 }, 7f, 6f, true)]			// matta on a lower whole sum makes 7
	[InlineData(new[] { 9, 16 }, 7.5f, 7f, true)]		// matta on a 7 makes 7½
	[InlineData(new[] { 13, 19, 9 }, 7.5f, 6.5f, true)]	// matta on a sum with a half makes 7½
	[InlineData(new[] { 16, 19, 9 }, 8f, 8f, true)]		// matta on 7½ counts at least a half: bust, all shown
	public void MattaFillsTheHandUpTo7OrAHalf(int[] cards, float total, float visible, bool matta)
	{
		using Table table = Dealt();
		table.Set("ThereIsMatta", -1);
		PlayerModel owner = table.Player(0);
		owner.num_cards_in_hand = cards.Length;
		for (int i = 0; i < cards.Length; i++)
			owner.hand[i].index_to_deck = cards[i];
		table.Call("UpdateScoreLabelForPlayer", 0);
		Assert.Equal(total, owner.current_score_total);
		Assert.Equal(visible, owner.current_score_visible);
		Assert.Equal(matta ? 0 : -1, table.Get<int>("ThereIsMatta"));
	}

	[Theory]
	[InlineData(7.5f, true, 7.5f, false, -20f)]	// the banco's 7½ with two cards takes double
	[InlineData(7.5f, true, 7.5f, true, -10f)]	// both with two cards: the tie is the banco's, single
	[InlineData(7.5f, false, 7.5f, true, 20f)]	// the seat's 7½ with two cards is paid double
	[InlineData(6f, false, 6f, false, -10f)]		// ties go to the banco
	[InlineData(6f, false, 6.5f, false, 10f)]		// a higher score is paid single
	[InlineData(0f, false, 5f, false, 10f)]		// a bust banco pays
	[InlineData(0f, false, 7.5f, true, 20f)]		// a bust banco pays a two-card 7½ double
	public void BancoSettlesEachSeat(float banco, bool bancoReale, float seat, bool seatReale, float gain)
	{
		using Table table = Dealt();
		Hand(table, 4, banco, 0, bancoReale);
		Hand(table, 5, seat, 10, seatReale);
		table.Call("RegolaBilancioBancoVs", 5);
		table.Wait(10);
		Assert.Equal(100 + gain, table.Player(5).budget);
		Assert.Equal(100 - gain, table.Player(4).budget);
	}

	[Fact]
	public void BustBancoPaysEverySeatStillIn()
	{
		using Table table = Dealt();
		Hand(table, 4, 9, 0);
		Hand(table, 5, 5);
		Hand(table, 0, 6);
		Hand(table, 1, 0);	// went bust before and paid already
		Hand(table, 2, 7.5f, 10, true);
		Hand(table, 3, 7);
		table.Set("Mano", table.Get<int>("numHands"));	// the last hand: the game stops after it
		Run(table, "playerSballa", 4);
		table.Wait(30);
		Assert.Equal(new float[] { 110, 100, 120, 110, 50, 110 }, Enumerable.Range(0, 6).Select(s => table.Player(s).budget));
	}

	/// <summary>Seat 3 is left with exactly the minimum bet and stays.</summary>
	[Theory]
	[InlineData(5, 0)]	// the seat after the banco: the banco passes on past it
	[InlineData(4, 5)]	// the banco itself: the next seat takes the bank
	[InlineData(0, -1)]	// the owner: no human left, the game ends on the score screen
	public void SeatBelowMinimumBetIsKicked(int kicked, int nextBanco)
	{
		using Table table = Dealt();
		for (int s = 0; s < 6; s++)
			Hand(table, s, 0, 0);
		table.Player(3).budget = 5;
		table.Player(kicked).budget = 4.5f;
		Run(table, "FacciamoIContiDellaMano");
		table.Wait(10);
		Assert.Equal(PlayerModel.playerStatus.playerStatusKicked, table.Player(kicked).status);
		if (nextBanco < 0)
		{
			Assert.Contains("scoreView/Canvas/turnsValue: 1/10", table.Screen);
			return;
		}
		Assert.Equal(5, table.Get<int>("NumSittingPlayers"));
		Assert.DoesNotContain(kicked, table.Get<int[]>("PointerPlayers").Take(5));
		Assert.Equal(nextBanco, table.Get<int>("Banco"));
		Assert.Equal(PlayerModel.playerStatus.playerStatusSitting, table.Player(3).status);
		Assert.Equal(0, table.Player(kicked).num_cards_in_hand);
		Assert.False(table.Get<playerBudgetModel[]>("playersBudgets")[kicked].gameObject.activeSelf);
	}

	[Fact]
	public void LastHandIsAnnouncedThenTheScoreScreenShows()
	{
		using Table table = Dealt();
		gameViewUI view = table.Manager.gameView;
		table.Set("numHands", 2);
		table.Tap("buttonStay");
		bool announced = false;
		for (float t = 0; t < 120 && !(table.Get<int>("Mano") == 2 && table.Manager.playerControls.buttonStay.gameObject.activeInHierarchy); t += EngineHost.FrameTime)
		{
			announced |= view.playerGameMsg.activeSelf && view.playerGameMsgBackground.GetComponent<Image>().sprite.name == "message_last_round@2x";
			table.Wait(EngineHost.FrameTime);
		}
		Assert.True(announced);
		Assert.Contains("gameView/Canvas/currentTurn: 2/2", table.Screen);
		table.Tap("buttonStay");
		for (float t = 0; t < 120 && !table.Find<scoreView>().isVisible(); t += 0.5f)
			table.Wait(0.5f);
		Assert.Contains("scoreView/Canvas/turnsValue: 2/2", table.Screen);
	}
}
