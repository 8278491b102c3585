/*
 * These tests cover the main menu and start-up prompts: each menu item opens its screen and
 * returns, settings are applied and read again on a later start, help pages go back and forth,
 * quitting needs confirmation, the email prompt appears, and the message mini view works. Menu
 * starts the game on an optional data folder and waits 4 seconds for the menu. Seed writes one
 * JSON table into a new folder before a start.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
	static Host Menu(string dataDir = null) => Play.Start(dataDir: dataDir).Run("wait 4");

	static bool Shown(GameObject screen) => screen.active;

	[Fact]
	public void MainMenuItemsOpenTheirScreensAndComeBack()
	{
		var host = Menu();
		host.Run("tap MenuController.HelpMenuItemSelected", "wait 1");
		Assert.True(Shown(Play.Find<HelpController>().HelpScreen));
		host.Run("tap HelpController.CloseButtonSelected", "wait 4");
		// This reads the controller's private _isActive flag by name.
		Assert.True((bool)Play.Find<MenuController>().Field("_isActive"));
		Assert.True(Play.Find<MenuController>().MainMenuGUI.active);
		host.Run("tap MenuController.MultiplayerMenuItemSelected", "wait 1");
		Assert.True(Play.Find<AppController>().IsMultiplayer);
		Assert.True(Shown(Play.Find<MultiplayerNodeTypeSelectionController>().MultiplayerNodeTypeSelectionScreen));
		host.Run("tap MultiplayerNodeTypeSelectionController.BackButtonSelected", "wait 4");
		// Leaving the multiplayer choice with back must clear IsMultiplayer again.
		Assert.False(Play.Find<AppController>().IsMultiplayer);
		host.Run("tap MenuController.RaceMenuItemSelected", "wait 1.5");
		Assert.True(Shown(Play.Find<VehicleSelectionController>().VehicleScreen));
		host.Run("tap VehicleSelectionController.BackButtonSelected", "wait 4");
		host.Run("tap MenuController.LeaderBoardMenuItemSelected", "wait 2");
		// With no saved player, the leaderboard opens login.
		Assert.True(Shown(Play.Find<PlayerLoginController>().LoginScreen));
		host.NoExceptions();
	}

	[Fact]
	public void SettingsAreAppliedSavedAndReadOnTheNextStart()
	{
		var dataDir = Path.Combine(Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N"));
		// Each value is set before its change handler is tapped, so the handler reads the new
		// value. A single VFX next tap gives the Off setting checked later.
		var host = Menu(dataDir).Run("tap MenuController.SettingsMenuItemSelected", "wait 2.5",
			"set SettingsController.MusicVolumeSlider 0.25", "tap SettingsController.MusicVolumeChanged",
			"set SettingsController.ResetOnCollisionCheckBox 1", "tap SettingsController.ResetOnCollisionChanged",
			"tap SettingsController.VFXNextButtonSelected");
		Assert.Equal(0.25f, Play.Find<AudioController>().MusicAudio.volume, 3);
		host.Run("tap SettingsController.CloseButtonSelected", "wait 2").NoExceptions();
		// The second start uses the same folder, so it must read what the first one saved. The
		// music slider's value ends up in MasterVolume.
		Menu(dataDir);
		var settings = Play.Find<AppController>().GameSettings;
		Assert.Equal((0.25f, true, SettingsData.VFXSettings.Off), (settings.MasterVolume, settings.ResetVehicleOnCollision, settings.VFXSetting));
	}

	[Fact]
	public void HelpPagesGoForwardAndBack()
	{
		// Two taps on next go from the first panel (0) to panel 2. Two taps on prev then return to
		// 0, where prev becomes disabled.
		var host = Menu().Run("tap MenuController.HelpMenuItemSelected", "wait 2", "tap HelpController.NextButtonSelected", "tap HelpController.NextButtonSelected");
		var help = Play.Find<HelpController>();
		Assert.Equal(2, help.HelpManager.CurrentPanel.index);
		host.Run("tap HelpController.PrevButtonSelected");
		Assert.Equal(1, help.HelpManager.CurrentPanel.index);
		Assert.True(help.PrevButton.controlIsEnabled);
		host.Run("tap HelpController.PrevButtonSelected");
		Assert.False(help.PrevButton.controlIsEnabled);
	}

	[Fact]
	public void QuitAsksFirstAndYesEndsTheGame()
	{
		var host = Menu();
		Assert.True(Play.Find<MenuController>().QuitButton.active);
		host.Run("tap MenuController.QuitButtonSelected");
		Assert.Contains("text Message: Are you sure you want to quit?", host.Lines);
		// Answering No leaves the game running, and only Yes sets host.Quit.
		host.Run("tap GameMessageController.OnClickNoButton");
		Assert.False(host.Quit);
		host.Run("tap MenuController.QuitButtonSelected", "tap GameMessageController.OnClickYesButton");
		Assert.True(host.Quit);
	}

	static string Seed(string table, string json)
	{
		var dataDir = Path.Combine(Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataDir);
		File.WriteAllText(Path.Combine(dataDir, table + ".json"), json);
		return dataDir;
	}

	[Fact]
	public void EmailPromptIsShownUntilOkIsPressed()
	{
		// The saved player has an empty email, which brings up the prompt. Pressing OK must stop
		// it from appearing on the next start on the same folder.
		var dataDir = Seed("PlayerData", "{\"playerId\":\"3f2504e0-4f89-11d3-9a0c-0305e82c3301\",\"email\":\"\",\"unlockedVehicles\":\"4\",\"purchasedVehicles\":\"4\",\"currentVehicle\":4,\"currentVehicleColor\":1}");
		var host = Menu(dataDir).Run("wait 2");
		Assert.Contains(host.Lines, l => l.StartsWith("text Message: Please provide your Email"));
		host.Run("tap GameMessageController.OnClickOkButton");
		Assert.DoesNotContain(Menu(dataDir).Run("wait 3").Lines, l => l.StartsWith("text Message: Please provide your Email"));
	}

	[Fact]
	public void UnreadMessagesShowTheMiniViewAndReadingMarksThem()
	{
		// One unread message is seeded. Opening and closing it must hide the mini view and save
		// the message as read.
		var dataDir = Seed("Messages", "[{\"messageId\":1,\"title\":\"Hello\",\"message\":\"First\",\"isRead\":false,\"serialNumber\":1}]");
		var host = Menu(dataDir).Run("wait 3");
		var miniView = Play.Find<MessageMiniViewController>();
		Assert.True(miniView.MessageView.active);
		host.Run("tap MessageMiniViewController.MessagesMenuItemSelected");
		Assert.Contains("text MessageText: First", host.Lines);
		host.Run("tap MessageController.CloseButtonSelected", "wait 1");
		Assert.False(miniView.MessageView.active);
		Assert.True(PersistenceManager.GetMessages()[0].IsRead);
	}
}
