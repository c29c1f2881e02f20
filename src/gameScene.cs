/*
 * Builds the whole scene in code, one plain GameObject at a time: the camera, the GameManager with
 * its UI manager and multiplayer helper pointing at each other, sixteen generated sound clips, the
 * table objects and prefabs, the bet controls, and then eleven menu views. Small helpers make
 * children, canvases, labels and buttons. Each view helper creates a root holding the view
 * component and a child canvas, fills the view's fields, and joins every button's onClick to a
 * method on the view, the UIManagerScript or the GameManager. Each call to build makes a full new
 * set of these objects.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// The game's scene, built in code: every object the scripts' fields ask for, each public field set
/// as the inspector would, and each button joined to its handler. The host loads it.
/// </summary>
public static class gameScene
{
	/// <summary>
	/// multiplayerURL is the address of the multiplayer service, set as the inspector sets
	/// multiplayerSupport.renravikMPURL.
	/// </summary>
	public static void build(string multiplayerURL)
	{
		GameObject cameraObject = new GameObject("Main Camera");
		cameraObject.AddComponent<Camera>().orthographicSize = 5f;

		GameObject managerObject = new GameObject("GameManager");
		// The AudioSource is added first, so it already exists on the object when the GameManager
		// component is created.
		managerObject.AddComponent<AudioSource>();
		GameManager manager = managerObject.AddComponent<GameManager>();
		UIManagerScript ui = new GameObject("UIManager").AddComponent<UIManagerScript>();
		multiplayerSupport mp = new GameObject("multiplayerSupport").AddComponent<multiplayerSupport>();
		// These links are set after each AddComponent, and Unity runs Awake inside AddComponent
		// for an active object. Any Awake of these three components therefore still sees the
		// fields unset; they can be used from Start on.
		ui.delegateReference = manager;
		mp.delegateReference = manager;
		mp.uiManager = ui;
		mp.renravikMPURL = multiplayerURL;
		manager.uiManager = ui;
		manager.myMultiplayerSupport = mp;
		// Every sound field gets its own clip from clip(), named after the field.
		manager.sound_shuffle = clip("sound_shuffle");
		manager.sound_flip = clip("sound_flip");
		manager.sound_fruscio = clip("sound_fruscio");
		manager.sound_win = clip("sound_win");
		manager.sound_lose = clip("sound_lose");
		manager.sound_select = clip("sound_select");
		manager.sound_done = clip("sound_done");
		manager.sound_trash = clip("sound_trash");
		manager.sound_7mezzo = clip("sound_7mezzo");
		manager.sound_carta = clip("sound_carta");
		manager.sound_coin_start = clip("sound_coin_start");
		manager.sound_coin_end = clip("sound_coin_end");
		manager.sound_kick = clip("sound_kick");
		manager.sound_register = clip("sound_register");
		manager.sound_sballa = clip("sound_sballa");
		manager.sound_sta = clip("sound_sta");

		// table
		GameObject backgroundObject = new GameObject("background");
		// The renderer goes on the same object as gameViewBackground and exists before that
		// component is added.
		backgroundObject.AddComponent<SpriteRenderer>();
		manager.myBackground = backgroundObject.AddComponent<gameViewBackground>();
		// Both highlights use the same ModeHighlight component, each on its own sprite object.
		manager.modeHighlightObject = sprite("modeHighlight").AddComponent<ModeHighlight>();
		manager.bancoHighlightObject = sprite("bancoHighlight").AddComponent<ModeHighlight>();
		// deckAssetsHandler's Awake runs inside this AddComponent and loads deck 0, so cardFaces
		// and cardBack are filled before the card prefab below is made.
		manager.deckHandler = new GameObject("deckHandler").AddComponent<deckAssetsHandler>();
		// Each prefab is built by its helper and passed through EngineHost.AsPrefab; the field
		// holds what that call returns.
		manager.cardPrefab = cardPrefab();
		manager.coinsPilePrefab = coinsPilePrefab();
		manager.playerHighlightPrefab = playerHighlightPrefab();
		manager.pointTagPrefab = pointTagPrefab();
		manager.playerInfoPrefab = playerInfoPrefab();
		manager.playerBudgetPrefab = playerBudgetPrefab();
		// gameView is given the UI manager so its main menu and cancel buttons call it. It is
		// stored on the manager, not in a UI_ field.
		manager.gameView = gameView(ui);
		manager.playerControls = betWheel(manager);

		// menus
		ui.UI_mainMenu = mainMenu(ui, mp);
		ui.UI_helpView = helpView(ui, manager);
		ui.UI_rulesView = rulesView(ui, manager);
		ui.UI_winnerView = winnerView(manager);
		ui.UI_setupGameView = setupGameView(ui, manager);
		ui.UI_scoreView = scoreView(manager);
		ui.UI_backgroundsView = backgroundsView(ui, manager);
		ui.UI_cardsView = cardsView(ui, manager);
		ui.UI_soundsView = soundsView(ui, manager);
		ui.UI_statsView = statsView(ui, manager);
		ui.UI_shopView = shopView(ui, manager);
	}

	/// <summary>
	/// 4410 samples, one channel, 44100 Hz, not streamed, so each clip lasts 4410 / 44100 = 0.1 s.
	/// No sample data is written to it here.
	/// </summary>
	static AudioClip clip(string name)
	{
		return AudioClip.Create(name, 4410, 1, 44100, false);
	}

	static GameObject child(GameObject parent, string name)
	{
		GameObject g = new GameObject(name);
		// With worldPositionStays false the new object keeps its default local position, rotation
		// and scale, so it sits at its parent's origin.
		g.transform.SetParent(parent.transform, false);
		return g;
	}

	static T child<T>(GameObject parent, string name) where T : Component
	{
		// The component is added to the new child, not to the parent, and the component itself is
		// returned.
		return child(parent, name).AddComponent<T>();
	}

	static GameObject sprite(string name)
	{
		GameObject g = new GameObject(name);
		g.AddComponent<SpriteRenderer>();
		return g;
	}

	static Canvas canvas(GameObject parent)
	{
		// Every canvas is a child named "Canvas" of the object passed in.
		return child<Canvas>(parent, "Canvas");
	}

	static Text label(GameObject parent, string name)
	{
		// A bare Text child; no font or string is set here.
		return child<Text>(parent, name);
	}

	/// <summary>
	/// A button with its image and a Text child, joined to its handler.
	/// </summary>
	static Button button(GameObject parent, string name, UnityAction onClick)
	{
		GameObject g = child(parent, name);
		g.AddComponent<Image>();
		Button b = g.AddComponent<Button>();
		// This is the only Text under the button, so GetComponentInChildren<Text>() on the button
		// finds it. Views rely on this, for example refreshLanguage setting buttonBack's text, and
		// so do the value fields filled below.
		label(g, "Text");
		// AddListener appends, so the handler given here is the button's only listener.
		b.onClick.AddListener(onClick);
		return b;
	}

	/// <summary>
	/// A view's root object, with its holding canvas as a child.
	/// </summary>
	static T view<T>(string name, out GameObject holding) where T : MonoBehaviour
	{
		GameObject root = new GameObject(name);
		// The canvas is a child of the root. ShowMe deactivates holdingCanvas.gameObject, so only
		// that child goes inactive while the view component on the root stays active and can show
		// it again.
		holding = canvas(root).gameObject;
		return root.AddComponent<T>();
	}

	static GameObject cardPrefab()
	{
		GameObject g = sprite("card");
		// CardModel.Awake looks up the SpriteRenderer during this AddComponent, so the renderer
		// added by sprite() has to exist first; otherwise spriteRenderer stays null and ToggleFace
		// and tintCard break.
		g.AddComponent<CardModel>();
		return EngineHost.AsPrefab(g);
	}

	static GameObject coinsPilePrefab()
	{
		GameObject g = sprite("coinsPile");
		coinsPileModel pile = g.AddComponent<coinsPileModel>();
		// Five coins. With minBet 1 and maxBet 5, a value of 3 gives (3 - 1) / (5 - 1) = 0.5, and
		// 1 + RoundToInt(4 * 0.5) = 3 coins shown; 5 or more shows all five, and -1 shows none.
		pile.pileOfCoins = new GameObject[5];
		for (int i = 0; i < pile.pileOfCoins.Length; i++)
			pile.pileOfCoins[i] = child<SpriteRenderer>(g, "coin" + i).gameObject;
		// The label sits on the pile's own canvas. updateCoins reads it with
		// GetComponentInChildren<Text>(), which finds the Text on the label object itself, and
		// hides the whole label object when the value is -1.
		pile.coinsValue = label(canvas(g).gameObject, "coinsValue").gameObject;
		return EngineHost.AsPrefab(g);
	}

	static GameObject playerHighlightPrefab()
	{
		GameObject g = sprite("playerHighlight");
		playerHighlightModel h = g.AddComponent<playerHighlightModel>();
		h.highlightBackground = child<Image>(canvas(g).gameObject, "highlightBackground");
		return EngineHost.AsPrefab(g);
	}

	static GameObject pointTagPrefab()
	{
		GameObject g = sprite("pointsTag");
		pointsTagModel tag = g.AddComponent<pointsTagModel>();
		GameObject c = canvas(g).gameObject;
		tag.totalPointsBackground = child<Image>(c, "totalPointsBackground");
		tag.totalPoints = label(c, "totalPoints").gameObject;
		tag.visiblePointsBackground = child<Image>(c, "visiblePointsBackground");
		tag.visiblePoints = label(c, "visiblePoints").gameObject;
		return EngineHost.AsPrefab(g);
	}

	static GameObject playerInfoPrefab()
	{
		GameObject g = sprite("playerInfo");
		playerInfoModel info = g.AddComponent<playerInfoModel>();
		GameObject c = canvas(g).gameObject;
		info.playerInfoBackground = child<Image>(c, "playerInfoBackground");
		info.playerName = label(c, "playerName").gameObject;
		return EngineHost.AsPrefab(g);
	}

	static GameObject playerBudgetPrefab()
	{
		GameObject g = sprite("playerBudget");
		playerBudgetModel budget = g.AddComponent<playerBudgetModel>();
		// The budget keeps its canvas; the Animation child is created but not stored in a field.
		budget.innerCanvas = canvas(g);
		child<Animation>(budget.innerCanvas.gameObject, "budgetAnimation");
		budget.budgetBackground = child<Image>(budget.innerCanvas.gameObject, "budgetBackground");
		budget.playerBudget = label(budget.innerCanvas.gameObject, "playerBudget").gameObject;
		return EngineHost.AsPrefab(g);
	}

	static gameViewUI gameView(UIManagerScript ui)
	{
		GameObject holding;
		gameViewUI v = view<gameViewUI>("gameView", out holding);
		v.holdingCanvas = holding.GetComponent<Canvas>();
		v.bannerBackground = child<Image>(holding, "bannerBackground").gameObject;
		v.buttonMainMenu = button(holding, "buttonMainMenu", ui.GoToMainMenu).gameObject;
		v.currentTurn = label(holding, "currentTurn");
		// The tip's Text child is created but not stored in a field.
		v.tipMessage = child<CanvasGroup>(holding, "tipMessage").gameObject;
		label(v.tipMessage, "Text");
		v.waitingView = child(holding, "waitingView");
		v.waitingMessage = label(v.waitingView, "waitingMessage");
		// The cancel button lives inside waitingView, so it is hidden whenever that object is
		// inactive; only its Text is kept, and a tap calls ui.cancelMultiplayer.
		v.buttonCancelText = button(v.waitingView, "buttonCancel", ui.cancelMultiplayer).GetComponentInChildren<Text>();
		v.playerGameMsg = child<CanvasGroup>(holding, "playerGameMsg").gameObject;
		child<Animation>(v.playerGameMsg, "playerGameMsgAnimation");
		v.playerGameMsgBackground = child<Image>(v.playerGameMsg, "playerGameMsgBackground").gameObject;
		v.playerGameMsgText = label(v.playerGameMsg, "playerGameMsgText").gameObject;
		v.mpOpponentInfo = child(holding, "mpOpponentInfo");
		v.mpOpponentName = label(v.mpOpponentInfo, "mpOpponentName");
		v.mpOpponentWaiting = child(v.mpOpponentInfo, "mpOpponentWaiting");
		return v;
	}

	static renravikBetWheel betWheel(GameManager manager)
	{
		GameObject g = new GameObject("betWheel");
		renravikBetWheel wheel = g.AddComponent<renravikBetWheel>();
		wheel.delegateReference = manager;
		GameObject c = canvas(g).gameObject;
		// showBet writes betText and sets buttonRaise and buttonLower interactable, so all three
		// must be set before resetBet, showMe or lockBet run. lockBet disables only those two, so
		// card and stay remain usable.
		wheel.betText = label(c, "betText");
		// raiseBet and lowerBet clamp to the range: with max 5 and step 1, raising from 5 stays at
		// 5.
		wheel.buttonRaise = button(c, "buttonRaiseBet", wheel.raiseBet);
		wheel.buttonLower = button(c, "buttonLowerBet", wheel.lowerBet);
		wheel.buttonCard = button(c, "buttonCard", wheel.askCard);
		wheel.buttonStay = button(c, "buttonStay", wheel.stay);
		return wheel;
	}

	static mainMenuView mainMenu(UIManagerScript ui, multiplayerSupport mp)
	{
		GameObject holding;
		mainMenuView v = view<mainMenuView>("mainMenu", out holding);
		v.holdingCanvas = holding.GetComponent<Canvas>();
		v.uiManager = ui;
		v.myMPHandler = mp;
		v.AppName = label(holding, "AppName");
		v.buttonContinue = button(holding, "buttonContinue", ui.ContinueGame);
		v.buttonStartNewGame = button(holding, "buttonStartNewGame", ui.StartNewGame);
		v.buttonMultiplayer = button(holding, "buttonMultiplayer", ui.GoToMultiplayer);
		// The find and invite buttons are children of this animated container. Each button's
		// SpinningWheel child is a plain object with no component of its own.
		v.multiplayerButtonsContainer = child<Animation>(holding, "multiplayerButtons").gameObject;
		v.buttonFindPlayer = button(v.multiplayerButtonsContainer, "buttonFindPlayer", ui.FindPlayer);
		child(v.buttonFindPlayer.gameObject, "SpinningWheel");
		v.buttonInvitePlayer = button(v.multiplayerButtonsContainer, "buttonInvitePlayer", ui.InvitePlayer);
		child(v.buttonInvitePlayer.gameObject, "SpinningWheel");
		v.buttonBackground = button(holding, "buttonBackground", ui.GoToBackgrounds);
		v.buttonRules = button(holding, "buttonRules", ui.GoToRules);
		v.buttonStats = button(holding, "buttonStats", ui.GoToStats);
		v.buttonCards = button(holding, "buttonCards", ui.GoToCards);
		v.buttonSounds = button(holding, "buttonSounds", ui.GoToSounds);
		v.buttonHelp = button(holding, "buttonHelp", ui.GoToHelp);
		v.buttonLanguage = button(holding, "buttonLanguage", ui.toggleLanguage);
		v.buttonQuit = button(holding, "buttonQuit", ui.QuitApp);
		v.buttonBuyNoAds = button(holding, "buttonBuyNoAds", ui.GoToShop);
		// The message box is a CanvasGroup holding the text and a close button that calls
		// ui.hideMessages.
		v.MessageContainer = child<CanvasGroup>(holding, "MessageContainer").gameObject;
		v.TextMessage = label(v.MessageContainer, "TextMessage");
		v.ButtonCloseMessage = button(v.MessageContainer, "ButtonCloseMessage", ui.hideMessages);
		return v;
	}

	static helpView helpView(UIManagerScript ui, GameManager manager)
	{
		GameObject holding;
		helpView v = view<helpView>("helpView", out holding);
		v.holdingCanvas = holding.GetComponent<Canvas>();
		v.delegateReference = manager;
		v.TextTitle = label(holding, "TextTitle");
		v.buttonFAQ = button(holding, "buttonFAQ", v.showFAQ);
		v.buttonContactUs = button(holding, "buttonContactUs", v.showContactUs);
		v.buttonWebsite = button(holding, "buttonWebsite", v.visitWebsite);
		v.buttonFacebook = button(holding, "buttonFacebook", v.visitFacebook);
		v.buttonTwitter = button(holding, "buttonTwitter", v.visitTwitter);
		// Leads to the shop, as the main menu's buttonBuyNoAds does.
		v.buttonNoAds = button(holding, "buttonNoAds", ui.GoToShop);
		v.paidVersionText = label(holding, "paidVersionText");
		v.creditsText = label(holding, "creditsText");
		v.VersionNumber = label(holding, "VersionNumber");
		v.buttonBack = button(holding, "buttonBack", ui.GoToMainMenu);
		return v;
	}

	static rulesView rulesView(UIManagerScript ui, GameManager manager)
	{
		GameObject holding;
		rulesView v = view<rulesView>("rulesView", out holding);
		v.holdingCanvas = holding.GetComponent<Canvas>();
		v.delegateReference = manager;
		v.TextTitle = label(holding, "TextTitle");
		v.difficulty_RuleName = label(holding, "difficulty_RuleName");
		// The rule's value is the Text inside buttonDifficulty, so tapping the shown value calls
		// SwitchDifficulty.
		Button value = button(holding, "buttonDifficulty", v.SwitchDifficulty);
		v.difficulty_RuleValue = value.GetComponentInChildren<Text>();
		v.buttonBack = button(holding, "buttonBack", ui.GoToMainMenu);
		return v;
	}

	static winnerView winnerView(GameManager manager)
	{
		GameObject holding;
		winnerView v = view<winnerView>("winnerView", out holding);
		v.holdingCanvas = holding.GetComponent<Canvas>();
		v.delegateReference = manager;
		v.myBackground = child<Image>(holding, "myBackground").gameObject;
		v.myBackgroundWin = child(holding, "myBackgroundWin");
		v.myBackgroundWinAnimations = child(holding, "myBackgroundWinAnimations");
		v.myBackgroundLose = child(holding, "myBackgroundLose");
		v.myBackgroundLoseAnimations = child(holding, "myBackgroundLoseAnimations");
		v.myWinnerText = label(holding, "myWinnerText").gameObject;
		v.myWinnerText.AddComponent<Animation>();
		v.textCollectScore = label(holding, "textCollectScore");
		// Continuing from the winner view calls the GameManager, not the UI manager.
		v.continueButton = button(holding, "continueButton", manager.LeaveWinnerView);
		return v;
	}

	static setupGameView setupGameView(UIManagerScript ui, GameManager manager)
	{
		GameObject holding;
		setupGameView v = view<setupGameView>("setupGameView", out holding);
		v.holdingCanvas = holding.GetComponent<Canvas>();
		v.delegateReference = manager;
		v.TextTitle = label(holding, "TextTitle");
		v.seatValue = new Text[6];
		// Seat 0 is a plain label with no handler; only seats 1 to 5 can be switched.
		v.seatValue[0] = label(holding, "seat0");
		for (int i = 1; i < 6; i++)
		{
			// A C# for loop shares one variable across iterations, so lambdas capturing i would
			// all see its final value, 6. The copy makes buttonSeat3 call SwitchSeat(3).
			int seat = i;
			v.seatValue[i] = button(holding, "buttonSeat" + i, () => v.SwitchSeat(seat)).GetComponentInChildren<Text>();
		}
		v.budgetName = label(holding, "budgetName");
		// Budget, bet and hands each show their value as the text of the button that switches it.
		v.budgetValue = button(holding, "buttonBudget", v.SwitchBudget).GetComponentInChildren<Text>();
		v.betName = label(holding, "betName");
		v.betValue = button(holding, "buttonBet", v.SwitchBet).GetComponentInChildren<Text>();
		v.handsName = label(holding, "handsName");
		v.handsValue = button(holding, "buttonHands", v.SwitchHands).GetComponentInChildren<Text>();
		v.buttonStartGame = button(holding, "buttonStartGame", ui.StartActualGame);
		v.buttonBack = button(holding, "buttonBack", ui.GoToMainMenu);
		return v;
	}

	static scoreView scoreView(GameManager manager)
	{
		GameObject holding;
		scoreView v = view<scoreView>("scoreView", out holding);
		v.holdingCanvas = holding.GetComponent<Canvas>();
		v.delegateReference = manager;
		v.TextTitle = label(holding, "TextTitle");
		// Six score labels, playerScore0 to playerScore5, the same count as the seats.
		v.playerScore = new Text[6];
		for (int i = 0; i < 6; i++)
			v.playerScore[i] = label(holding, "playerScore" + i);
		v.gainsName = label(holding, "gainsName");
		v.gainsValue = label(holding, "gainsValue");
		v.turnsName = label(holding, "turnsName");
		v.turnsValue = label(holding, "turnsValue");
		// Continuing from the score view calls the GameManager's LeaveScoreView.
		v.buttonContinueScore = button(holding, "buttonContinueScore", manager.LeaveScoreView);
		return v;
	}

	static backgroundsView backgroundsView(UIManagerScript ui, GameManager manager)
	{
		GameObject holding;
		backgroundsView v = view<backgroundsView>("backgroundsView", out holding);
		v.holdingCanvas = holding.GetComponent<Canvas>();
		v.delegateReference = manager;
		v.TextTitle = label(holding, "TextTitle");
		v.background_Name = label(holding, "background_Name");
		// The shown value is the button's own text. With 3 backgrounds, a tap at index 2 picks (2
		// + 1) % 3 = 0, and refreshBackgroundValue then writes "1/3".
		v.background_Value = button(holding, "buttonBackgroundValue", v.SwitchBackground).GetComponentInChildren<Text>();
		v.buttonBack = button(holding, "buttonBack", ui.GoToMainMenu);
		return v;
	}

	static cardsView cardsView(UIManagerScript ui, GameManager manager)
	{
		GameObject holding;
		cardsView v = view<cardsView>("cardsView", out holding);
		v.holdingCanvas = holding.GetComponent<Canvas>();
		v.delegateReference = manager;
		v.TextTitle = label(holding, "TextTitle");
		v.deck_Name = label(holding, "deck_Name");
		// The deck name is the button's own text; SwitchDeck rewrites it with the next deck's
		// name.
		v.deck_Value = button(holding, "buttonDeck", v.SwitchDeck).GetComponentInChildren<Text>();
		v.buttonBack = button(holding, "buttonBack", ui.GoToMainMenu);
		return v;
	}

	static soundsView soundsView(UIManagerScript ui, GameManager manager)
	{
		GameObject holding;
		soundsView v = view<soundsView>("soundsView", out holding);
		v.holdingCanvas = holding.GetComponent<Canvas>();
		v.delegateReference = manager;
		v.TextTitle = label(holding, "TextTitle");
		// Each of the four settings has a name label and a value shown on the button that switches
		// it.
		v.music_Name = label(holding, "music_Name");
		v.music_Value = button(holding, "buttonMusic", v.SwitchMusic).GetComponentInChildren<Text>();
		v.musicVolume_Name = label(holding, "musicVolume_Name");
		v.musicVolume_Value = button(holding, "buttonMusicVolume", v.SwitchMusicVolume).GetComponentInChildren<Text>();
		v.sounds_Name = label(holding, "sounds_Name");
		v.sounds_Value = button(holding, "buttonSounds", v.SwitchSounds).GetComponentInChildren<Text>();
		v.soundVolume_Name = label(holding, "soundVolume_Name");
		v.soundVolume_Value = button(holding, "buttonSoundVolume", v.SwitchSoundVolume).GetComponentInChildren<Text>();
		v.buttonBack = button(holding, "buttonBack", ui.GoToMainMenu);
		return v;
	}

	static statsView statsView(UIManagerScript ui, GameManager manager)
	{
		GameObject holding;
		statsView v = view<statsView>("statsView", out holding);
		v.holdingCanvas = holding.GetComponent<Canvas>();
		v.delegateReference = manager;
		v.TextTitle = label(holding, "TextTitle");
		// The stats are plain labels with no handlers; back is the only button on this screen.
		v.played_Name = label(holding, "played_Name");
		v.played_Value = label(holding, "played_Value");
		v.won_Name = label(holding, "won_Name");
		v.won_Value = label(holding, "won_Value");
		v.lost_Name = label(holding, "lost_Name");
		v.lost_Value = label(holding, "lost_Value");
		v.dropped_Name = label(holding, "dropped_Name");
		v.dropped_Value = label(holding, "dropped_Value");
		v.score_Name = label(holding, "score_Name");
		v.score_Value = label(holding, "score_Value");
		v.leaderboard_Name = label(holding, "leaderboard_Name");
		v.leaderboard_Value = label(holding, "leaderboard_Value");
		v.buttonBack = button(holding, "buttonBack", ui.GoToMainMenu);
		return v;
	}

	static shopView shopView(UIManagerScript ui, GameManager manager)
	{
		GameObject holding;
		shopView v = view<shopView>("shopView", out holding);
		v.holdingCanvas = holding.GetComponent<Canvas>();
		v.delegateReference = manager;
		v.TextTitle = label(holding, "TextTitle");
		v.TextDescription = label(holding, "TextDescription");
		v.TextMessage = label(holding, "TextMessage");
		// Buying calls the view's own BuyNoAds; TextMessage is a plain label.
		v.buttonBuy = button(holding, "buttonBuy", v.BuyNoAds);
		v.buttonBack = button(holding, "buttonBack", ui.GoToMainMenu);
		return v;
	}
}
