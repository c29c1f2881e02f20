/*
 * Routes menu button presses to the UI panels and to the GameManager in delegateReference. Most
 * navigation handlers play the default sound, call CloseAllMenuViews and then open one view, so
 * one menu panel is open at a time. The score and winner views sit outside that set and are driven
 * by ShowScoreView and ShowWinnerView. The class also holds sysLanguageCode, which
 * initSystemLanguageCode seeds from the device and toggleLanguage cycles, and it passes
 * multiplayer search and invite state between the GameManager and the main menu.
 */
using UnityEngine;
using SmartLocalization;

public class UIManagerScript : MonoBehaviour {

	public mainMenuView UI_mainMenu;
	public backgroundsView UI_backgroundsView;
	public rulesView UI_rulesView;
	public statsView UI_statsView;
	public cardsView UI_cardsView;
	public soundsView UI_soundsView;
	public helpView UI_helpView;
	public shopView UI_shopView;
	public setupGameView UI_setupGameView;
	public scoreView UI_scoreView;
	public winnerView UI_winnerView;
	
	public GameManager delegateReference;

	/// <summary>
	/// Current language code; toggleLanguage uses it as the starting point for the next step in the
	/// cycle.
	/// </summary>
	public string sysLanguageCode = "en";

	// Use this for initialization
	private void Start () {

		UI_scoreView.gameObject.SetActive(true); // inner Rect of the Winner is disabled too
		UI_rulesView.gameObject.SetActive(true);
	}

	/// <summary>
	/// Resets to "en" first, so a device culture without a loaded language falls back to English;
	/// the chosen code is applied and also returned.
	/// </summary>
	public string initSystemLanguageCode() {
		LanguageManager lm = LanguageManager.Instance;
		sysLanguageCode = "en";
			
		SmartCultureInfo sCulture = lm.GetDeviceCultureIfSupported();
		if(sCulture != null)
		{	// System culture change possible to one of the loaded languages
			sysLanguageCode = sCulture.languageCode;
		}
		// else remains as "en";
		setSystemLanguageTo(sysLanguageCode);
		
		return sysLanguageCode;
	}
	
	public void setSystemLanguageTo(string lCode) {
		LanguageManager.Instance.ChangeLanguage (lCode);
	}

	public void ShowMainMenuSilently() {

		CloseAllMenuViews ();
		delegateReference.bancoHighlightObject.gameObject.SetActive (false);
		// The last two flags decide whether the main menu shows its continue and no-ads buttons.
		UI_mainMenu.ShowMe(true, delegateReference.showContinueButton(), delegateReference.doShowNoAdsButton());
	}

	public void GoToMainMenu() {
		
		delegateReference.playDefaultSound ();

		// Puts the running game on hold before the menu covers it; ContinueGame releases the hold
		// again.
		delegateReference.HoldCurrentGame (true);
		ShowMainMenuSilently ();
	}
	
	public void GoToMultiplayer() {
		
		delegateReference.playDefaultSound ();
		
		UI_mainMenu.showMultiplayerButtons (true);
	}

	public void GoToBackgrounds() {
		
		delegateReference.playDefaultSound ();
			
		CloseAllMenuViews ();
		UI_backgroundsView.ShowMe(true);

	}

	public void GoToRules() {
		
		delegateReference.playDefaultSound ();
		CloseAllMenuViews ();
		UI_rulesView.ShowMe(true);

	}
	
	public void GoToStats() {
		
		delegateReference.playDefaultSound ();
		CloseAllMenuViews ();
		UI_statsView.ShowMe(true);

	}
	
	public void GoToCards() {
		
		delegateReference.playDefaultSound ();
		CloseAllMenuViews ();
		UI_cardsView.ShowMe(true);

	}

	public void GoToSounds() {
		
		delegateReference.playDefaultSound ();
		CloseAllMenuViews ();
		UI_soundsView.ShowMe(true);
	}
	
	public void GoToHelp() {
		
		delegateReference.playDefaultSound ();
		CloseAllMenuViews ();
		UI_helpView.ShowMe(true);

	}
	
	public void GoToShop() {
		
		delegateReference.playDefaultSound ();
		CloseAllMenuViews ();
		// Reopens the main menu behind the shop, because CloseAllMenuViews has just hidden it. The
		// no-ads flag here comes from isAppPaidFor, not from doShowNoAdsButton.
		UI_mainMenu.ShowMe(true, delegateReference.showContinueButton(), !delegateReference.isAppPaidFor);
		UI_shopView.ShowMe(true);

	}

	/// <summary>
	/// Hides every menu panel, including the setup view, but leaves the score and winner views as
	/// they are.
	/// </summary>
	public void CloseAllMenuViews() {

		UI_backgroundsView.ShowMe(false);
		UI_rulesView.ShowMe(false);
		UI_statsView.ShowMe(false);
		UI_cardsView.ShowMe(false);
		UI_soundsView.ShowMe(false);
		UI_helpView.ShowMe(false);
		UI_shopView.ShowMe(false);
		UI_mainMenu.ShowMe(false, false, false);

		UI_setupGameView.ShowMe(false);
	}

	public bool canProcessTapping() {
		return true;
	}

