/*
 * Checks the menu's settings screens as a player reaches them: difficulty and language,
 * background, deck, sounds, stats, help, the no-ads purchase, quitting and a change of screen
 * size. Most tests change a setting and then call Restart or Start to show that it comes back from
 * the saved preferences. The purchase test sets StandInStore.AnswerPaid to get a paid answer and
 * clears it in a finally block so later tests are unaffected.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// The menu's settings screens, help, shop, language, quit and screen size, as a player reaches them.
/// </summary>
public class MenuTests
{
	[Fact]
	public void DifficultyStepsInTheLanguageAndRestartsTheGameOnce()
	{
		using Table table = new Table();
		table.NewGame();
		Assert.True(table.WaitForOwnerTurn());
		table.Tap("buttonMainMenu");
		// The flag switches the menu to Italian, so the difficulty labels below are Italian.
		table.Tap("buttonLanguage");
		table.Tap("buttonRules");
		Assert.Contains("rulesView/Canvas/buttonDifficulty/Text: Medio", table.Screen);
		// Difficulty cycles from the medium setting to the easy one and then to the hard one.
		table.Tap("buttonDifficulty");
		Assert.Contains("rulesView/Canvas/buttonDifficulty/Text: Facile", table.Screen);
		table.Tap("buttonDifficulty");
		Assert.Contains("rulesView/Canvas/buttonDifficulty/Text: Difficile", table.Screen);
		table.Tap("buttonBack");
		// After a difficulty change, Continue opens setup instead of resuming, so the game
		// restarts with the new setting.
		table.Tap("buttonContinue");
		Assert.Contains("setupGameView/Canvas/buttonStartGame", table.Screen);
		table.Tap("buttonStartGame");
		table.Wait(5);
		Assert.True(table.WaitForOwnerTurn());
		// On the second Continue neither setup nor the menu appears, because the restart happens
		// only once per change.
		table.Tap("buttonMainMenu");
		table.Tap("buttonContinue");
		string screen = table.Screen;
		Assert.DoesNotContain("setupGameView", screen);
		Assert.DoesNotContain("mainMenu/Canvas", screen);
	}

	/// <summary>
	/// One tap on difficulty makes PAVIDO the easiest style used and two taps make it AVVENTATO.
	/// Each AI seat must play that style or the next one.
	/// </summary>
	[Theory]
	[InlineData(1, PlayerModel.aiIndex.ai_index_PAVIDO)]
	[InlineData(2, PlayerModel.aiIndex.ai_index_AVVENTATO)]
	public void AISeatsPlayTheStylesOfTheDifficulty(int taps, PlayerModel.aiIndex easiest)
	{
		using Table table = new Table();
		table.Tap("buttonRules");
		for (int i = 0; i < taps; i++)
			table.Tap("buttonDifficulty");
		table.Tap("buttonBack");
		table.NewGame();
		for (int seat = 1; seat < 6; seat++)
		{
			Assert.Equal(PlayerModel.playerType.AI, table.Player(seat).type);
			Assert.InRange(table.Player(seat).ai_index, easiest, easiest + 1);
		}
		Assert.Equal(3f, table.Get<float[,]>("AIsP")[5, 4]);
	}

	[Fact]
	public void BackgroundIsShownAndKept()
	{
		using Table table = new Table();
		table.Tap("buttonBackground");
		// The label counts from 1, so the second background is the resource named background1.
		Assert.Contains("backgroundsView/Canvas/buttonBackgroundValue/Text: 1/17", table.Screen);
		table.Tap("buttonBackgroundValue");
		Assert.Contains("backgroundsView/Canvas/buttonBackgroundValue/Text: 2/17", table.Screen);
		Sprite chosen = Resources.Load<Sprite>("backgrounds/background1");
		Assert.Same(chosen, table.Manager.myBackground.spriteRenderer.sprite);
		table.Restart();
		Assert.Same(chosen, table.Manager.myBackground.spriteRenderer.sprite);
	}

	[Fact]
	public void DeckRedrawsTheCardsAndIsKept()
	{
		using Table table = new Table();
		table.Tap("buttonCards");
		Assert.Contains("cardsView/Canvas/buttonDeck/Text: Napoletane", table.Screen);
		table.Tap("buttonDeck");
		// The deck redraw needs a frame, so a second passes before the card sprite is checked.
		table.Wait(1);
		Assert.Contains("cardsView/Canvas/buttonDeck/Text: Piacentine", table.Screen);
		// The first card shows the back of the second deck's sprites.
		Sprite back = Resources.Load<Sprite>("decks/1/back");
		Assert.Same(back, table.Manager.deck[0].spriteRenderer.sprite);
		table.Restart();
		table.Wait(1);
		Assert.Same(back, table.Manager.deck[0].spriteRenderer.sprite);
		table.Tap("buttonCards");
		Assert.Contains("cardsView/Canvas/buttonDeck/Text: Piacentine", table.Screen);
	}

	[Fact]
	public void SoundSettingsAreKept()
	{
		using Table table = new Table();
		table.Tap("buttonSounds");
		table.Tap("buttonMusic");
		table.Tap("buttonMusicVolume");
		table.Tap("buttonSoundVolume");
		// The second tap on buttonSounds is on the sounds view, where it turns sound effects off.
		table.Tap("buttonSounds");
		table.Restart();
		// Music stays on after the restart, so the audio source is playing.
		Assert.True(table.Manager.audio.isPlaying);
		_ = table.Screen; // the sounds listed so far
		table.Tap("buttonSounds");
		string screen = table.Screen;
		Assert.Contains("soundsView/Canvas/buttonMusic/Text: On", screen);
		Assert.Contains("soundsView/Canvas/buttonMusicVolume/Text: 60%", screen);
		Assert.Contains("soundsView/Canvas/buttonSounds/Text: Off", screen);
		Assert.Contains("soundsView/Canvas/buttonSoundVolume/Text: 100%", screen);
		// With sound effects off, the taps on the sounds view play no select sound.
		Assert.DoesNotContain("sound: sound_select", screen);

		// The seats' bets make no sound either.
		table.Tap("buttonBack");
		table.NewGame();
		Assert.True(table.WaitForOwnerTurn());
		Assert.Contains(table.Get<PlayerModel[]>("player").Skip(1), p => p.bet > 0);
		Assert.DoesNotContain("sound: sound_coin_start", table.Screen);
	}

	[Fact]
	public void StatsCountADroppedGame()
	{
		using Table table = new Table();
		UnityEngine.Random.InitState(7);
		table.NewGame();
		// Plays until hand 3 and then leaves for the menu. The next new game counts the left game
		// as dropped.
		while (table.WaitForOwnerTurn() && table.Get<int>("Mano") < 3)
			table.Tap("buttonStay");
		table.Tap("buttonMainMenu");
		table.NewGame();
		table.Tap("buttonMainMenu");
		table.Tap("buttonStats");
		string screen = table.Screen;
		// Two games were started, neither finished, and one was dropped, so won, lost and score
		// stay 0.
		Assert.Contains("statsView/Canvas/played_Value: 2", screen);
		Assert.Contains("statsView/Canvas/won_Value: 0", screen);
		Assert.Contains("statsView/Canvas/lost_Value: 0", screen);
		Assert.Contains("statsView/Canvas/dropped_Value: 1", screen);
		Assert.Contains("statsView/Canvas/score_Value: 0", screen);
		Assert.Contains("statsView/Canvas/leaderboard_Value: 0", screen);
	}

	[Fact]
	public void HelpOpensItsAddressesAndShowsTheVersion()
	{
		using Table table = new Table();
		table.Tap("buttonHelp");
		foreach (string button in new[] { "buttonFAQ", "buttonContactUs", "buttonWebsite", "buttonFacebook", "buttonTwitter" })
			table.Tap(button);
		string screen = table.Screen;
		Assert.Contains("helpView/Canvas/VersionNumber: 1.0", screen);
		Assert.Contains("helpView/Canvas/paidVersionText: Free version", screen);
		Assert.Contains("opened: http://www.cardstudio.example/website/faq.php#faq", screen);
		Assert.Contains("opened: mailto:info@cardstudio.example?subject=", screen);
		Assert.Contains("opened: http://www.cardstudio.example\n", screen);
		Assert.Contains("opened: http://www.facebook.com/cardstudiogame", screen);
		Assert.Contains("opened: http://twitter.com/cardstudio", screen);
		// The contact button is the second one tapped, so its address is at index 1 of the opened
		// URLs.
		string mail = EngineHost.OpenedUrls[1];
		Assert.Contains("Version: " + Application.productName + ", " + Application.version, mail);
		Assert.Contains("Device: " + SystemInfo.deviceType + ", " + SystemInfo.deviceModel, mail);
	}

	[Fact]
	public void PaidPurchaseRemovesTheAds()
	{
		using Table table = new Table();
		// Eleven seconds let the banner load first, so the purchase has a banner to remove.
		table.Wait(11);
		table.Tap("buttonHelp");
		table.Tap("buttonNoAds");
		table.Tap("buttonBuy");
		string screen = table.Screen;
		Assert.Contains("mainMenu/Canvas/buttonStartNewGame", screen);
		// The first attempt gets an unpaid answer and leaves the banner in place.
		Assert.Contains("shopView/Canvas/TextMessage: The purchase did not go through.", screen);
		Assert.DoesNotContain("BannerView.Hide", AdsRecord.Calls);
		Assert.True(table.Manager.gameView.bannerBackground.activeSelf);
		try
		{
			StandInStore.AnswerPaid = true;
			table.Tap("buttonBuy");
		}
		finally
		{
			StandInStore.AnswerPaid = false;
		}
		table.Wait(1);
		// The last two ad calls after the paid purchase hide and then destroy the banner.
		Assert.Equal(new[] { "BannerView.Hide", "BannerView.Destroy" }, AdsRecord.Calls.Skip(AdsRecord.Calls.Count - 2));
		Assert.False(table.CanTap("buttonBuyNoAds"));
		Assert.False(table.Manager.gameView.bannerBackground.activeSelf);
		table.Tap("buttonHelp");
		Assert.False(table.CanTap("buttonNoAds"));
		Assert.Contains("helpView/Canvas/paidVersionText: Full version, no ads", table.Screen);
	}

	[Fact]
	public void FlagStepsTheLanguageAndKeepsIt()
	{
		using Table table = new Table();
		table.Tap("buttonLanguage");
		Assert.Contains("mainMenu/Canvas/buttonStartNewGame/Text: Nuova partita", table.Screen);
		table.Tap("buttonStartNewGame"); // saves the settings
		table.Restart();
		Assert.Contains("mainMenu/Canvas/buttonStartNewGame/Text: Nuova partita", table.Screen);
		table.Tap("buttonLanguage");
		Assert.Contains("mainMenu/Canvas/buttonStartNewGame/Text: New game", table.Screen);
	}

	[Fact]
	public void QuitEndsTheProgramWithTheSettingsSaved()
	{
		using Table table = new Table();
		table.Tap("buttonSounds");
		table.Tap("buttonSounds"); // the sounds view's: sounds off
		table.Tap("buttonBack");
		table.Tap("buttonQuit");
		// Quit asks the engine to end the program, and Start then loads the game again from the
		// saved preferences.
		Assert.True(EngineHost.QuitRequested);
		table.Start();
		Assert.False(table.Manager.there_is_sound);
	}

	[Fact]
	public void NewScreenSizeLaysTheTableOutAgain()
	{
		using Table table = new Table();
		Vector3 scale = table.Manager.myBackground.transform.localScale;
		Transform marker = table.Get<playerHighlightModel[]>("playersHighlights")[1].transform;
		Vector3 position = marker.position;
		// A different resolution is noticed within a second, which rescales the background and
		// moves the seat markers.
		Screen.SetResolution(1920, 1080, true);
		table.Wait(1);
		Assert.Equal(1920f, table.Manager.lastScreenWidth);
		Assert.NotEqual(scale, table.Manager.myBackground.transform.localScale);
		Assert.NotEqual(position, marker.position);
	}
}
