using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// New game screen: who sits at the six seats, the starting budget, the maximum bet and the number
/// of hands. UIManagerScript.StartActualGame reads the chosen values from the public fields.
/// </summary>
public class setupGameView : MonoBehaviour {

	public Canvas holdingCanvas;
	public GameManager delegateReference;
	public Text TextTitle;
	public Text[] seatValue; // one a seat, seat 0 is the owner
	public Text budgetName;
	public Text budgetValue;
	public Text betName;
	public Text betValue;
	public Text handsName;
	public Text handsValue;
	public Button buttonStartGame;
	public Button buttonBack;

	public PlayerModel.playerType[] playerType = { PlayerModel.playerType.Owner, PlayerModel.playerType.AI, PlayerModel.playerType.AI,
													PlayerModel.playerType.AI, PlayerModel.playerType.AI, PlayerModel.playerType.AI };
	public float myCurrentValueBudget = 100;
	public float myCurrentValueBet = 50;
	public int myCurrentValueHands = 10;

	// The minimum bet is a tenth of the maximum, so each maximum bet stays within every budget.
	float[] budgetSteps = { 50, 100, 200, 500, 1000 };
	float[] betSteps = { 10, 20, 50 };
	// 0 is read by GameManager as no limit.
	int[] handsSteps = { 5, 10, 20, 50, 0 };
	string currency = "";

	public void ShowMe(bool doShow)
	{
		holdingCanvas.gameObject.SetActive (doShow);
		if (doShow)
			refreshLanguage ();
	}

	public void ResetViewToDefaultValues(string currency)
	{
		this.currency = currency;
		myCurrentValueBudget = 100;
		myCurrentValueBet = 50;
		myCurrentValueHands = 10;
		refreshValues ();
	}

	public void refreshLanguage()
	{
		TextTitle.text = LanguageManager.Instance.GetTextValue ("L_SetupGame");
		budgetName.text = LanguageManager.Instance.GetTextValue ("L_Budget");
		betName.text = LanguageManager.Instance.GetTextValue ("L_MaxBet");
		handsName.text = LanguageManager.Instance.GetTextValue ("L_Hands");
		buttonStartGame.GetComponentInChildren<Text> ().text = LanguageManager.Instance.GetTextValue ("B_StartGame");
		buttonBack.GetComponentInChildren<Text> ().text = LanguageManager.Instance.GetTextValue ("B_Back");
		refreshValues ();
	}

	void refreshValues()
	{
		for (int i = 0; i < seatValue.Length; i++) {
			string type = "L_Seat_None";
			if (playerType[i] == PlayerModel.playerType.Owner)
				type = "L_Seat_Owner";
			else if (playerType[i] == PlayerModel.playerType.AI)
				type = "L_Seat_AI";
			seatValue[i].text = LanguageManager.Instance.GetTextValue ("L_Player") + " " + (i + 1) + ": " + LanguageManager.Instance.GetTextValue (type);
		}
		budgetValue.text = string.Empty + myCurrentValueBudget + " " + currency;
		betValue.text = string.Empty + myCurrentValueBet + " " + currency;
		if (myCurrentValueHands == 0)
			handsValue.text = LanguageManager.Instance.GetTextValue ("L_NoLimit");
		else
			handsValue.text = string.Empty + myCurrentValueHands;
	}

	/// <summary>
	/// Seats 1 to 5 take turns between a computer player and an empty seat; seat 0 stays the owner's.
	/// </summary>
	public void SwitchSeat(int seat)
	{
		delegateReference.playDefaultSound ();
		if (playerType[seat] == PlayerModel.playerType.AI)
			playerType[seat] = PlayerModel.playerType.None;
		else
			playerType[seat] = PlayerModel.playerType.AI;
		refreshValues ();
	}

	public void SwitchBudget()
	{
		delegateReference.playDefaultSound ();
		myCurrentValueBudget = budgetSteps[(System.Array.IndexOf (budgetSteps, myCurrentValueBudget) + 1) % budgetSteps.Length];
		refreshValues ();
	}

	public void SwitchBet()
	{
		delegateReference.playDefaultSound ();
		myCurrentValueBet = betSteps[(System.Array.IndexOf (betSteps, myCurrentValueBet) + 1) % betSteps.Length];
		refreshValues ();
	}

	public void SwitchHands()
	{
		delegateReference.playDefaultSound ();
		myCurrentValueHands = handsSteps[(System.Array.IndexOf (handsSteps, myCurrentValueHands) + 1) % handsSteps.Length];
		refreshValues ();
	}
}
