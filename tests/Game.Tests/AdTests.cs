/*
 * These tests check advertisements. Play.WithService runs each body with the service up, and then
 * checks that the game stores the active ads and shows them on the menu's barn plane and the
 * track's billboard. They also check that LastDisplayed is set only once each scene is left.
 * Several game starts on one data folder show how the stored list is updated against the service's
 * changes. Without the service no ad appears, and an image download that fails is not requested
 * again.
 */
extern alias svc;
using System;
using System.IO;
using System.Linq;
using Xunit;

public class AdTests
{
	static string NewDataDir() => Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

	/// <summary>
	/// This is looked up again on every access, so it always refers to the menu scene that is
	/// loaded at that moment.
	/// </summary>
	static UnityEngine.GameObject BarnPlane => Play.Find<MenuSceneController>().MenuBarnAddPlanes[0];

	[Fact]
	public void ActiveAdsAreStoredShownInTheMenuAndOnTheTrackAndTheirDisplayRecordedWhenEachSceneIsLeft()
	{
		Play.WithService(service =>
		{
			var host = Play.Start().Run("wait 4");
			var stored = PersistenceManager.GetAllAdvertisements();
			Assert.Equal(new long[] { 11, 12, 13 }, stored.Select(a => a.AdvertisementId));
			Assert.All(stored, a => Assert.NotEmpty(a.ImageData));
			Assert.True(BarnPlane.active);
			Assert.NotNull(BarnPlane.renderer.material.mainTexture);
			host.Run("tap MenuController.RaceMenuItemSelected", "wait 3", "tap VehicleSelectionController.NextScreenButtonSelected", "wait 3",
				"tap TrackSelectionController.NextButtonSelected", "wait 1", "tap TrackSelectionController.NextScreenButtonSelected", "wait 1");
			// Leaving the menu for the race is what records the menu ad's display.
			Assert.NotEqual("", PersistenceManager.GetAllAdvertisements()[0].LastDisplayed);
			host.Run("wait 20", "click", "wait 6.5");
			Assert.Contains("scene CountryRoadScene", host.Lines);
			var board = Play.Find<GameSceneController>().CountryRoadBillBoardAddPlanes[0];
			Assert.True(board.active);
			Assert.NotNull(board.renderer.sharedMaterial.mainTexture);
			// While the track scene runs, the track ad's display has not been recorded yet.
			Assert.Equal("", PersistenceManager.GetAllAdvertisements()[1].LastDisplayed);
			// Every checkpoint is triggered in order, then CP1 again. After that the track ad's
			// LastDisplayed is set.
			for (int i = 1; i <= GameSceneBuilder.Checkpoints; i++) host.Run("trigger CP" + i);
			host.Run("trigger CP1", "wait 1").NoExceptions();
			Assert.NotEqual("", PersistenceManager.GetAllAdvertisements()[1].LastDisplayed);
		});
	}

	[Fact]
	public void TheNextStartDropsDeletedAndExpiredAdsReplacesModifiedOnesAndAddsNewOnes()
	{
		Play.WithService(service =>
		{
			// All three starts share this folder, so each start works on the ads saved by the one
			// before.
			var dataDir = NewDataDir();
			Play.Start(dataDir: dataDir).Run("wait 1");
			Assert.Equal(new long[] { 11, 12, 13 }, PersistenceManager.GetAllAdvertisements().Select(a => a.AdvertisementId));
			// A new LastModified marks ad 11 as modified, and an ActiveTo that has already passed
			// expires ad 12.
			service.Ads[0].LastModified = "2013-07-01T10:00:00";
			service.Ads[0].Title = "Seed Co Summer";
			service.Ads[1].ActiveTo = "2014-01-01T00:00:00";
			// Ad 14 reuses ad 11's image, so the image check below holds for it too.
			service.Ads.Add(new svc::GameService.Ad { Id = 14, Title = "Hay", Customer = "Hay Ltd", GameLevel = "FARMERSFIELD", Location = "BARN",
				ActiveFrom = "2013-01-01T00:00:00", ActiveTo = "2099-01-01T00:00:00", LastModified = "2013-06-01T10:00:00", Image = service.Ads[0].Image });
			Play.Start(dataDir: dataDir).Run("wait 1").NoExceptions();
			var stored = PersistenceManager.GetAllAdvertisements();
			Assert.Equal(new[] { (11L, "Seed Co Summer"), (13L, "Feed"), (14L, "Hay") }, stored.Select(a => (a.AdvertisementId, a.Title)));
			Assert.All(stored, a => Assert.NotEmpty(a.ImageData));
			// Ad 11 is removed from the service, so the next start must delete it from local
			// storage.
			service.Ads.RemoveAt(0);
			Play.Start(dataDir: dataDir).Run("wait 1");
			Assert.Equal(new long[] { 13, 14 }, PersistenceManager.GetAllAdvertisements().Select(a => a.AdvertisementId));
		});
	}

	[Fact]
	public void WithTheServiceStoppedTheGameStartsAndShowsNoAd()
	{
		// No service runs in this test, so every request fails and nothing is stored.
		var host = Play.Start().Run("wait 4");
		Assert.Empty(PersistenceManager.GetAllAdvertisements());
		Assert.False(BarnPlane.active);
		host.NoExceptions();
	}

	[Fact]
	public void AFailedImageDownloadIsNotAskedForAgain()
	{
		Play.WithService(service =>
		{
			var host = Play.Start();
			// This is set after the start, so every later WWW request goes to port 1 on the local
			// host and fails.
			Environment.SetEnvironmentVariable("WWW_ORIGIN", "http://127.0.0.1:1");
			int imageAnswers = 0;
			// This counts image answers, failed ones included. One answer per service ad shows
			// that a failed image is not asked for again.
			Play.Find<AdvertisementManager>().GetComponentInChildren<WebServicesManager>().WebServiceResponseObtained += (sender, e) => imageAnswers += e.Operation == "GET_ADVERTISEMENT_IMAGE" ? 1 : 0;
			host.Run("wait 2");
			Assert.Equal(service.Ads.Count, imageAnswers);
		});
	}
}
