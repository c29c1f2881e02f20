using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// Statistics screen: the owner's game counts, overall score and leaderboard score.
/// </summary>
public class statsView : MonoBehaviour {

	public Canvas holdingCanvas;
	public GameManager delegateReference;
	public Text TextTitle;
	public Text played_Name;
	public Text played_Value;
	public Text won_Name;
	public Text won_Value;
	public Text lost_Name;
	public Text lost_Value;
	public Text dropped_Name;
	public Text dropped_Value;
	public Text score_Name;
	public Text score_Value;
	public Text leaderboard_Name;
	public Text leaderboard_Value;
	public Button buttonBack;

	public void ShowMe(bool doShow)
	{
		holdingCanvas.gameObject.SetActive (doShow);
		if (doShow) {
			refreshLanguage ();
			refreshStats ();
		}
	}

	void refreshLanguage()
	{
		TextTitle.text = LanguageManager.Instance.GetTextValue ("L_Stats");
		played_Name.text = LanguageManager.Instance.GetTextValue ("L_Played");
		won_Name.text = LanguageManager.Instance.GetTextValue ("L_Won");
		lost_Name.text = LanguageManager.Instance.GetTextValue ("L_Lost");
		dropped_Name.text = LanguageManager.Instance.GetTextValue ("L_Dropped");
		score_Name.text = LanguageManager.Instance.GetTextValue ("L_TotalScore");
		leaderboard_Name.text = LanguageManager.Instance.GetTextValue ("L_Leaderboard");
		buttonBack.GetComponentInChildren<Text> ().text = LanguageManager.Instance.GetTextValue ("B_Back");
	}

	/// <summary>
	/// The leaderboard value is filled in when the platform hands the score back; while the player is
	/// not signed in that is the local score, at once.
	/// </summary>
	void refreshStats()
	{
		StatsBundle stats = delegateReference.myStats;
		played_Value.text = string.Empty + stats.played;
		won_Value.text = string.Empty + stats.won;
		lost_Value.text = string.Empty + stats.lost;
		dropped_Value.text = string.Empty + stats.dropped;
		score_Value.text = string.Empty + stats.score;
		leaderboard_Value.text = string.Empty;
		delegateReference.myMultiplayerSupport.retrieveLeaderboardScore (stats.score, showLeaderboardScore);
	}

	void showLeaderboardScore(float score)
	{
		leaderboard_Value.text = string.Empty + score;
	}
}
