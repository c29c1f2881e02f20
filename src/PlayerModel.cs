/*
 * Holds one player's per-game state for a card game: name, kind, seat status, AI profile, hand of
 * deck references, bet, budget and scores. initPlayer resets the round values, and the budget too
 * when fullSwipe is true; the constructor calls it with a full wipe.
 */
using System;

public class PlayerModel
{

	#region Enumerations
	public enum playerType {None = -1, Human = 0, AI = 1, Guest = 2, Owner = 3};
	public enum playerStatus {playerStatusStanding = 0, playerStatusSitting = 1, playerStatusKicked = 2};

	public enum aiIndex {ai_index_NONE = -1, ai_index_PAVIDO = 0, ai_index_SCHEMATICO = 1, ai_index_RAGIONIERE = 2, ai_index_SMALIZIATO = 3, ai_index_AVVENTATO = 4, ai_index_DOCTOR = 5};
	#endregion

	#region Nested types
	/// <summary>
	/// Points at a card by its index into a deck, plus whether it is shown face up.
	/// </summary>
	public struct carta_pointer
	{
		public int index_to_deck;
		public bool visible;
	}
	#endregion

	public String playerName;
	public playerType type;
	public playerStatus status;
	public aiIndex ai_index;


	public carta_pointer[] hand;
	/// <summary>
	/// Number of filled slots at the front of hand.
	/// </summary>
	public int num_cards_in_hand = 0;
	public float bet = 0f;
	public float budget = 0f;
	public float current_score_total = 0f;
	public float current_score_visible = 0f;
	public bool Ha7mezzoReale = false;

	public PlayerModel (String aName = "")
	{
		playerName = aName;
		initPlayer(true);
	}

	public void initPlayer(bool fullSwipe = true)
	{
		bet = 0f;
		current_score_total = 0f;
		current_score_visible = 0f;
		if (fullSwipe)
			budget = 0f;
		Ha7mezzoReale = false;
		num_cards_in_hand = 0;
		// A new array replaces the old hand, so all 14 slots start as index 0 and not visible.
		hand = new PlayerModel.carta_pointer[14];
	}

}
