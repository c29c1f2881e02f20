using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// End of game screen: the seated players' budgets, the owner's gains and the hands played.
/// Its continue button leads on to the winner screen (GameManager.LeaveScoreView).
/// </summary>
public class scoreView : MonoBehaviour {

	public Canvas holdingCanvas;
	public GameManager delegateReference;
	public Text TextTitle;
	public Text[] playerScore; // one a seat
	public Text gainsName;
	public Text gainsValue;
	public Text turnsName;
	public Text turnsValue;
	public Button buttonContinueScore;

	public void ShowMe(bool doShow)
	{
		holdingCanvas.gameObject.SetActive (doShow);
		if (doShow)
			refreshLanguage ();
	}

	public bool isVisible()
	{
		return holdingCanvas.isActiveAndEnabled;
	}

	void refreshLanguage()
	{
		TextTitle.text = LanguageManager.Instance.GetTextValue ("L_Score");
		gainsName.text = LanguageManager.Instance.GetTextValue ("L_Gains");
		turnsName.text = LanguageManager.Instance.GetTextValue ("L_Hands");
		buttonContinueScore.GetComponentInChildren<Text> ().text = LanguageManager.Instance.GetTextValue ("B_Continue");
	}

	/// <summary>
	/// Lines past the seated players are hidden. A totalTurns of 0 means the game had no hand limit.
	/// </summary>
	public void setScoreTo(PlayerModel[] players, int[] PointerPlayers, int numSittingPlayer, float finalGameScore, string currency, float StartingBudget, int turns, int totalTurns)
	{
		for (int i = 0; i < playerScore.Length; i++) {
			playerScore[i].gameObject.SetActive (i < numSittingPlayer);
			if (i < numSittingPlayer)
				playerScore[i].text = players[PointerPlayers[i]].playerName + ": " + players[PointerPlayers[i]].budget + " " + currency;
		}
		gainsValue.text = string.Empty + finalGameScore + " " + currency;
		turnsValue.text = string.Empty + turns + "/" + (totalTurns == 0 ? "∞" : string.Empty + totalTurns);
	}
}
