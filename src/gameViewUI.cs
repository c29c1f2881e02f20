/*
 * Drives the in-game overlay: a waiting panel with localized texts, a fading tip banner, a
 * player-action badge whose image is picked by action type, the multiplayer opponent panel and the
 * ad banner backdrop. Only one tip runs at a time, because a new tip stops the old one. Player
 * badges queue through the public showingPlayerMessage flag, so callers start
 * showPlayerGameMessage as a coroutine and each run waits its turn. Awake hides both overlays and
 * loads the badge sprites, so it must run before any badge is shown.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class gameViewUI : MonoBehaviour {

	public Canvas holdingCanvas;
	public GameObject bannerBackground;
	public GameObject buttonMainMenu;
	public Text currentTurn;
	public GameObject tipMessage;
	public GameObject waitingView;
	public Text buttonCancelText;
	public Text waitingMessage;
	public GameObject playerGameMsg;
	public GameObject playerGameMsgBackground;
	public GameObject playerGameMsgText;
	/// <summary>
	/// Set while a badge is on screen and cleared at the end of showPlayerGameMessage; other runs
	/// check it every 0.1 s before they start.
	/// </summary>
	public bool showingPlayerMessage;
	public GameObject mpOpponentInfo;
	public Text mpOpponentName;
	public GameObject mpOpponentWaiting;
	float messageWaitingTime = 1.0f;
	float playerGameMessageWaitingTime = 0.5f;
	/// <summary>
	/// Handle of the running tip animation, kept so showMessage can stop it.
	/// </summary>
	Coroutine tipMessageCoroutine;
	
	/// <summary>
	/// Badge backgrounds, indexed by the integer value of GameManager.playerActionType; the
	/// fourteen slots are filled in Awake.
	/// </summary>
	Sprite[] msgImages = new Sprite[14];
	
	void Awake()
	{
		// Both overlays start hidden; their coroutines turn them on when they run.
		tipMessage.SetActive (false);
		playerGameMsg.SetActive (false);
		msgImages[0] = Resources.Load<Sprite>("message_stop@2x");
		msgImages[1] = Resources.Load<Sprite>("message_card@2x");
		msgImages[2] = Resources.Load<Sprite>("message_sballa@2x");
		msgImages[3] = Resources.Load<Sprite>("message_7mezzo@2x");
		msgImages[4] = Resources.Load<Sprite>("message_7mezzoR@2x");
		msgImages[5] = Resources.Load<Sprite>("message_x2@2x");
		msgImages[6] = Resources.Load<Sprite>("message_last_round@2x");
		msgImages[7] = Resources.Load<Sprite>("message_last_round@2x");
		msgImages[8] = Resources.Load<Sprite>("message_round@2x");
		msgImages[9] = Resources.Load<Sprite>("message_shuffle@2x");
		msgImages[10] = Resources.Load<Sprite>("message_register@2x");
		msgImages[11] = Resources.Load<Sprite>("message_kicked@2x");
		msgImages[12] = Resources.Load<Sprite>("message_payin@2x");
		msgImages[13] = Resources.Load<Sprite>("message_payout@2x");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void showWaitingView(bool doShow)
	{
		waitingView.SetActive (doShow);
		// Localized texts are set only when the panel opens; hiding leaves them as they were.
		if (doShow)
			buttonCancelText.text = SmartLocalization.LanguageManager.Instance.GetTextValue ("B_Cancel");
		if (doShow)
			waitingMessage.text = SmartLocalization.LanguageManager.Instance.GetTextValue ("L_LoadingMPGame");
	}
	
	public void showMessage(string textMessage)
	{
		// A new tip stops the one still showing, so the older fade cannot hide the newer message.
		if (tipMessageCoroutine != null)
			StopCoroutine (tipMessageCoroutine);
		tipMessageCoroutine = StartCoroutine (ShowAnimateMessage (textMessage));
	}
	
	/// <summary>
	/// Fades the tip in by 0.1 every 0.01 s (about ten steps from 0), holds it for
	/// messageWaitingTime (1 s), then fades out by 0.1 every 0.05 s until alpha is at most 0.1, and
	/// then deactivates it. Alpha is reset to 0 at the start, so a run that showMessage stopped
	/// mid-fade does not carry its value over.
	/// </summary>
	IEnumerator ShowAnimateMessage(string textMessage)
	{
		tipMessage.GetComponentInChildren<Text> ().text = textMessage;
		tipMessage.SetActive (true);
		CanvasGroup tipMessageRenderer = tipMessage.GetComponent<CanvasGroup>();
		tipMessageRenderer.alpha = 0;
		while(tipMessageRenderer.alpha < 1.0f)
		{
			tipMessageRenderer.alpha += 0.1f;
			yield return new WaitForSeconds (0.01f);
		}
		yield return new WaitForSeconds (messageWaitingTime);
		while(tipMessageRenderer.alpha > 0.1f)
		{
			tipMessageRenderer.alpha -= 0.1f;
			yield return new WaitForSeconds (0.05f);
		}
		tipMessage.SetActive (false);
	}
	
	public void ShowMessage_SelectCards()
	{
		showMessage (SmartLocalization.LanguageManager.Instance.GetTextValue ("M_SelectCards"));
	}
	
	public void ShowMessage_OpponentLeft()
	{
		showMessage (SmartLocalization.LanguageManager.Instance.GetTextValue ("M_OpponentLeft"));
	}
	
	/// <summary>
	/// Must be run as a coroutine. msgID is cast to an index into msgImages, so its value must be 0
	/// to 13. customMsg is written over the badge and is empty by default. With steps of 0.25 the
	/// fade in takes four steps (0, 0.25, 0.5, 0.75, 1.0), and the fade out takes four more down to
	/// 0, each 0.01 s apart, around a 0.5 s hold.
	/// </summary>
	public IEnumerator showPlayerGameMessage(GameManager.playerActionType msgID, Vector3 inPosition, string customMsg = "")
	{
		//wait for a possible ongoing msg
		while(showingPlayerMessage)
		{
			yield return new WaitForSeconds (0.1f);
		}
		// Claimed before the first yield below, so a waiting run cannot start until this one
		// clears the flag at the end.
		showingPlayerMessage = true;
		playerGameMsgBackground.GetComponent<Image>().sprite = msgImages[(int)msgID];
		playerGameMsgText.GetComponent<Text>().text = customMsg;
		playerGameMsg.SetActive (true);
		// inPosition is a world position, applied to the badge transform after the badge is
		// activated.
		playerGameMsg.transform.position = inPosition;
		//anim button scaling
		playerGameMsg.GetComponentInChildren<Animation>().Play();
		//animate alpha and wait
		CanvasGroup playerGameMsgRenderer = playerGameMsg.GetComponent<CanvasGroup>();
		playerGameMsgRenderer.alpha = 0;
		while(playerGameMsgRenderer.alpha < 1.0f)
		{
			playerGameMsgRenderer.alpha += 0.25f;
			yield return new WaitForSeconds (0.01f);
		}
		yield return new WaitForSeconds (playerGameMessageWaitingTime);
		while(playerGameMsgRenderer.alpha > 0.1f)
		{
			playerGameMsgRenderer.alpha -= 0.25f;
			yield return new WaitForSeconds (0.01f);
		}
		playerGameMsg.SetActive (false);
		showingPlayerMessage = false;
	}

	public void showMultiplayerOpponentInfo(bool doShow, string opponentName = "")
	{
		mpOpponentInfo.SetActive (doShow);
		// The name is always written, so hiding with the default argument clears it; the thinking
		// indicator is reset to hidden either way.
		mpOpponentName.text = opponentName;
		mpOpponentWaiting.SetActive (false);
	}

	public void multiplayerOpponentIsThinking(bool doShow)
	{
		mpOpponentWaiting.SetActive (doShow);
	}

	public void showAdBanner(bool doShow)
	{
		bannerBackground.gameObject.SetActive (doShow);
	}
}
