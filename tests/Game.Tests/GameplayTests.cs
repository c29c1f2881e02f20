/*
 * Plays the game through a Table helper the way a player would: it taps named buttons, lets
 * simulated seconds pass, and reads the printed screen or game fields by name. The tests check bet
 * limits, payouts, the banco passing between seats, the end screens, stats, saving across restarts
 * and interstitial ads. StartFiveHands and StayUntilScore run whole games in which the owner only
 * stays. Snapshot turns the game state into a string so two moments can be compared. Tests that
 * seed UnityEngine.Random depend on that seed's deal, and each test builds and disposes its own
 * Table.
 */
using System.Globalization;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

public class GameplayTests
{
	/// <summary>Steps frame by frame, staying at each of the owner's turns, until the score screen shows; returns each hand's banco.</summary>
	static List<int> StayUntilScore(Table table, Action eachFrame = null)
	{
		// Holds one entry per hand. A banco is added when Mano first exceeds the list's length, so
		// each hand's banco is read on the first frame of that hand.
		List<int> bancos = new List<int>();
		renravikBetWheel wheel = table.Manager.playerControls;
		// The 40000-frame cap ends the loop if the score screen never appears, so a stuck game
		// fails on the caller's asserts instead of hanging the run.
		for (int frame = 0; frame < 40000 && !table.Find<scoreView>().isVisible(); frame++)
		{
			if (bancos.Count < table.Get<int>("Mano"))
				bancos.Add(table.Get<int>("Banco"));
			// The callback runs before this frame's tap or wait, so callers see the bets as they
			// stand.
			eachFrame?.Invoke();
			// The owner's turn is when both the bet wheel and its stay button are active; only
			// then is stay tapped, otherwise one frame of simulated time passes.
			if (wheel.gameObject.activeInHierarchy && wheel.buttonStay.gameObject.activeInHierarchy)
				table.Tap("buttonStay");
			else
				table.Wait(EngineHost.FrameTime);
		}
		return bancos;
	}

	/// <summary>From the menu, a new game of five hands with the setup's other defaults.</summary>
	static void StartFiveHands(Table table)
	{
		table.Tap("buttonStartNewGame");
		for (int i = 0; i < 4; i++)
			table.Tap("buttonHands");	// 10 -> 20 -> 50 -> no limit -> 5
		table.Tap("buttonStartGame");
	}

	static int Count(string call) => AdsRecord.Calls.Count(c => c == call);

	[Fact]
	public void StartShowsTheMenuThenTheBannerAndNoAdsButton()
	{
		// The UI culture is switched to Italian so the menu shows its Italian text. The finally
		// block puts the previous culture back for whatever runs next.
		CultureInfo culture = CultureInfo.CurrentUICulture;
		CultureInfo.CurrentUICulture = new CultureInfo("it-IT");
		try
		{
			using Table table = new Table();
			Assert.Contains("mainMenu/Canvas/buttonStartNewGame/Text: Nuova partita", table.Screen);
			Assert.False(table.CanTap("buttonContinue"));
			// No banner is requested in the first 9 s, and exactly one is requested by 11 s.
			table.Wait(9);
			Assert.Equal(0, Count("BannerView.LoadAd"));
			Assert.False(table.CanTap("buttonBuyNoAds"));
			table.Wait(2);
			Assert.Equal(1, Count("BannerView.LoadAd"));
			// The menu already on screen keeps its buttons: the no-ads button comes with the next showing.
			table.Tap("buttonRules");
			table.Tap("buttonBack");
			Assert.True(table.CanTap("buttonBuyNoAds"));
			Assert.False(table.CanTap("buttonContinue"));
		}
		finally
		{
			CultureInfo.CurrentUICulture = culture;
		}
	}

