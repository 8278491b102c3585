/*
 * Runs whole races end to end: each test boots a fresh host, then either taps through the menus or
 * sets AppController's track and player and loads the race scene directly. Checkpoints, pickups
 * and collisions are simulated with trigger and collide commands. Assertions read the host's
 * logged "scene" and "text" lines, the live GameState, and player data saved by
 * PersistenceManager. Because every host gets its own data folder, awards saved by one test are
 * never seen by another.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests
{
	/// <summary>Boots to the menu, then starts a race as the track screen would, and dismisses the instructions.</summary>
	static Host Race(TrackType track = TrackType.FarmersField, TrackDifficultyLevel level = TrackDifficultyLevel.Easy, long points = 0)
	{
		// The 4 seconds of waiting carry the splash over to the menu scene, the same sequence
		// StartTests checks, before AppController's fields are set.
		var host = Play.Start().Run("wait 4");
		var app = Play.Find<AppController>();
		// Farmer's Field races get two laps and every other track one, matching the lap counts the
		// tests later pass to Laps.
		app.CurrentTrack = new TrackData { TrackType = track, TrackDifficultyLevel = level, LapCount = track == TrackType.FarmersField ? 2 : 1 };
		app.CurrentPlayer.Points = points;
		Application.LoadLevel(track == TrackType.FarmersField ? "GameScene" : "CountryRoadScene");
		// Country Road needs 16 seconds before the click and Farmer's Field 1. The click dismisses
		// the instructions. The 6.5 seconds equal the 3.5 plus 3 that the menu test waits around
		// its countdown check, so checkpoints are only triggered once the countdown has run.
		return host.Run("wait " + (track == TrackType.FarmersField ? 1 : 16), "click", "wait 6.5");
	}

	/// <summary>Drives a vehicle (default: the player's) through the checkpoints in order, laps times over, then over the line.</summary>
	static Host Laps(Host host, int laps, string vehicle = "")
	{
		// With Checkpoints = 4 and laps = 2, i runs from 0 to 7 and triggers CP1 to CP4 twice. The
		// extra CP1 afterwards crosses the line, and wait 1 lets the results display. An empty
		// vehicle name leaves a trailing space in the command and targets the player's car.
		for (int i = 0; i < laps * GameSceneBuilder.Checkpoints; i++) host.Run($"trigger CP{i % GameSceneBuilder.Checkpoints + 1} {vehicle}");
		return host.Run($"trigger CP1 {vehicle}", "wait 1");
	}

	/// <summary>
	/// Evaluated on each use, so after a restart or a second race it reads the GameController that
	/// is currently loaded.
	/// </summary>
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
		// The awards of $750 and 400 points are checked twice, once in the HUD text and once in
		// the saved player data.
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
	public void TheSceneStartedWithoutTheMenuRunsItsTestRace()
	{
		// Starting GameScene directly, without the menu, also needs the 16-second wait before the
		// click, ends after a single lap and pays $500.
		var host = Play.Start("GameScene").Run("wait 16", "click", "wait 6.5");
		Laps(host, 1);
		Assert.Contains("text Fastbucks: $500", host.Lines);
		host.NoExceptions();
	}

	[Fact]
	public void CheckpointsCountOnlyInOrderAndFacingBackShowsWrongWay()
	{
		// The CP4 trigger comes out of order after CP2. The counts below pin the behaviour: 2
		// after CP1, CP2 and CP4, then 1 once CP3 follows.
		var host = Race().Run("trigger CP1", "trigger CP2", "trigger CP4");
		var player = Play.Find<MobileCarController>().GetComponent<VehicleController>();
		Assert.Equal(2, player.CheckPointCounter);
		host.Run("trigger CP3");
		Assert.Equal(1, player.CheckPointCounter);
		// A zero rotation points the car back along the course; after 1.5 seconds both the state
		// flag and the HUD indicator must show wrong way.
		player.transform.rotation = Quaternion.Euler(0, 0, 0);
		host.Run("wait 1.5");
		Assert.True(State.IsPlayerHeadingWrongWay);
		Assert.True(Play.Find<HUDController>().WrongWayIndicator.active);
		host.NoExceptions();
	}

	[Fact]
	public void TheAICarsCheckpointsSetThePositions()
	{
		// The AI ATV passes CP1 and CP2 before the player reaches CP1, so the player ranks second;
		// wait 1.1 gives the position text time to refresh.
		var host = Race().Run("trigger CP1 AIATV(Clone)", "trigger CP2 AIATV(Clone)", "trigger CP1", "wait 1.1");
		Assert.Equal(2, State.PlayerCurrentPosition);
		Assert.Contains("text PositionText: 2", host.Lines);
		host.NoExceptions();
	}

	[Fact]
	public void PickupsAddToTheCountsTheHUDUsesAndAnimalsCostPoints()
	{
		// The race runs at Medium difficulty; one speed boost is collected and the point bag adds
		// 500 bonus points.
		var host = Race(level: TrackDifficultyLevel.Medium).Run("trigger SpeedBoost(Clone)", "trigger PointBag(Clone)");
		Assert.Equal((1, 500), (State.Player.SpeedBoostPowerupCount, State.Bonus));
		Assert.Contains("text SpeedBoostCount: 1/1", host.Lines);
		Assert.True(Play.Find<HUDController>().SpeedBoostButton.controlIsEnabled);
		// Tapping the button spends the single boost. The chicken and cow hits together add 150
		// penalty points, and the 5-second wait covers the boost display being checked.
		host.Run("tap HUDController.SpeedBoostButtonSelected", "trigger Chicken(Clone)", "trigger Cow(Clone)", "wait 5");
		Assert.True(Play.Find<GameController>().SpeedBoostGUI.active);
		Assert.Equal((0, 150), (State.Player.SpeedBoostPowerupCount, State.Penalty));
		host.NoExceptions();
	}

	[Fact]
	public void CountryRoadFliesThroughThenChargesEachTrafficHitOnce()
	{
		// Two collisions with the same traffic vehicle charge the 50-point penalty only once. By
		// the time of the checks, the flythrough camera is off and the game music is playing.
		var host = Race(TrackType.CountryRoad).Run("collide AIObstacleVehicle1", "collide AIObstacleVehicle1", "wait 1");
		var audio = Play.Find<AudioController>();
		Assert.Same(audio.GameMusic, audio.MusicAudio.clip);
		Assert.False(Play.Find<GameController>().FlythroughCameraGameObject.active);
		Assert.Equal(50, State.Penalty);
		Laps(host, 1);
		Assert.Contains("text Penalty: 50 Pts", host.Lines);
		host.NoExceptions();
	}

	[Fact]
	public void TheCameraToggleCyclesTheThreeViewsAndTheChoiceIsSaved()
	{
		var host = Race().Run("tap HUDController.CameraToggleSelected", "wait 1");
		Assert.Equal(CameraViewType.FirstPerson, State.Player.CurrentCameraView);
		Assert.True(Play.Find<MobileCarController>().GetComponent<VehicleController>().DashboardGameObject.active);
		// Three more toggles after the first return to first person, which shows the cycle has
		// three views; finishing the race then saves that view.
		host.Run("tap HUDController.CameraToggleSelected", "wait 1", "tap HUDController.CameraToggleSelected", "wait 1", "tap HUDController.CameraToggleSelected", "wait 1");
		Assert.Equal(CameraViewType.FirstPerson, State.Player.CurrentCameraView);
		Laps(host, 2);
		Assert.Equal(CameraViewType.FirstPerson, PersistenceManager.GetPlayerData().CurrentCameraView);
		host.NoExceptions();
	}

	[Fact]
	public void PauseOffersOptionsResumeAndARestartThatCountsLapsAfresh()
	{
		// Options are opened from the pause screen and closed, then the race resumes. After the
		// restart, the CP1 and CP2 triggered earlier do not count, and a full two laps are still
		// needed to reach game over.
		var host = Race().Run("trigger CP1", "trigger CP2", "tap HUDController.PauseButtonSelected", "tap GamePauseController.OptionsButtonSelected", "wait 0.5");
		Assert.True(Play.Find<SettingsController>().SettingsScreen.active);
		host.Run("tap SettingsController.CloseButtonSelected", "wait 1", "tap GamePauseController.ResumeButtonSelected", "wait 1");
		Assert.False(Play.Find<GamePauseController>().GamePauseScreen.active);
		Assert.True(Play.Find<HUDController>().PauseButton.controlIsEnabled);
		host.Run("tap HUDController.PauseButtonSelected", "tap GamePauseController.RestartRaceButtonSelected", "wait 6");
		Laps(host, 2);
		Assert.True(Play.Find<GameOverController>().GameOverScreen.active);
		host.NoExceptions();
	}

	[Fact]
	public void QuitFromPauseGoesToTheMenu()
	{
		var host = Race().Run("tap HUDController.PauseButtonSelected", "tap GamePauseController.QuitToMenuButtonSelected", "wait 3");
		Assert.Equal("scene MenuScene", host.Lines.Last(l => l.StartsWith("scene ")));
		host.NoExceptions();
	}

	[Fact]
	public void RaceAgainAfterAWinThenFourthPlaceAwardsNothing()
	{
		// After a finished race, Race Again resets the course. The player triggers CP1, then all
		// three AI cars complete two laps before the player does, so the player finishes fourth.
		// The totals stay at 500 and 300 from the first race, and the latest Fastbucks line shows
		// $0.
		var host = Laps(Race(), 2).Run("tap GameOverController.RaceAgainButtonClicked", "wait 6", "trigger CP1");
		foreach (var ai in new[] { "AIATV(Clone)", "AIUTV(Clone)", "AISkidSteer(Clone)" }) Laps(host, 2, ai);
		Laps(host, 2);
		Assert.Equal(4, State.PlayerCurrentPosition);
		Assert.Equal((500, 300L), ((int)State.Player.FastBucks, State.Player.Points));
		Assert.Equal("text Fastbucks: $0", host.Lines.Last(l => l.StartsWith("text Fastbucks:")));
		host.NoExceptions();
	}

	[Fact]
	public void PointsUnlockEveryVehicleTypeTheyReach()
	{
		// Starting with 9000 points and finishing two laps, the saved unlocks must include Sprayer
		// and Dozer but not Combine.
		var host = Laps(Race(points: 9000), 2);
		var unlocked = PersistenceManager.GetPlayerData().UnlockedVehicles.Select(v => v.VehicleType).ToArray();
		Assert.Contains(VehicleType.Sprayer, unlocked);
		Assert.Contains(VehicleType.Dozer, unlocked);
		Assert.DoesNotContain(VehicleType.Combine, unlocked);
		host.NoExceptions();
	}

	[Fact]
	public void AnimalsSpawnByTheirDifficultyFlags()
	{
		// An Easy race spawns no cow, while a Hard race does; both are looked up by clone name in
		// Runtime.Objects.
		Race();
		Assert.DoesNotContain(Runtime.Objects, o => o.name == "Cow(Clone)");
		var host = Laps(Race(level: TrackDifficultyLevel.Hard), 2);
		Assert.Contains(Runtime.Objects, o => o.name == "Cow(Clone)");
		Assert.True(Play.Find<GameOverController>().GameOverScreen.active);
		host.NoExceptions();
	}

	[Fact]
	public void TheLeaderboardButtonOpensTheLeaderboardFlowInTheMenu()
	{
		// From game over, the leaderboard button loads the menu scene with the login screen
		// active.
		var host = Laps(Race(), 2).Run("tap GameOverController.LeaderBoardClicked", "wait 5");
		Assert.Equal("scene MenuScene", host.Lines.Last(l => l.StartsWith("scene ")));
		Assert.True(Play.Find<PlayerLoginController>().LoginScreen.active);
	}
}
