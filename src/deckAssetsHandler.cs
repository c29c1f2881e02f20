using UnityEngine;

/// <summary>
/// The decks the game offers. Deck n is Resources/decks/n: card0 to card39 (cardIndex order) and
/// back. The faces and back of the loaded deck are what CardModel.ToggleFace shows.
/// </summary>
public class deckAssetsHandler : MonoBehaviour
{
	public Sprite[] cardFaces = new Sprite[40];

	public Sprite cardBack;

	public bool isLoadingDeck;

	private string[] deckNames = new string[] { "Napoletane", "Piacentine" };

	public int numberOfDecks
	{
		get
		{
			return deckNames.Length;
		}
	}

	/// <summary>
	/// The first deck is there from the start, before any saved choice is loaded.
	/// </summary>
	private void Awake()
	{
		LoadDeck(0);
	}

	public string deckName(int index)
	{
		return deckNames[index];
	}

	public bool isDeckAvailable(int index)
	{
		return index >= 0 && index < deckNames.Length;
	}

	public void LoadDeck(int index)
	{
		isLoadingDeck = true;
		for (int i = 0; i < 40; i++)
		{
			cardFaces[i] = Resources.Load<Sprite>("decks/" + index + "/card" + i);
		}
		cardBack = Resources.Load<Sprite>("decks/" + index + "/back");
		isLoadingDeck = false;
	}
}