	[Fact]
	public void OwnerBetsWithinLimitsAndABustPaysTheBancoAtOnce()
	{
		using Table table = new Table();
		// Seed 7 gives a deal in which the owner's cards bust; the card loop below depends on
		// that.
		UnityEngine.Random.InitState(7);
		table.NewGame();
		Assert.True(table.WaitForOwnerTurn());
		int banco = table.Get<int>("Banco");
		Assert.NotEqual(0, banco);
		// The bet starts at 5 and stays at 5 when lowered. Twelve raises stop at 50, so the wheel
		// holds the bet between 5 and 50.
		Assert.Contains("betWheel/Canvas/betText: 5", table.Screen);
		table.Tap("buttonLowerBet");
		Assert.Contains("betWheel/Canvas/betText: 5", table.Screen);
		for (int i = 0; i < 12; i++)
			table.Tap("buttonRaiseBet");
		Assert.Contains("betWheel/Canvas/betText: 50", table.Screen);
		table.Tap("buttonLowerBet");
		// The banco's budget is read before the bust so the payment can be measured as a
		// difference.
		float bancoBudget = table.Player(banco).budget;
		// Cards until the wheel stays away (this seed's deal busts): the bust pays while the turn is still the owner's.
		bool wheel = true;
		// The outer loop takes a card and the inner one waits frame by frame. They end when the
		// wheel stays hidden or the owner's budget leaves 100, which is when the bust is paid.
		while (wheel && table.Player(0).budget == 100)
		{
			table.Tap("buttonCard");
			for (wheel = false; !wheel && table.Player(0).budget == 100; )
			{
				table.Wait(EngineHost.FrameTime);
				wheel = table.Manager.playerControls.gameObject.activeInHierarchy;
			}
		}
		int[] order = table.Get<int[]>("PointerPlayers");
		// PointerPlayers maps the turn index to a seat, so this checks the turn still belongs to
		// seat 0.
		Assert.Equal(0, order[table.Get<int>("ActivePlayer")]);
		// Lowering 50 once gave a bet of 45, so the bust leaves 100 - 45 = 55.
		Assert.Equal(55f, table.Player(0).budget);
		table.Wait(2);
		// Two seconds later the banco has received those 45.
		Assert.Equal(bancoBudget + 45f, table.Player(banco).budget);
		// The AI seats play, then the banco settles every seat: nobody who bet keeps 100.
		while (table.Get<int>("Mano") == 1)
			table.Wait(EngineHost.FrameTime);
		float sum = 0;
		for (int seat = 0; seat < 6; seat++)
		{
			sum += table.Player(seat).budget;
			Assert.NotEqual(100f, table.Player(seat).budget);
		}
		// Six seats start with 100 each and money only moves between seats, so the budgets still
		// add up to 600.
		Assert.Equal(600, sum, 0.01);
		Assert.Contains("playerBudget/Canvas/playerBudget: 55 $", table.Screen);
	}

	[Fact]
	public void OwnerAsBancoHasALockedBetPlaysLastAndSettles()
	{
		using Table table = new Table();
		UnityEngine.Random.InitState(2);
		table.Tap("buttonStartNewGame");
		// Each tap takes one of seats 2 to 5 away, which leaves only the owner and seat 1 seated.
		for (int seat = 2; seat <= 5; seat++)
			table.Tap("buttonSeat" + seat);
		table.Tap("buttonStartGame");
		// With two seats the first banco is the first of them: the owner.
		Assert.True(table.WaitForOwnerTurn());
		Assert.Equal(0, table.Get<int>("Banco"));
		Assert.True(table.Player(1).bet > 0, "the other seat plays first");
		// As banco the owner cannot change the bet, so the raise button is not active.
		Assert.False(table.CanTap("buttonRaiseBet"));
		table.Tap("buttonStay");
		while (table.Get<int>("Mano") == 1)
			table.Wait(EngineHost.FrameTime);
		Assert.NotEqual(100f, table.Player(0).budget);
		// With two seats each starting at 100, whatever the owner wins or loses the other seat
		// loses or wins, so the total stays 200.
		Assert.Equal(200, table.Player(0).budget + table.Player(1).budget, 0.01);
		Assert.Equal(1, table.Get<int>("Banco"));
	}

	[Fact]
	public void HandsPassTheBancoAndTheGameEndsOnScoreAndWinnerScreens()
	{
		using Table table = new Table();
		UnityEngine.Random.InitState(3);
		// Shuffle sounds are counted before the game starts, so earlier plays of the sound are not
		// counted.
		int shuffles = EngineHost.PlayedSounds.Count(s => s == "sound_shuffle");
		StartFiveHands(table);
		List<int> bancos = StayUntilScore(table);
		Assert.Equal(5, bancos.Count);
		for (int hand = 1; hand < 5; hand++)
			Assert.NotEqual(bancos[hand - 1], bancos[hand]);
		// One shuffle per hand: five hands add five.
		Assert.Equal(shuffles + 5, EngineHost.PlayedSounds.Count(s => s == "sound_shuffle"));
		string score = table.Screen;
		table.Wait(5);	// every payment of the last hand landed before the score screen
		Assert.Contains("scoreView/Canvas/turnsValue: 5/5", score);
		for (int seat = 0; seat < 6; seat++)
			if (table.Player(seat).status == PlayerModel.playerStatus.playerStatusSitting)
				Assert.Contains(table.Player(seat).playerName + ": " + table.Player(seat).budget + " $", score);
		table.Tap("buttonContinueScore");
		// The score collected is the owner's gain over the 100 start; for example a budget of 130
		// shows 30, and a budget of 100 or less shows 0.
		bool won = table.Player(0).budget > 100;
		string winner = table.Screen;
		Assert.Contains("winnerView/Canvas/myWinnerText: Score collected: " + (won ? table.Player(0).budget - 100 : 0), winner);
		Assert.Contains(won ? "sound: sound_win" : "sound: sound_lose", winner);
		table.Tap("continueButton");
		Assert.Contains("mainMenu/Canvas/buttonStartNewGame", table.Screen);
		Assert.False(table.CanTap("buttonContinue"));
		StatsBundle stats = table.Manager.myStats;
		Assert.Equal(1, stats.played);
		Assert.Equal(1, stats.won + stats.lost);
		// After a restart the finished game leaves nothing to continue, and the single played game
		// is neither lost nor counted twice.
		table.Restart();
		Assert.False(table.CanTap("buttonContinue"));
		Assert.Equal(1, table.Manager.myStats.played);
	}

