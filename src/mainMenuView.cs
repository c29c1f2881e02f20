/*
 * Controls the main menu canvas: localized button labels, a flag icon for the current language, a
 * multiplayer sub-panel and a message box. The sub-panel's find and invite buttons follow the
 * searching and inviting state of the multiplayer handler, and the message box can be shown static
 * or faded in and out. ShowMe is the entry point: on show it refreshes the texts, collapses the
 * multiplayer panel and closes any message before applying the continue and no-ads options.
 * CloseMessageBox and ShowAnimatedMessage both go through ShowMessageToUser to change the message
 * box.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class mainMenuView : MonoBehaviour {
	
	public Canvas holdingCanvas;
	public UIManagerScript uiManager;
	public Text AppName;
	public Button buttonContinue;
	public Button buttonStartNewGame;
	public Button buttonMultiplayer;
	public multiplayerSupport myMPHandler;
	public GameObject multiplayerButtonsContainer;
	public Button buttonFindPlayer;
	public Button buttonInvitePlayer;
	public Button buttonBackground;
	public Button buttonRules;
	public Button buttonStats;
	public Button buttonCards;
	public Button buttonSounds;
	public Button buttonHelp;
	public Button buttonLanguage;
	public Button buttonQuit;
	public Button buttonBuyNoAds;

	//for warning/tip messages
	public GameObject MessageContainer;
	public Text TextMessage;
	public Button ButtonCloseMessage;

	void Awake()
	{
		// The quit button is forced visible at start, whatever its state in the scene.
		buttonQuit.gameObject.SetActive(true);	
	}

	/// <summary>
	/// withContinue and withAds apply only when showing; hiding leaves those buttons as they were.
	/// </summary>
	public void ShowMe(bool doShow, bool withContinue = false, bool withAds = false) {
		holdingCanvas.gameObject.SetActive (doShow);
		if (doShow) {
			refreshLanguage();
			showMultiplayerButtons(false);
			CloseMessageBox();
			buttonContinue.gameObject.SetActive(withContinue);
			buttonBuyNoAds.gameObject.SetActive(withAds);
		}
		// Runs last and on every call, so it hides the multiplayer button that
		// showMultiplayerButtons(false) just turned on; the menu always ends without it.
		buttonMultiplayer.gameObject.SetActive(false);
	}
	
	public bool isVisible()
	{
		return holdingCanvas.isActiveAndEnabled;
	}

	public void refreshLanguage()
	{		
		// The title is a fixed literal, not a localized value.
		AppName.text = "iSettemezzo";
		buttonContinue.GetComponentInChildren<Text> ().text =  SmartLocalization.LanguageManager.Instance.GetTextValue ("B_Continue");
		buttonStartNewGame.GetComponentInChildren<Text> ().text = SmartLocalization.LanguageManager.Instance.GetTextValue ("B_StartNewGame");
		buttonMultiplayer.GetComponentInChildren<Text> ().text = SmartLocalization.LanguageManager.Instance.GetTextValue ("B_Multiplayer");
		buttonFindPlayer.GetComponentInChildren<Text> ().text = SmartLocalization.LanguageManager.Instance.GetTextValue ("B_FindPlayer");
		buttonInvitePlayer.GetComponentInChildren<Text> ().text = SmartLocalization.LanguageManager.Instance.GetTextValue ("B_InvitePlayer");
		buttonBackground.GetComponentInChildren<Text> ().text = SmartLocalization.LanguageManager.Instance.GetTextValue ("L_Backgrounds");
		buttonRules.GetComponentInChildren<Text> ().text = SmartLocalization.LanguageManager.Instance.GetTextValue ("L_Rules");
		buttonStats.GetComponentInChildren<Text> ().text = SmartLocalization.LanguageManager.Instance.GetTextValue ("L_Stats");
		buttonCards.GetComponentInChildren<Text> ().text = SmartLocalization.LanguageManager.Instance.GetTextValue ("L_Cards");
		buttonSounds.GetComponentInChildren<Text> ().text = SmartLocalization.LanguageManager.Instance.GetTextValue ("L_Sounds");
		buttonHelp.GetComponentInChildren<Text> ().text = SmartLocalization.LanguageManager.Instance.GetTextValue ("L_Help");
		buttonQuit.GetComponentInChildren<Text> ().text = SmartLocalization.LanguageManager.Instance.GetTextValue ("B_Quit");
		refreshLanguageIcon ();
	}
	
	void refreshLanguageIcon() {
		//restore the button Language
		buttonLanguage.image.sprite = Resources.Load<Sprite>("flags/"+uiManager.sysLanguageCode);
	}
	
	public void showMultiplayerButtons(bool doShow)
	{
		// The multiplayer entry button and the sub-panel are exclusive: showing one hides the
		// other.
		buttonMultiplayer.gameObject.SetActive(!doShow);
		multiplayerButtonsContainer.SetActive(doShow);
		buttonInvitePlayer.gameObject.SetActive(doShow);
		// The invite state is applied first; the find button then shows only while no invitation
		// is pending.
		invitingPlayer(myMPHandler.invitingPlayer);
		// Overrides the find button state set by invitingPlayer, so the button is also hidden when
		// the panel is closed.
		buttonFindPlayer.gameObject.SetActive(doShow && !myMPHandler.invitingPlayer);
		// Restores the find button label and spinner from the handler's current search state each
		// time the panel is toggled.
		searchingPlayer (myMPHandler.searchingPlayer);
		if (doShow)
			multiplayerButtonsContainer.GetComponent<Animation>().Play();
	}
	
	public void searchingPlayer(bool doSearching)
	{
		// Find looks up a direct child named SpinningWheel; if that child is missing, Find returns
		// null and this line throws.
		buttonFindPlayer.transform.Find ("SpinningWheel").gameObject.SetActive(doSearching);
		if (doSearching)
			buttonFindPlayer.GetComponentInChildren<Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue("B_FindingPlayer");
		else
			buttonFindPlayer.GetComponentInChildren<Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue("B_FindPlayer");
	}
	
	public void invitingPlayer(bool doInviting)
	{
		buttonInvitePlayer.transform.Find ("SpinningWheel").gameObject.SetActive(doInviting);
		if (doInviting)
			buttonInvitePlayer.GetComponentInChildren<Text> ().text = SmartLocalization.LanguageManager.Instance.GetTextValue ("B_InvitingPlayer");
		else
			buttonInvitePlayer.GetComponentInChildren<Text> ().text = SmartLocalization.LanguageManager.Instance.GetTextValue ("B_InvitePlayer");
		// Hides the find button while an invite is pending; showMultiplayerButtons then adds the
		// panel's own visibility on top of this.
		buttonFindPlayer.gameObject.SetActive(!doInviting);
	}
	
	public void CloseMessageBox()
	{
		ShowMessageToUser (false, false, null);
	}
	
	public void ShowMessageToUser(bool showMessage = false, bool showCloseButton = false, string msgToShow = null)
	{
		MessageContainer.SetActive (showMessage);
		// The text is written even when hiding, so CloseMessageBox clears it with null.
		TextMessage.text = msgToShow;
		TextMessage.gameObject.SetActive (showMessage);
		ButtonCloseMessage.gameObject.SetActive (showCloseButton);
	}
	
	/// <summary>
	/// Must be run as a coroutine. It shows the box with its close button, fades it in by 0.1 every
	/// 0.01 s, holds for 2 s, fades out by 0.1 every 0.05 s until alpha is at most 0.1, and then
	/// deactivates the container.
	/// </summary>
	public IEnumerator ShowAnimatedMessage(string textMessage)
	{
		float messageWaitingTime = 2.0f;
		ShowMessageToUser (true, true, textMessage);
		CanvasGroup MessageContainerRenderer = MessageContainer.GetComponent<CanvasGroup>();
		MessageContainerRenderer.alpha = 0;
		while(MessageContainerRenderer.alpha < 1.0f)
		{
			MessageContainerRenderer.alpha += 0.1f;
			yield return new WaitForSeconds (0.01f);
		}
		yield return new WaitForSeconds (messageWaitingTime);
		while(MessageContainerRenderer.alpha > 0.1f)
		{
			MessageContainerRenderer.alpha -= 0.1f;
			yield return new WaitForSeconds (0.05f);
		}
		MessageContainer.SetActive (false);
	}
}
