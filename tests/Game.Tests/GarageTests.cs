/*
 * These tests cover the garage and the screens reached from it: browsing, buying vehicles,
 * colours, fastbucks packs through in-app billing, powerups, coupons, card entry, and the track
 * and multiplayer screens. Garage writes a PlayerData.json straight into a fresh folder, starts
 * the game there, and opens the chosen menu item. Saved reads back a JSON table from the folder
 * named by GAME_DATA_DIR, and Player reads the live player from AppController. Assertions compare
 * saved JSON fragments, printed text lines and controller state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.dormetecllc.fastlinedormetec.inappbilling;
using Xunit;

public class GarageTests
{
	/// <summary>
	/// This product is the one checked on the service's transaction and credited as 15000
	/// fastbucks.
	/// </summary>
	const string Pack15000 = "com.dormetecllc.fastlinedormetecandroid.fastbucks.15000";

	/// <summary>Starts on a saved player and opens the garage from the main menu (Race).</summary>
	static Host Garage(float fastBucks = 0, string unlocked = "4", string playerId = "", string coupons = null, string menuItem = "RaceMenuItemSelected")
	{
		var dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		// Doubled braces in the interpolated string write literal braces. The player starts with
		// 3000 points, owns only vehicle 4 and drives it. An empty playerId means the service
		// knows no player for this device.
		File.WriteAllText(Path.Combine(dir, "PlayerData.json"), $"{{\"playerId\":\"{playerId}\",\"playerName\":\"Alice Fields\",\"email\":\"alice@mail.example\",\"points\":3000,\"fastbucks\":{fastBucks},"
			+ $"\"unlockedVehicles\":\"{unlocked}\",\"purchasedVehicles\":\"4\",\"currentVehicle\":4,\"currentVehicleColor\":1,\"userName\":\"alice\",\"password\":\"\",\"zipCode\":\"\",\"lastInAppTransactionDate\":\"\"}}");
		// Coupons.json is written only when coupons are given, so by default the device has no
		// coupon list yet.
		if (coupons != null) File.WriteAllText(Path.Combine(dir, "Coupons.json"), coupons);
		return Play.Start(dataDir: dir).Run("wait 4", "tap MenuController." + menuItem, "wait 2");
	}

	/// <summary>
	/// This relies on GAME_DATA_DIR naming the folder of the most recent start.
	/// </summary>
	static string Saved(string table) => File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("GAME_DATA_DIR"), table + ".json"));

	static PlayerData Player => Play.Find<AppController>().CurrentPlayer;

	[Fact]
	public void BrowsingShowsALockedVehicleWithItsUnlockCondition()
	{
		// The next vehicle after vehicle 4 needs 6000 points and the player has 3000, so both buy
		// and continue stay disabled.
		var host = Garage().Run("tap VehicleSelectionController.NextButtonSelected", "wait 1");
		Assert.Contains("text UnlockConditionText: Earn 6000 points to unlock", host.Lines);
		Assert.False(Play.Find<VehicleSelectionController>().BuyButton.controlIsEnabled);
		Assert.False(Play.Find<VehicleSelectionController>().NextScreenButton.controlIsEnabled);
		host.NoExceptions();
	}

	[Fact]
	public void BuyingAnUnlockedVehicleSpendsFastBucksAndIsSaved()
	{
		// Vehicle 2 is unlocked but not bought, and it is two steps back from vehicle 4. Spending
		// from 10000 down to 2500 puts its price at 7500. The saved value is a float, hence
		// "2500.0".
		var host = Garage(10000, "4,2").Run("tap VehicleSelectionController.PreviousButtonSelected", "wait 1", "tap VehicleSelectionController.PreviousButtonSelected", "wait 1",
			"tap VehicleSelectionController.BuyButtonSelected");
		Assert.Contains("\"fastbucks\":2500.0", Saved("PlayerData"));
		Assert.Contains("\"purchasedVehicles\":\"4,2\"", Saved("PlayerData"));
		Assert.Contains("text FastBucksText: 2500", host.Lines);
		host.NoExceptions();
	}

	[Fact]
	public void TheChosenColourGoesWithTheSelectedVehicleToTrackSelection()
	{
		// The colour is chosen without browsing, so it goes with the current vehicle 4, which the
		// assertion shows is the garden tractor.
		var host = Garage().Run("tap VehicleSelectionController.ThirdColorButtonSelected", "tap VehicleSelectionController.NextScreenButtonSelected", "wait 2");
		Assert.Equal(VehicleType.GardenTractor, Player.CurrentVehicle.VehicleType);
		Assert.Equal(VehicleColor.ThirdColor, Player.CurrentVehicle.SelectedColor);
		Assert.True(Play.Find<TrackSelectionController>().TrackScreen.active);
		host.NoExceptions();
	}

	[Fact]
	public void AJoinGoesOnToTheServersAndBackReturnsToTheScreenBefore()
	{
		// This collects the target screen of each dismissal over two garage visits. The first
		// visit comes from multiplayer join: next goes to server selection, and back from there
		// returns to the vehicle screen, which fires no dismissal of it. Back from the vehicle
		// screen then goes to node type selection. The second visit comes from Race, and its back
		// goes to the main menu.
		var to = new List<ScreenItem>();
		var host = Garage(menuItem: "MultiplayerMenuItemSelected").Run("tap MultiplayerNodeTypeSelectionController.JoinButtonSelected", "wait 2");
		Play.Find<VehicleSelectionController>().ScreenDismissed += (s, e) => to.Add(e.ToScreen);
		host.Run("tap VehicleSelectionController.NextScreenButtonSelected", "wait 2", "tap ServerSelectionController.BackButtonSelected", "wait 2",
			"tap VehicleSelectionController.BackButtonSelected", "wait 2");
		host.NoExceptions();
		host = Garage();
		Play.Find<VehicleSelectionController>().ScreenDismissed += (s, e) => to.Add(e.ToScreen);
		host.Run("tap VehicleSelectionController.BackButtonSelected", "wait 2");
		Assert.Equal(new[] { ScreenItem.ServerSelection, ScreenItem.MultiplayerNodeTypeSelection, ScreenItem.MainMenu }, to);
		host.NoExceptions();
	}

	[Fact]
	public void AnUnpaidPackLeavesFastBucksAndCanBeBoughtAgain()
	{
		var host = Garage().Run("tap VehicleSelectionController.FastBucksButtonSelected", "wait 1");
		// 21 is the length of "text BucksPriceText: ", so only the price remains.
		Assert.Equal(new[] { "$0.99", "$1.99", "$3.99", "$6.99", "$14.99", "$19.99" }, host.Lines.Where(l => l.StartsWith("text BucksPriceText: ")).Select(l => l.Substring(21)));
		// Billing is not paid here, so closing leaves no credit, no transaction file, the payment
		// marked as not in progress, and the pack's button enabled again.
		host.Run("tap FastBucksController.FastBucksListItemButton1BSelected", "wait 1", "tap FastBucksController.CloseButtonSelected", "wait 1");
		Assert.Equal(0, Player.FastBucks);
		Assert.True(Play.Find<FastBucksController>().BuyButtons[1].controlIsEnabled);
		Assert.Contains("\"paymentInProgress\":false", Saved("FastbucksPaymentStatus"));
		Assert.False(File.Exists(Path.Combine(Environment.GetEnvironmentVariable("GAME_DATA_DIR"), "InAppTransactions.json")));
		host.NoExceptions();
	}

	[Fact]
	public void APaidPackIsCreditedOnceSavedAndSynced()
	{
		// This test starts its own service. The finally block restores Paid and stops the service
		// so that later tests see unpaid billing.
		var service = Play.StartService();
		try
		{
			// This is alice's id written without dashes, a player the service knows, so the
			// purchase can be synced to it.
			var host = Garage(playerId: "3f2504e04f8911d39a0c0305e82c3301").Run("tap VehicleSelectionController.FastBucksButtonSelected", "wait 1");
			// Paid is switched on only after the pack screen opens, so only the tap below is paid.
			InAppBillingHelper.Paid = true;
			host.Run("tap FastBucksController.FastBucksListItemButton1BSelected", "wait 2");
			// Exactly one transaction reached the service, and its order id is reused below.
			var order = Assert.Single(service.Transactions).OrderId;
			Assert.Equal(Pack15000, service.Transactions[0].ProductId);
			Assert.Equal("1", Saved("InAppTransactionsSynced"));
			// The completion for the same order is delivered again. The checks after it show that
			// it is neither credited twice nor posted twice.
			Play.Find<InAppPurchaseHelper>().OnInAppTransactionComplete("{\"OrderIdentifier\":\"" + order + "\",\"ProductIdentifier\":\"" + Pack15000
				+ "\",\"PurchaseTime\":\"1\",\"PurchaseState\":0,\"DeveloperPayload\":\"\",\"NotificationIdentifier\":\"n1\",\"StartId\":1,\"IsSuccess\":true}");
			host.Run("tap FastBucksController.CloseButtonSelected", "wait 2");
			Assert.Equal(15000, Player.FastBucks);
			Assert.Contains("\"fastbucks\":15000.0", Saved("PlayerData"));
			Assert.Contains("text FastBucksText: 15000", host.Lines);
			Assert.Single(service.Transactions);
			host.NoExceptions();
		}
		finally
		{
			InAppBillingHelper.Paid = false;
			Play.StopService(service);
		}
	}

	[Fact]
	public void EachPowerupIsBoughtWithFastBucksAndSaved()
	{
		// The five purchases together cost exactly the 3500 given, which leaves 0 fastbucks.
		var host = Garage(3500).Run("tap VehicleSelectionController.PowerupsButtonSelected", "wait 1", "tap PowerupsController.ListButton2Selected",
			"tap PowerupsController.ListButton3Selected", "tap PowerupsController.ListButton5Selected", "tap PowerupsController.ListButton6Selected",
			"tap PowerupsController.ListButton7Selected", "tap PowerupsController.CloseButtonSelected", "wait 1");
		Assert.Contains("\"fastbucks\":0.0,\"speedBoostPowerupCount\":1,\"stickyWheelsPowerupCount\":1,\"superStrengthPowerupCount\":5,\"pointDoublerPowerupCount\":2", Saved("PlayerData"));
		Assert.Contains("text FastBucksText: 0", host.Lines);
		host.NoExceptions();
	}

	[Fact]
	public void ANewDevicesCouponCreditsItsFastBucksOnce()
	{
		// There is no Coupons.json, so this is a new device. The first claim of this code credits
		// 500, and the same claim run again after the alert is dismissed must be refused.
		string[] claim = { "tap VehicleSelectionController.CouponButtonSelected", "set CouponController.CouponText harvest500", "tap CouponController.OkButtonSelected" };
		var host = Garage().Run(claim);
		Assert.Contains("text Message: $ 500 Fastbucks credited", host.Lines);
		Assert.Contains("\"fastbucks\":500.0", Saved("PlayerData"));
		Assert.False(Play.Find<CouponController>().CouponScreen.active);
		host.Run("tap GameMessageController.DissmissAlertScreen", "wait 1").Run(claim);
		Assert.Equal("text Message: Invalid Coupon Code", host.Lines.Last(l => l.StartsWith("text Message")));
		Assert.Contains("\"fastbucks\":500.0", Saved("PlayerData"));
		host.NoExceptions();
	}

	[Fact]
	public void CardDetailsBuyThroughTheBillingWhichAnswersUnpaid()
	{
		var host = Garage().Run("tap VehicleSelectionController.FastBucksButtonSelected", "wait 1");
		// The card screen is opened directly for the 15000 pack.
		Play.Find<CardInfoController>().BringInCardInfoScreen(Pack15000);
		// The first purchase fails on the four-digit card number. The second has a full number but
		// fails on the one-digit CVV, and each failure prints one alert.
		host.Run("set CardInfoController.NameTextField Alice Fields", "set CardInfoController.CardNumberTextField 4111", "set CardInfoController.CvvNumberTextField 1",
			"set CardInfoController.ExpiryDateTextField 122030", "tap CardInfoController.PurchaseButtonSelected", "set CardInfoController.CardNumberTextField 4111111111111111",
			"tap CardInfoController.PurchaseButtonSelected");
		Assert.Equal(new[] { "text Message: Please enter a valid Card Number.", "text Message: Please enter a valid CVV Number." }, host.Lines.Where(l => l.StartsWith("text Message")));
		// With a three-digit CVV the purchase goes to billing. Billing answers unpaid, so the
		// screen closes and the pack is left in the payment status with no credit.
		host.Run("set CardInfoController.CvvNumberTextField 123", "tap CardInfoController.PurchaseButtonSelected", "wait 1");
		Assert.False(Play.Find<CardInfoController>().CardInfoScreen.active);
		Assert.Contains(Pack15000, Saved("FastbucksPaymentStatus"));
		Assert.Equal(0, Player.FastBucks);
		host.NoExceptions();
	}

	[Fact]
	public void SinglePlayerTrackAndDifficultyAskForTheRaceScene()
	{
		// Hard is chosen by setting its radio before tapping it, because the difficulty is read
		// from the radio state.
		var host = Garage().Run("tap VehicleSelectionController.NextScreenButtonSelected", "wait 2", "tap TrackSelectionController.NextButtonSelected", "wait 1.5",
			"set TrackSelectionController.HardButton true", "tap TrackSelectionController.HardButtonSelected", "tap TrackSelectionController.NextScreenButtonSelected", "wait 3");
		Assert.Equal(TrackType.CountryRoad, Play.Find<AppController>().CurrentTrack.TrackType);
		Assert.Equal(TrackDifficultyLevel.Hard, Play.Find<AppController>().CurrentTrack.TrackDifficultyLevel);
		Assert.Equal("scene CountryRoadScene", host.Lines.Last(l => l.StartsWith("scene ")));
	}

	[Fact]
	public void TheDifficultyIsTheRadioLeftSetAndASecondTapDismissesOnce()
	{
		var tracks = new List<TrackDifficultyLevel>();
		// Hard is set and tapped. Then it is cleared, Easy is set and tapped, and Hard is tapped
		// again while cleared. The radio left set, Easy, decides the difficulty.
		var host = Garage().Run("tap VehicleSelectionController.NextScreenButtonSelected", "wait 2", "set TrackSelectionController.HardButton true", "tap TrackSelectionController.HardButtonSelected",
			"set TrackSelectionController.HardButton false", "set TrackSelectionController.EasyButton true", "tap TrackSelectionController.EasyButtonSelected", "tap TrackSelectionController.HardButtonSelected");
		Play.Find<TrackSelectionController>().TrackSelected += (s, e) => tracks.Add(e.SelectedTrack.TrackDifficultyLevel);
		// Two taps on next must raise TrackSelected only once.
		host.Run("tap TrackSelectionController.NextScreenButtonSelected", "tap TrackSelectionController.NextScreenButtonSelected", "wait 3");
		Assert.Equal(new[] { TrackDifficultyLevel.Easy }, tracks);
		// Two back taps must dismiss the track screen once and return to the vehicle screen.
		host = Garage().Run("tap VehicleSelectionController.NextScreenButtonSelected", "wait 2", "tap TrackSelectionController.BackButtonSelected", "tap TrackSelectionController.BackButtonSelected", "wait 3");
		Assert.True(Play.Find<VehicleSelectionController>().VehicleScreen.active);
		host.NoExceptions();
	}

	[Fact]
	public void AHostChoosesPlayerCountAndBotThenGoesToTheLobby()
	{
		// The player data next button sets the player count to the 3 checked below, and the
		// checkbox is set before its change handler is tapped.
		var host = Garage(menuItem: "MultiplayerMenuItemSelected").Run("tap MultiplayerNodeTypeSelectionController.HostButtonSelected", "wait 2",
			"tap VehicleSelectionController.NextScreenButtonSelected", "wait 2", "tap TrackSelectionController.PlayerDataNextButtonSelected",
			"set TrackSelectionController.IncludeBotCheckBox 1", "tap TrackSelectionController.IncludeBotChanged", "tap TrackSelectionController.NextScreenButtonSelected", "wait 2");
		Assert.Equal(3, Play.Find<AppController>().MaxPlayerCount);
		Assert.True(Play.Find<AppController>().IncludeAIInMultiplayer);
		Assert.True(Play.Find<ConnectedPlayersController>().ConnectedPlayersScreen.active);
		host.NoExceptions();
	}

	[Fact]
	public void PurchasesAreRefusedWithoutEnoughFastBucksAndAnUnknownCouponIsRefused()
	{
		// With 700 fastbucks, vehicle 2 (7500) and powerup 1 are both refused. The stored coupon
		// list holds SLOW5 but not FAST5, so the code entered is refused too.
		var host = Garage(700, "4,2", coupons: "[{\"couponCode\":\"SLOW5\",\"couponFastbucksValue\":5000,\"couponClaimed\":false}]").Run("tap VehicleSelectionController.PreviousButtonSelected", "wait 1", "tap VehicleSelectionController.PreviousButtonSelected", "wait 1",
			"tap VehicleSelectionController.BuyButtonSelected");
		Assert.Contains("text Message: Not enough money. ", host.Lines);
		Assert.Single(Player.PurchasedVehicles);
		host.Run("tap VehicleSelectionController.PowerupsButtonSelected", "wait 1", "tap PowerupsController.ListButton1Selected");
		Assert.Equal(0, Player.SpeedBoostPowerupCount);
		host.Run("tap PowerupsController.CloseButtonSelected", "wait 1", "tap VehicleSelectionController.CouponButtonSelected", "set CouponController.CouponText FAST5",
			"tap CouponController.OkButtonSelected");
		Assert.Equal("text Message: Invalid Coupon Code", host.Lines.Last(l => l.StartsWith("text Message")));
		Assert.Equal(700, Player.FastBucks);
		// The match stops at "700" so that it holds for both "700" and "700.0".
		Assert.Contains("\"fastbucks\":700", Saved("PlayerData"));
		host.NoExceptions();
	}
}
