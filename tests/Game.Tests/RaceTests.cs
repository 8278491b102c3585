using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests
{
	/// <summary>Boots to the menu, then starts a race as the track screen would, and dismisses the instructions.</summary>
	static Host Race(TrackType track = TrackType.FarmersField, TrackDifficultyLevel level = TrackDifficultyLevel.Easy, long points = 0)
	{
		var host = Play.Start().Run("wait 4");
		var app = Play.Find<AppController>();
		app.CurrentTrack = new TrackData { TrackType = track, TrackDifficultyLevel = level, LapCount = track == TrackType.FarmersField ? 2 : 1 };
		app.CurrentPlayer.Points = points;
		Application.LoadLevel(track == TrackType.FarmersField ? "GameScene" : "CountryRoadScene");
		return host.Run("wait " + (track == TrackType.FarmersField ? 1 : 16), "click", "wait 6.5");
	}

	/// <summary>Drives a vehicle (default: the player's) through the checkpoints in order, laps times over, then over the line.</summary>
	static Host Laps(Host host, int laps, string vehicle = "")
	{
		for (int i = 0; i < laps * GameSceneBuilder.Checkpoints; i++) host.Run($"trigger CP{i % GameSceneBuilder.Checkpoints + 1} {vehicle}");
		return host.Run($"trigger CP1 {vehicle}", "wait 1");
	}

	static GameState State => Play.Find<GameController>().GameState;

	[Fact]
	public void RaceFromTheMenuEndsWithTheAwardsSavedAndTheMenuButton()
	{
		var host = Play.Start().Run("wait 4", "tap MenuController.RaceMenuItemSelected", "wait 2", "tap VehicleSelectionController.NextScreenButtonSelected", "wait 2",
			"tap TrackSelectionController.NextScreenButtonSelected", "wait 5");
		Assert.Contains("scene GameScene", host.Lines);
		Assert.True(Play.Find<InfoDisplayController>().StartUpMessageMobileVersion.active);
		host.Run("click", "wait 3.5");
		Assert.True(Play.Find<InfoDisplayController>().Count1.active);
		Laps(host.Run("wait 3"), 2);
		Assert.Contains("text TotalLapsText: /2", host.Lines);
		Assert.Contains("text Fastbucks: $750", host.Lines);
		Assert.Contains("text Points: 400 Pts", host.Lines);
		Assert.True(Play.Find<GameOverController>().GameOverScreen.active);
		var saved = PersistenceManager.GetPlayerData();
		Assert.Equal((750, 400L), ((int)saved.FastBucks, saved.Points));
		host.Run("tap GameOverController.MenuButtonClicked", "wait 3");
		Assert.Equal("scene MenuScene", host.Lines.Last(l => l.StartsWith("scene ")));
		host.NoExceptions();
	}

	[Fact]
	public void CheckpointsCountOnlyInOrderAndFacingBackShowsWrongWay()
	{
		var host = Race().Run("trigger CP1", "trigger CP2", "trigger CP4");
		var player = Play.Find<MobileCarController>().GetComponent<VehicleController>();
		Assert.Equal(2, player.CheckPointCounter);
		host.Run("trigger CP3");
		Assert.Equal(1, player.CheckPointCounter);
		player.transform.rotation = Quaternion.Euler(0, 0, 0);
		host.Run("wait 1.5");
		Assert.True(State.IsPlayerHeadingWrongWay);
		Assert.True(Play.Find<HUDController>().WrongWayIndicator.active);
		host.NoExceptions();
	}
}
