using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// Background screen: steps through the table backgrounds, shows the chosen one at once and saves it.
/// </summary>
public class backgroundsView : MonoBehaviour {

	public Canvas holdingCanvas;
	public GameManager delegateReference;
	public Text TextTitle;
	public Text background_Name;
	public Text background_Value;
	public Button buttonBack;

	public void ShowMe(bool doShow)
	{
		holdingCanvas.gameObject.SetActive (doShow);
		if (doShow) {
			refreshLanguage ();
			refreshBackgroundValue ();
		}
	}

	void refreshLanguage()
	{
		TextTitle.text = LanguageManager.Instance.GetTextValue ("L_Backgrounds");
		background_Name.text = LanguageManager.Instance.GetTextValue ("L_Background");
		buttonBack.GetComponentInChildren<Text> ().text = LanguageManager.Instance.GetTextValue ("B_Back");
	}

	void refreshBackgroundValue()
	{
		// Counted from 1 for the player: index 2 of 17 shows "3/17".
		background_Value.text = string.Empty + (delegateReference.settings_background_index + 1) + "/" + delegateReference.num_backgrounds;
	}

	public void SwitchBackground()
	{
		delegateReference.playDefaultSound ();
		delegateReference.refreshBackground ((delegateReference.settings_background_index + 1) % delegateReference.num_backgrounds);
		delegateReference.saveGameSettings ();
		refreshBackgroundValue ();
	}
}
