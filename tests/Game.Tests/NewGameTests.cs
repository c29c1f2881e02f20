/*
 * Checks that setup choices reach the new game: removing seat 5 and stepping the budget once gives
 * five seated players, a budget of 200, a minimum bet of 5, a banco, a shuffle sound and cards for
 * the owner.
 */
using UnityEngine;
using Xunit;

public class NewGameTests
{
	[Fact]
	public void StartButtonSeatsTheSetupValues()
	{
		using Table table = new Table();
		UnityEngine.Random.InitState(3);
		table.Tap("buttonStartNewGame");
		Assert.Contains("setupGameView/Canvas/buttonBudget/Text: 100 $", table.Screen);
		table.Tap("buttonSeat5");
		table.Tap("buttonBudget");
		table.Tap("buttonStartGame");
		table.Wait(5);
		Assert.Equal(5, table.Get<int>("NumSittingPlayers"));
		Assert.Equal(PlayerModel.playerStatus.playerStatusStanding, table.Player(5).status);
		Assert.Equal(200f, table.Get<float>("startingBudget"));
		Assert.Equal(5f, table.Get<float>("minBet"));
		Assert.True(table.Get<int>("Banco") >= 0);
		Assert.Contains("sound_shuffle", EngineHost.PlayedSounds);
		Assert.True(table.WaitForOwnerTurn());
		Assert.True(table.Player(0).num_cards_in_hand > 0);
	}
}
