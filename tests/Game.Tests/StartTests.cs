/*
 * Checks startup: the splash must lead to the active main menu, and a player saved in one data
 * folder must reload with only the default vehicle in a second host started on that folder.
 */
using System.IO;
using System.Linq;
using Xunit;

public class StartTests
{
	[Fact]
	public void SplashLeadsToTheMainMenu()
	{
		var host = Play.Start().Run("wait 4");
		Assert.Equal(new[] { "scene SplashScene", "scene MenuScene" }, host.Lines.FindAll(l => l.StartsWith("scene ")));
		Assert.True((bool)Play.Find<MenuController>().Field("_isActive"));
		host.NoExceptions();
	}

	[Fact]
	public void TheDefaultVehicleSurvivesASaveAndAReload()
	{
		// The folder is built here rather than in Start, so both hosts share it.
		var dataDir = Path.Combine(Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N"));
		Play.Start(dataDir: dataDir).Run("wait 1");
		PersistenceManager.SavePlayerData(Play.Find<AppController>().CurrentPlayer);
		Play.Start(dataDir: dataDir).Run("wait 1");
		var player = Play.Find<AppController>().CurrentPlayer;
		Assert.Equal(new[] { VehicleType.GardenTractor }, player.PurchasedVehicles.Select(v => v.VehicleType));
		Assert.Equal(new[] { VehicleType.GardenTractor }, player.UnlockedVehicles.Select(v => v.VehicleType));
	}
}
