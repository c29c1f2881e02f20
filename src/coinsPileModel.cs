using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A seat's bet on the table: a pile of coins growing with the bet and a label with its value. It
/// glides toward targetPosition each frame.
/// </summary>
public class coinsPileModel : MonoBehaviour
{
	/// <summary>
	/// The coins from the bottom of the pile up. The first one shows whenever a bet is down.
	/// </summary>
	public GameObject[] pileOfCoins;

	public GameObject coinsValue;

	public float smoothTime;

	public Vector3 targetPosition = new Vector3(-10f, -10f, 0f);

	public Vector3 relativePosition = new Vector3(0f, 0f, 0f);

	private float runningSmoothTime = 0.15f;

	private Vector3 velocity = Vector3.zero;

	private float distanceEpsilon = 0.01f;

	public event AnimationCompletion AnimCompleted;

	private void Update()
	{
		// As in playerBudgetModel, AnimCompleted fires on every frame spent at the target.
		if (Vector3.SqrMagnitude(base.transform.position - targetPosition) < distanceEpsilon)
		{
			if (this.AnimCompleted != null)
			{
				this.AnimCompleted(base.transform.gameObject);
			}
		}
		else
		{
			base.transform.position = Vector3.SmoothDamp(base.transform.position, targetPosition, ref velocity, smoothTime);
		}
	}

	public void initCoins()
	{
		updateCoins(-1f, 0f, 0f, string.Empty);
	}

	/// <summary>
	/// -1 hides every coin and the label. Otherwise minBet shows the first coin, maxBet or more the
	/// whole pile, and the label reads, for example, "12.5 $".
	/// </summary>
	public void updateCoins(float value, float minBet, float maxBet, string currency)
	{
		int shownCoins = 0;
		if (value != -1f)
		{
			shownCoins = 1 + Mathf.RoundToInt((pileOfCoins.Length - 1) * Mathf.Clamp01((value - minBet) / (maxBet - minBet)));
		}
		for (int i = 0; i < pileOfCoins.Length; i++)
		{
			pileOfCoins[i].SetActive(i < shownCoins);
		}
		coinsValue.GetComponentInChildren<Text>().text = string.Empty + value + " " + currency;
		coinsValue.SetActive(value != -1f);
	}

	public void moveTo(Vector3 endPosition, bool withAnimation)
	{
		if (withAnimation)
		{
			smoothTime = runningSmoothTime;
		}
		else
		{
			smoothTime = 0f;
			base.transform.position = endPosition;
		}
		targetPosition = endPosition;
	}

	public delegate void AnimationCompletion(GameObject g);
}
