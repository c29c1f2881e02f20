/*
 * Deck settings screen. ShowMe toggles the canvas and, when showing, rewrites the title, the deck
 * label, the back button's text and the current deck's name. SwitchDeck moves to the next deck
 * through GameManager, saves the settings, then rewrites only the deck name.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// Deck screen: steps through the decks the game offers, redraws the cards with the chosen one and
/// saves it.
/// </summary>
public class cardsView : MonoBehaviour {

	public Canvas holdingCanvas;
	public GameManager delegateReference;
	public Text TextTitle;
	public Text deck_Name;
	public Text deck_Value;
	public Button buttonBack;

	public void ShowMe(bool doShow)
	{
		holdingCanvas.gameObject.SetActive (doShow);
		if (doShow) {
			refreshLanguage ();
			refreshDeckValue ();
		}
	}

	void refreshLanguage()
	{
		TextTitle.text = LanguageManager.Instance.GetTextValue ("L_Cards");
		deck_Name.text = LanguageManager.Instance.GetTextValue ("L_Deck");
		buttonBack.GetComponentInChildren<Text> ().text = LanguageManager.Instance.GetTextValue ("B_Back");
	}

	void refreshDeckValue()
	{
		deck_Value.text = deckName (delegateReference.settings_deck_index);
	}

	public string deckName(int index)
	{
		return delegateReference.deckHandler.deckName (index);
	}

	public void SwitchDeck()
	{
		delegateReference.playDefaultSound ();
		// Wraps by modulo over deckHandler.numberOfDecks: with two decks, index 1 goes to (1 + 1)
		// % 2 = 0.
		delegateReference.setDeckIndex ((delegateReference.settings_deck_index + 1) % delegateReference.deckHandler.numberOfDecks);
		delegateReference.saveGameSettings ();
		refreshDeckValue ();
	}
}