	[Fact]
	public void AIBetsAndBudgetsKeepToStepsOfTheMinimumBet()
	{
		using Table table = new Table();
		UnityEngine.Random.InitState(5);
		StartFiveHands(table);
		// Every AI bet must lie within minBet..maxBet and be a whole multiple of minBet. Because
		// payouts move those same amounts, each budget also stays a multiple of minBet.
		float minBet = table.Get<float>("minBet"), maxBet = table.Get<float>("maxBet");
		int bets = 0;
		StayUntilScore(table, () =>
		{
			for (int seat = 1; seat < 6; seat++)
			{
				float bet = table.Player(seat).bet;
				if (table.Player(seat).type != PlayerModel.playerType.AI || bet == 0)
					continue;
				bets++;
				Assert.InRange(bet, minBet, maxBet);
				Assert.Equal(0, bet % minBet);
			}
		});
		// This guards against the check passing only because no AI ever bet.
		Assert.True(bets > 0);
		// Five seconds let the last hand's payments land before the budgets are checked.
		table.Wait(5);
		for (int seat = 0; seat < 6; seat++)
			Assert.Equal(0, table.Player(seat).budget % minBet);
	}

	[Fact]
	public void MenuHoldsTheGameAndASavedGameComesBackAfterRestart()
	{
		using Table table = new Table();
		UnityEngine.Random.InitState(4);
		table.NewGame();
		table.Tap("buttonMainMenu");
		table.Wait(5);
		// The state is taken after 5 s in the menu and again 60 s later; equal strings show the
		// game does not advance while the menu is open.
		string held = Snapshot(table);
		table.Wait(60);
		Assert.Equal(held, Snapshot(table));
		Assert.False(table.Manager.playerControls.gameObject.activeInHierarchy);
		table.Tap("buttonContinue");
		Assert.True(table.WaitForOwnerTurn());
		table.Tap("buttonStay");
		Assert.True(table.WaitForOwnerTurn());
		// Saved at the owner's second turn. After Restart and Continue, both the state and the
		// seats shown must match it.
		string saved = Snapshot(table);
		string shown = Seats(table.Screen);
		table.Restart();
		Assert.Contains("mainMenu/Canvas/buttonContinue/Text: Continue", table.Screen);
		table.Tap("buttonContinue");
		Assert.Equal(saved, Snapshot(table));
		Assert.Equal(shown, Seats(table.Screen));
		Assert.True(table.WaitForOwnerTurn());
		int mano = table.Get<int>("Mano");
		table.Tap("buttonStay");
		// Waits at most 600 × 0.5 = 300 simulated seconds for the restored game to reach the next
		// hand.
		for (int i = 0; i < 600 && table.Get<int>("Mano") == mano; i++)
			table.Wait(0.5f);
		Assert.Equal(mano + 1, table.Get<int>("Mano"));
	}

	/// <summary>The game's state: the turn, the hand, the banco, the deck's order and each seat's name, budget, bet and cards.</summary>
	static string Snapshot(Table table)
	{
		// The turn, hand and banco come first, then the deck order, so any change in the deal
		// shows in the string.
		string s = table.Get<int>("ActivePlayer") + "|" + table.Get<int>("Mano") + "|" + table.Get<int>("Banco") + "|" + string.Join(",", table.Get<int[]>("deck_pointer"));
		for (int seat = 0; seat < 6; seat++)
		{
			PlayerModel p = table.Player(seat);
			// Take keeps only the first num_cards_in_hand entries of the hand array, so later
			// slots are left out.
			s += "|" + p.playerName + " " + p.status + " " + p.budget + " " + p.bet + " [" + string.Join(",", p.hand.Take(p.num_cards_in_hand).Select(h => h.index_to_deck)) + "]";
		}
		return s;
	}

	/// <summary>The names and budgets on the table.</summary>
	static string Seats(string screen) => string.Join("\n", screen.Split('\n').Where(l => l.StartsWith("playerInfo") || l.StartsWith("playerBudget")));

	[Fact]
	public void WinnerScreenShowsAnInterstitialFromTheThirdGameOn()
	{
		using Table table = new Table();
		for (int game = 1; game <= 3; game++)
		{
			// Each game gets its own seed, and the number of interstitials shown is cumulative.
			UnityEngine.Random.InitState(game);
			StartFiveHands(table);
			StayUntilScore(table);
			table.Tap("buttonContinueScore");
			// The winner screen needs a second after the tap to become visible.
			table.Wait(1);
			Assert.True(table.Find<winnerView>().isVisible());
			// The first two winner screens show no interstitial; the third shows exactly one.
			Assert.Equal(game < 3 ? 0 : 1, Count("InterstitialAd.Show"));
			table.Tap("continueButton");
		}
	}
}