	public void toggleLanguage() {
		
		delegateReference.playDefaultSound ();
		
		LanguageManager lm = LanguageManager.Instance;
		int count = lm.NumberOfSupportedLanguages;

		// iSource ends one past the index of the current language, which makes it the index of the
		// next one. With en, de, fr and "de" current, the loop stops with iSource 2, so fr is
		// chosen.
		int iSource = 0;
		foreach(SmartCultureInfo sc in lm.GetSupportedLanguages()) {
			iSource++;
			if(sc.languageCode == sysLanguageCode) {
				break;
			}
		}
		//if not found, iSource=i=count now
		if(iSource >= count) {
			iSource=0;
		}
		
		int pos=0;
		foreach(SmartCultureInfo sc in lm.GetSupportedLanguages()) {
			if(pos == iSource) {
				sysLanguageCode = sc.languageCode;
				break; // remains on current/source value by default
			}
			pos++;
		}
	
		lm.ChangeLanguage(sysLanguageCode);
		
		// Only the main menu and setup views are told to redraw their text here.
		UI_mainMenu.refreshLanguage ();
		UI_setupGameView.refreshLanguage ();
	}

	public void hideMessages() {
		UI_mainMenu.CloseMessageBox ();
	}

	public void showSetupGameView() {

		CloseAllMenuViews ();
		UI_setupGameView.ShowMe (true);
	}

	public void StartNewGame() {

		delegateReference.playDefaultSound ();
		delegateReference.saveGameSettings ();

		// Resets the setup form using the currency at CurrencyIndex before it is shown.
		UI_setupGameView.ResetViewToDefaultValues(delegateReference.Currencies[delegateReference.CurrencyIndex]);

		showSetupGameView ();
	}

	public void StartActualGame() {
		
		delegateReference.playDefaultSound ();
		delegateReference.saveGameSettings ();

		CloseAllMenuViews ();

		// Reads the values chosen in the setup view and runs the game start as a coroutine on this
		// component.
		StartCoroutine(delegateReference.StartNewGameWithParameters (UI_setupGameView.playerType, UI_setupGameView.myCurrentValueBudget,
													UI_setupGameView.myCurrentValueBet, UI_setupGameView.myCurrentValueHands));
	}

	public void ContinueGame() {
	
		delegateReference.playDefaultSound ();

		CloseAllMenuViews ();
		delegateReference.bancoHighlightObject.gameObject.SetActive (true);
		delegateReference.saveGameSettings ();

		// When a restart is forced, the setup view is opened. The hold is still released on the
		// next line either way.
		if (delegateReference.forceRestartGame) {
			
			StartNewGame();
		} 			
		delegateReference.HoldCurrentGame (false);
	}

	public string deckName(int index) {
		return UI_cardsView.deckName (index);
	}

	public void ShowScoreView(bool doShow, PlayerModel[] players = null, int[] PointerPlayers = null, int numSittingPlayer = 0, float finalGameScore = 0, string currency = "", float StartingBudget = 0, int turns = 0, int totalTurns = 0) {

		// Data is pushed only when showing; hiding keeps the last score.
		if(doShow) {
			UI_scoreView.setScoreTo(players, PointerPlayers, numSittingPlayer, finalGameScore, currency, StartingBudget, turns, totalTurns);
		}
			
		UI_scoreView.ShowMe (doShow);
	}

	public void ShowWinnerView(bool doShow = false, float playerScore = 0, int playedGames = 0) {
		
		// Only a positive score counts as a win (index 0). A score of 0 or below maps to index 1,
		// the losing team.
		int indexWinnerPlayer = 1; // player team
		if(playerScore > 0) { // winning case
			indexWinnerPlayer = 0;
		}

		if(doShow) {
			UI_winnerView.setWinnerTo(indexWinnerPlayer, playerScore, playedGames);
		}
		
		UI_winnerView.ShowMe (doShow);

	}

	public void FindPlayer() { // starts in main thread as button is clicked!
		
		delegateReference.playDefaultSound ();
		
		// The menu is switched to its searching state before the matching request starts.
		UI_mainMenu.searchingPlayer (true);
		delegateReference.MP_FindPlayer ();
	}

	/// <summary>
	/// Callback for search state. The searching message is shown only when a search starts;
	/// stopping only resets the menu.
	/// </summary>
	public void FindingPlayer(bool doSearching) {
		UI_mainMenu.searchingPlayer (doSearching);
		
		if(doSearching) {
			UI_mainMenu.ShowMessageToUser (true, true, LanguageManager.Instance.GetTextValue ("L_SearchingPlayerGoPlaying"));
		}
	}

	public void InvitePlayer() { // starts in main thread as button is clicked!
		
		delegateReference.playDefaultSound ();
		
		UI_mainMenu.invitingPlayer (true);
		delegateReference.MP_InvitePlayer ();
	}
		
	public void InvitingPlayer(bool doInviting) {
			UI_mainMenu.invitingPlayer (doInviting);
	}

	public void MPMatchingError() { // starts in main thread as GameService.cs EnterMatching catches error!
		UI_mainMenu.ShowMessageToUser (true, true, LanguageManager.Instance.GetTextValue ("L_MatchingProblem"));
		UI_mainMenu.showMultiplayerButtons(false);
	}

	public void MPInviteRulesMismatch() { // starts in main thread as GameService.cs EnterMatching catches error!
		UI_mainMenu.ShowMessageToUser (true, true, LanguageManager.Instance.GetTextValue ("L_InviteRulesMismatch"));
		UI_mainMenu.showMultiplayerButtons(false);
	}

	public void cancelMultiplayer() {
		delegateReference.cancelMultiplayer();
	}

	public void QuitApp() {
		
		delegateReference.playDefaultSound ();
		
		Application.Quit ();
	}
}
