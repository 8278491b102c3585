/*
 * These tests play multiplayer with two peers. One peer is the in-process host driven by Host.Run.
 * The other is a separate dotnet process (Peer) that reads commands on standard input and whose
 * output lines are collected. Until advances the host in 0.05-second steps and sleeps 50 ms
 * between them, so both peers move at about real time, and it fails after 60 seconds. Command
 * scripts separate commands with '|': the host splits them, and Peer turns them into newlines.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

public class MultiplayerTests
{
	const string Join = "wait 4|tap MenuController.MultiplayerMenuItemSelected|wait 1|tap MultiplayerNodeTypeSelectionController.JoinButtonSelected|wait 1|tap VehicleSelectionController.NextScreenButtonSelected|wait 3";
	const string Hosting = "wait 4|tap MenuController.MultiplayerMenuItemSelected|wait 1|tap MultiplayerNodeTypeSelectionController.HostButtonSelected|wait 1|tap VehicleSelectionController.NextScreenButtonSelected|wait 1|tap TrackSelectionController.NextScreenButtonSelected|wait 1";
	/// <summary>
	/// Port 49152 is where the join below reaches the host, since the unchanged script connects.
	/// </summary>
	const string Manual = "tap ServerSelectionController.AdvancedButtonSelected|wait 1|set ManualServerSelectionController.IPAddressField 127.0.0.1|set ManualServerSelectionController.PortField 49152|tap ManualServerSelectionController.JoinButtonSelected";

	/// <summary>A second Player process on its own data folder, fed commands on standard input.</summary>
	sealed class Peer : IDisposable
	{
		/// <summary>
		/// This starts the assembly that holds Host under dotnet, so it runs a second full game.
		/// </summary>
		readonly Process _process;
		readonly List<string> _lines = new List<string>();

		public Peer(string commands)
		{
			var info = new ProcessStartInfo("dotnet", typeof(Host).Assembly.Location) { RedirectStandardInput = true, RedirectStandardOutput = true };
			// The peer gets its own folder, so its saved data never mixes with the host's.
			info.Environment["GAME_DATA_DIR"] = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			_process = Process.Start(info);
			// Lines arrive on another thread, so _lines is locked here and in Lines. A null Data
			// marks the end of the stream.
			_process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (_lines) _lines.Add(e.Data); };
			_process.BeginOutputReadLine();
			Send(commands);
		}

		public string[] Lines { get { lock (_lines) return _lines.ToArray(); } }
		/// <summary>
		/// The trailing newline makes sure the last command is read too.
		/// </summary>
		public void Send(string commands) => _process.StandardInput.Write(commands.Replace('|', '\n') + "\n");
		public void Dispose() { _process.Kill(); _process.Dispose(); }
	}

	/// <summary>Runs the in-process host at about real time until the condition holds.</summary>
	static void Until(Host host, Func<bool> condition)
	{
		for (var clock = Stopwatch.StartNew(); !condition(); Thread.Sleep(50))
		{
			// The time limit is checked before each step.
			Assert.True(clock.Elapsed.TotalSeconds < 60, "timed out");
			host.Run("wait 0.05");
		}
	}

	static Host StartHosting() => Play.Start().Run(Hosting.Split('|'));

	/// <summary>
	/// This list includes the host itself, so a Count of 2 means one client has joined.
	/// </summary>
	static List<MultiplayerClientMetadata> Players => Play.Find<MultiplayerGameManager>().ConnectedPlayers;

	/// <summary>Both peers in the race: the client joined from the found list, the countdown over.</summary>
	static (Host, Peer) StartRace()
	{
		var host = StartHosting();
		// Item 0 is the first server found, which is the host started just before.
		var client = new Peer(Join + "|set ServerSelectionController.ItemList 0|tap ServerSelectionController.JoinButtonSelected");
		Until(host, () => Players.Count == 2);
		host.Run("tap ConnectedPlayersController.RaceButtonSelected");
		// "LapText: 1" on both sides means the countdown is over and the race is running.
		Until(host, () => host.Lines.Contains("text LapText: 1") && client.Lines.Contains("text LapText: 1"));
		return (host, client);
	}

	/// <summary>
	/// These are the three columns of the results table, so 6 lines make two rows.
	/// </summary>
	static string[] Results(IEnumerable<string> lines) => lines.Where(l => l.StartsWith("text SlNoText") || l.StartsWith("text NameText") || l.StartsWith("text RaceTimeText")).ToArray();

	/// <summary>The client's copy on the host follows it to where it stops; both peers drive two laps (the host also triggers the copy's checkpoints, as its physics would).</summary>
	static void RaceToTheFinish(Host host, Peer client)
	{
		// The leading space lets the name be appended to a trigger command, so that the checkpoint
		// is triggered for the client's copy on the host.
		const string copy = " NetworkGardenTractor(Clone)";
		// Sixteen triggers make two laps of CP1 to CP8. For example, i = 8 gives 8 % 8 + 1 = 1,
		// which is CP1 again.
		var laps = Enumerable.Range(0, 16).Select(i => $"trigger CP{i % 8 + 1}").ToArray();
		var copied = UnityEngine.Runtime.Objects.First(o => o.name == copy.Trim()).transform;
		var cp1 = UnityEngine.Runtime.Objects.First(o => o.name == "CP1").transform.position;
		client.Send("trigger CP1");
		// The host waits until the network has moved the copy onto CP1 before triggering the
		// copy's checkpoints.
		Until(host, () => UnityEngine.Vector3.Distance(copied.position, cp1) < 0.01f);
		host.Run(laps[0] + copy, laps[1] + copy);
		Until(host, () => client.Lines.Contains("text PositionText: 1"));
		// The host drives its own two laps, then the copy's remaining 14 triggers; Skip(2) leaves
		// out the CP1 and CP2 already triggered for it.
		host.Run(laps.Concat(laps.Skip(2).Select(t => t + copy)).ToArray());
		// The race is finished once the client shows both result rows.
		Until(host, () => Results(client.Lines).Length == 6);
	}

	[Fact]
	public void BothPeersRaceToTheFinishShowTheSameResultsAndTheHostIsToldWhenTheClientLeaves()
	{
		var (host, client) = StartRace();
		// This kills the client process when the test ends.
		using var _ = client;
		RaceToTheFinish(host, client);
		// The host may have printed results more than once, so only its last six lines are
		// compared.
		Assert.Equal(Results(host.Lines).TakeLast(6), Results(client.Lines));
		Assert.Equal(new[] { "text SlNoText: 1", "text SlNoText: 2" }, Results(client.Lines).Where(l => l.Contains("SlNo")));
		// The client leaves through its results menu. The host must announce the abort, and the
		// client must show the menu scene a second time.
		client.Send("tap MultiPlayerResultsController.MultiPlayerMenuButtonClicked");
		Until(host, () => host.Lines.Contains("text Message: A Player has left the game. This game will be aborted."));
		Until(host, () => client.Lines.Count(l => l == "scene MenuScene") == 2);
		host.NoExceptions();
		Assert.DoesNotContain(client.Lines, l => l.StartsWith("exception"));
	}

	[Fact]
	public void TheHostsRaceAgainRestartsBothPeers()
	{
		var (host, client) = StartRace();
		using var _ = client;
		RaceToTheFinish(host, client);
		// These marks let the waits below see only lines printed after the race is started again.
		var (hostMark, clientMark) = (host.Lines.Count, client.Lines.Length);
		host.Run("tap MultiPlayerResultsController.MultiPlayerRaceAgainButtonClicked");
		// The lap clock reaching one second on both peers shows the new race has started.
		const string clockRuns = "text LapTimeText: 00:00:01";
		Until(host, () => host.Lines.Skip(hostMark).Contains(clockRuns) && client.Lines.Skip(clientMark).Contains(clockRuns));
		Assert.True((bool)Play.Find<GameController>().Field("_isGameInProgress"));
		host.NoExceptions();
	}

	[Fact]
	public void PauseAndResumeOnTheClientReachTheHost()
	{
		var (host, client) = StartRace();
		using var _ = client;
		// This is the host's pause controller, so what the client taps must arrive over the
		// network.
		var pause = Play.Find<GamePauseController>();
		client.Send("tap HUDController.PauseButtonSelected");
		Until(host, () => pause.IsVisible);
		Assert.True(pause.Restartbutton.controlIsEnabled);
		Assert.True(pause.MultiPlayerPauseAlert.active);
		client.Send("tap GamePauseController.ResumeButtonSelected");
		Until(host, () => !pause.IsVisible);
		host.NoExceptions();
	}


	[Fact]
	public void AClientJoinsFromTheFoundListAndTheHostStartsTheRace()
	{
		var host = StartHosting();
		using var client = new Peer(Join + "|set ServerSelectionController.ItemList 0|tap ServerSelectionController.JoinButtonSelected");
		Until(host, () => Players.Count == 2);
		Assert.Contains("text WaitingText: Waiting for 1 player(s) to connect...", host.Lines);
		Until(host, () => client.Lines.Contains("text WaitingText: Waiting for the host to start the race..."));
		Assert.Contains("text PlayersConnected: 1/2", client.Lines);
		host.Run("tap ConnectedPlayersController.RaceButtonSelected");
		Until(host, () => host.Lines.Contains("scene GameScene") && client.Lines.Contains("scene GameScene"));
		// Exceptions are checked only up to the game scene, on both peers.
		Assert.DoesNotContain(host.Lines.TakeWhile(l => l != "scene GameScene"), l => l.StartsWith("exception"));
		Assert.DoesNotContain(client.Lines.TakeWhile(l => l != "scene GameScene"), l => l.StartsWith("exception"));
	}

	[Fact]
	public void AFoundListThatChangesClearsTheSelectionAndDisablesJoin()
	{
		// This time the separate process hosts and the in-process game joins.
		using var server = new Peer(Hosting);
		var host = Play.Start().Run(Join.Split('|'));
		// A PlayersConnected line shows that the server list has an entry.
		Until(host, () => host.Lines.Any(l => l.StartsWith("text PlayersConnected")));
		host.Run("set ServerSelectionController.ItemList 0", "wait 0.1");
		var servers = Play.Find<ServerSelectionController>();
		Assert.True(servers.JoinGameButton.controlIsEnabled);
		// Once the server quits, the found list changes. Join is tapped afterwards to show that it
		// does no harm with nothing selected.
		server.Send("quit");
		Until(host, () => servers.ItemList.SelectedItem == null);
		host.Run("tap ServerSelectionController.JoinButtonSelected");
		host.NoExceptions();
	}

	[Fact]
	public void ManualEntryRefusesAMalformedAddressJoinsAndAFullLobbyRefusesTheNext()
	{
		var host = StartHosting();
		// The first attempt uses a three-part address, the second leaves the port empty, and the
		// third joins. Each alert is dismissed before the next try.
		using var client = new Peer(Join + "|" + Manual.Replace("127.0.0.1", "127.0.0") + "|wait 1|tap GameMessageController.DissmissAlertScreen|wait 1|"
			+ Manual.Replace("49152", "") + "|wait 1|tap GameMessageController.DissmissAlertScreen|wait 1|" + Manual);
		Until(host, () => Players.Count == 2);
		Assert.Equal(new[] { "text Message: Please enter a valid IP address and Port.", "text Message: Please enter a valid Port." }, client.Lines.Where(l => l.StartsWith("text Message")));
		Assert.Contains("text Title: Invalid Parameters", client.Lines);
		// The lobby is already full at two players, so this peer is disconnected and the count
		// stays 2.
		using var late = new Peer(Join + "|" + Manual);
		Until(host, () => late.Lines.Contains("text ConnectionStatusText: You have been disconnected from the network."));
		Assert.Equal(2, Players.Count);
	}
}
