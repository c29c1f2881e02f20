/*
 * Shows the end-of-match panel as a win, loss or draw, and after enough games shows an
 * interstitial ad unless the app is paid for. setWinnerTo stores the result and game count and
 * styles the panel. ShowMe then reads that count, so setWinnerTo has to come first. One
 * interstitial is requested at Start and requested again when it is not ready at show time.
 */
using UnityEngine ;
using UnityEngine.UI;
using System.Collections;
using SmartLocalization;
using GoogleMobileAds.Api;

public class winnerView : MonoBehaviour
{

	public Canvas holdingCanvas;
	public GameManager delegateReference;
	
	public GameObject myBackground;
	public GameObject myBackgroundWin;
	public GameObject myBackgroundWinAnimations;
	public GameObject myBackgroundLose;
	public GameObject myBackgroundLoseAnimations;
	public GameObject myWinnerText;

	public Button continueButton;
	public Text textCollectScore;
	
	private int playerGames;
	private InterstitialAd interstitial;
	/// <summary>
	/// -1 means no result is set; ShowMe(false) resets it to this.
	/// </summary>
	private int gameWinner = -1;
	
	/// <summary>
	/// Minimum played-game count at which showing the panel tries to show an ad.
	/// </summary>
	private int playerGamesLimit = 3;

	 private string adUnitId = "ca-app-pub-0000000000000000/0000000000";

    // Use this for initialization
	void Start() {
		RequestInterstitials ();
	}
		
	void Awake() {
	}
	
	public void ShowMe(bool doShow)
	{
		holdingCanvas.gameObject.SetActive (doShow);
		if(doShow) {
			// Uses the count from the last setWinnerTo call: with playedGames 3 the ad is
			// attempted, with 2 it is not.
			if(playerGames >= playerGamesLimit) {
				StartCoroutine(tryShowingInterstitial());
			}
		} else {
			gameWinner = -1;
		}
	}
	
	public bool isVisible()
	{
		return holdingCanvas.isActiveAndEnabled;
	}

	public void setWinnerTo(int indexWinnerPlayer, float matchScore, int playedGames = 0)
	{
		gameWinner = indexWinnerPlayer; // für den Claim wird der Spielstand gebraucht.. 
		playerGames = playedGames;

		if (indexWinnerPlayer == 0) {
			myBackground.GetComponent<Image>().color = new Color32(46, 204, 113, 255);
			myBackgroundWin.SetActive(true);
			myBackgroundWinAnimations.SetActive(true);
			myBackgroundLose.SetActive(false);
			myBackgroundLoseAnimations.SetActive(false);
			myBackground.SetActive(false);

			// On a win the score is appended to the localized label; a loss always shows 0.
			myWinnerText.GetComponent<Text> ().text = LanguageManager.Instance.GetTextValue ("L_Collected_Score") + matchScore;
			myWinnerText.GetComponent<Animation>().enabled = true;
			
			textCollectScore.gameObject.SetActive(false);

			delegateReference.playSound("win");
		} else if (indexWinnerPlayer == 1) {
			myBackground.GetComponent<Image>().color = new Color32(192, 57, 43, 255);
			myBackgroundWin.SetActive(false);
			myBackgroundWinAnimations.SetActive(false);
			myBackgroundLose.SetActive(true);
			myBackgroundLoseAnimations.SetActive(true);
			myBackground.SetActive(false);

			myWinnerText.GetComponent<Text> ().text = LanguageManager.Instance.GetTextValue ("L_Collected_Score") + 0;
			// Rewind before disabling puts the text animation back at its start, so a later win
			// starts it from the beginning.
			myWinnerText.GetComponent<Animation>().Rewind();
			myWinnerText.GetComponent<Animation>().enabled = false;
			
			textCollectScore.gameObject.SetActive(false);
			
			delegateReference.playSound("lose");
		} else { // draw
			
			myBackground.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
			myBackgroundWin.SetActive(false);
			myBackgroundWinAnimations.SetActive(false);
			myBackgroundLose.SetActive(false);
			myBackgroundLoseAnimations.SetActive(true);
			myBackground.SetActive(true);
			myWinnerText.GetComponent<Text> ().text = "...";
		}
	}

	IEnumerator tryShowingInterstitial()
	{
		// Waits a tenth of a second after the canvas is shown before showing the ad.
		yield return new WaitForSeconds(0.1f);
		ShowInterstitials();
	}

	void RequestInterstitials()
	{
		// The previous ad object is destroyed before it is replaced, so only one is held at a
		// time.
		if (interstitial != null)
			interstitial.Destroy();
		interstitial = new InterstitialAd(adUnitId);
		
		AdRequest request = new AdRequest.Builder()
			.AddExtra("max_ad_content_rating", "T")
				.Build();
		interstitial.LoadAd(request);
	}

	void ShowInterstitials()
	{
		// For paid apps the ad is dropped and nothing is shown. Otherwise an ad that is not loaded
		// yet triggers a new request, which the next qualifying ShowMe can use.
		if(delegateReference.isAppPaidFor) {
			if(interstitial != null) {
				interstitial.Destroy();
			}
			interstitial = null;
		} else {
			if (interstitial != null && interstitial.IsLoaded()) {
				interstitial.Show();
			} else {
				RequestInterstitials();
			}
		}
	}
}
