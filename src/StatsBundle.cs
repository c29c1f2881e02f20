using UnityEngine;

/// <summary>
/// Hands the leaderboard's score back, at once or once the platform answers.
/// </summary>
public delegate void scoreHandler(float score);

/// <summary>
/// The owner's game counts and overall score, kept in PlayerPrefs and posted to the leaderboard.
/// </summary>
public class StatsBundle {

	public int played;
	public int won;
	public int lost;
	public int dropped;
	public float score;

	multiplayerSupport myMultiplayerSupport;

	public StatsBundle(multiplayerSupport aMultiplayerSupport)
	{
		myMultiplayerSupport = aMultiplayerSupport;
	}

	public void initStatsBundle()
	{
		played = 0;
		won = 0;
		lost = 0;
		dropped = 0;
		score = 0;
	}

	/// <summary>
	/// Missing keys read as 0, so a first run starts from zero.
	/// </summary>
	public void readStoredValues()
	{
		played = PlayerPrefs.GetInt ("stats_played");
		won = PlayerPrefs.GetInt ("stats_won");
		lost = PlayerPrefs.GetInt ("stats_lost");
		dropped = PlayerPrefs.GetInt ("stats_dropped");
		score = PlayerPrefs.GetFloat ("stats_score");
	}

	void storeValues()
	{
		PlayerPrefs.SetInt ("stats_played", played);
		PlayerPrefs.SetInt ("stats_won", won);
		PlayerPrefs.SetInt ("stats_lost", lost);
		PlayerPrefs.SetInt ("stats_dropped", dropped);
		PlayerPrefs.SetFloat ("stats_score", score);
		PlayerPrefs.Save ();
	}

	public void reportGameStarted(string deckName)
	{
		played++;
		storeValues ();
	}

	/// <summary>
	/// A dropped game counts as dropped whatever its score; otherwise a positive score is a win and
	/// anything else a loss. The score is added to the overall one either way.
	/// </summary>
	public void assessAndReportGameEndedForPlayer(PlayerModel player, float score, string deckName, bool dropped)
	{
		if (dropped)
			this.dropped++;
		else if (score > 0)
			won++;
		else
			lost++;
		this.score += score;
		storeValues ();
		myMultiplayerSupport.postLeaderboardScore ((int)this.score);
	}
}
