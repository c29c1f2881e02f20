using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The owner's controls: the bet, raised or lowered by a step within its range while not locked,
/// and the two choices, card and stay.
/// </summary>
public class renravikBetWheel : MonoBehaviour
{
	public GameManager delegateReference;

	public Text betText;

	public Button buttonRaise;

	public Button buttonLower;

	public Button buttonCard;

	public Button buttonStay;

	public float bet;

	private float minBet;

	private float maxBet;

	private float betStep;

	private bool betLocked;

	public void setMinMax(float min, float max, float step)
	{
		minBet = min;
		maxBet = max;
		betStep = step;
	}

	public void resetBet()
	{
		bet = minBet;
		showBet();
	}

	public void showMe()
	{
		betLocked = false;
		showBet();
	}

	/// <summary>
	/// The banco bets nothing, and a bet on the table stays as it is.
	/// </summary>
	public void lockBet()
	{
		betLocked = true;
		showBet();
	}

	public void raiseBet()
	{
		if (!betLocked)
		{
			bet = Mathf.Min(bet + betStep, maxBet);
			showBet();
		}
	}

	public void lowerBet()
	{
		if (!betLocked)
		{
			bet = Mathf.Max(bet - betStep, minBet);
			showBet();
		}
	}

	/// <summary>
	/// The action runs on the GameManager: playerAction hides these controls at once, which would
	/// stop a coroutine of theirs.
	/// </summary>
	public void askCard()
	{
		delegateReference.StartCoroutine(delegateReference.playerAction(0, GameManager.playerActionType.CARD, bet));
	}

	public void stay()
	{
		delegateReference.StartCoroutine(delegateReference.playerAction(0, GameManager.playerActionType.STA, bet));
	}

	private void showBet()
	{
		betText.text = string.Empty + bet;
		buttonRaise.interactable = !betLocked;
		buttonLower.interactable = !betLocked;
	}
}
