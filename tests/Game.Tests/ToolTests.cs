/*
 * Runs the tool scenes in the host, drives them with button, tap and wait commands, and reads
 * their private state through Play.Field. Bonjour discovery runs on a real-time timer, so it is
 * checked by polling. The web-service caller runs inside Play.WithService so that its request
 * reaches the local service.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

public class ToolTests
{
	/// <summary>Runs frames at real pace until the condition holds (the Bonjour browser answers on a real-time timer).</summary>
	static bool Until(Host host, Func<bool> condition)
	{
		// The loop makes up to 100 rounds of 0.1 s game time plus 100 ms real sleep, about ten
		// seconds in all; the final check reports whether the condition holds even after the loop
		// gives up.
		for (int i = 0; i < 100 && !condition(); i++) { host.Run("wait 0.1"); Thread.Sleep(100); }
		return condition();
	}

	[Fact]
	public void BonjourTesterListsTheAdvertisedServiceUntilStopped()
	{
		var host = Play.Start("BonjourTester").Run("button Advertise", "button Browse");
		var servers = (ArrayList)Play.Find<BonjourTester>().Field("_connectedServers");
		// Listed is re-evaluated on every poll against the same live ArrayList, so it sees servers
		// being added and removed.
		bool Listed() => servers.Cast<ServiceData>().Any(s => s.trackName == "Country Road" && s.portNumber == "51681" && s.ipAddress == "127.0.0.1");
		Assert.True(Until(host, Listed));
		Assert.Contains(host.Lines, l => l.StartsWith("label ") && l.EndsWith(" : 127.0.0.1 : 51681 : Country Road : 3 : 1"));
		host.Run("button Stop Adv");
		Assert.True(Until(host, () => !Listed()));
		host.Run("button Stop Browse").NoExceptions();
	}

	[Fact]
	public void FPSLogShowsTheFramesOfTheLastSecond()
	{
		var host = Play.Start("FPSLog").Run("wait 1.5");
		// Exactly two labels, in order, must appear within 1.5 seconds: FPS = 0 first, then FPS =
		// 50.
		Assert.Equal(new[] { "label FPS = 0", "label FPS = 50" }, host.Lines.Where(l => l.StartsWith("label")));
	}

	[Fact]
	public void MultiplayerTesterStartsListening()
	{
		var host = Play.Start("MultiplayerTester").Run("wait 1");
		Assert.Equal("Waiting...", Play.Find<MultiplayerTester>().Field("_status"));
		Play.Find<MultiplayerGameManager>().StartServer(TrackType.CountryRoad, TrackDifficultyLevel.Easy, 2, "Tester", VehicleType.ATV, VehicleColor.FirstColor, false);
		host.Run("wait 1").NoExceptions();
		Assert.StartsWith("Server Started ", (string)Play.Find<MultiplayerTester>().Field("_status"));
		// The disconnect ends the network session this test started as a server.
		UnityEngine.Network.Disconnect();
	}

	[Fact]
	public void WebServiceTestCallerTakesTheServiceAnswer()
	{
		Play.WithService(service =>
		{
			// WWW_ORIGIN already points at the service here; the handler keeps the last response
			// so its type can be checked after the wait.
			var host = Play.Start("WebServiceTestCaller");
			WebServiceResponseEventArgs answer = null;
			Play.Find<WebServicesManager>().WebServiceResponseObtained += (sender, e) => answer = e;
			host.Run("tap WebServicesManager.GetAllMessages", "wait 0.5").NoExceptions();
			Assert.Equal(WebServiceResponseType.Success, answer.ResponseType);
		});
	}
}
