/*
 * Boots the Player host in-process and drives it with text commands, and can also run the game
 * service on a loopback port. The host's data folder and web origin are passed through environment
 * variables. These variables are shared by the whole process and rewritten by Start, StartService
 * and StopService, which is why the assembly turns off test parallelization.
 */
extern alias svc;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the Player host in-process on a fresh data folder and runs typed commands.</summary>
public static class Play
{
	public static Host Start(string scene = "SplashScene", string dataDir = null)
	{
		// Without a folder argument, each start gets a new unique temp folder, so saved player
		// data never carries over; passing the same folder twice lets a second host read what the
		// first saved.
		dataDir ??= Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataDir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
		// This is only set when no origin is present, so a host started inside WithService keeps
		// pointing at the service's port.
		if (Environment.GetEnvironmentVariable("WWW_ORIGIN") is null) Environment.SetEnvironmentVariable("WWW_ORIGIN", "http://127.0.0.1:1");
		return new Host(scene);
	}

	/// <summary>Starts the game service stand-in on a free port of this machine and points the game's web requests at it.</summary>
	public static svc::GameService.GameServiceHost StartService()
	{
		// Port 0 lets the OS pick a free loopback port; the listener is stopped right after so the
		// service can bind that same port.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		var port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		Environment.SetEnvironmentVariable("WWW_ORIGIN", "http://127.0.0.1:" + port);
		return svc::GameService.GameServiceHost.Start(port, Path.Combine(AppContext.BaseDirectory, "data.json"));
	}

	public static void StopService(svc::GameService.GameServiceHost service)
	{
		service.Stop();
		Environment.SetEnvironmentVariable("WWW_ORIGIN", null);
	}

	public static void WithService(Action<svc::GameService.GameServiceHost> run)
	{
		var service = StartService();
		// The finally block stops the service and clears WWW_ORIGIN even when the test body
		// throws, so later hosts fall back to Start's default origin.
		try { run(service); }
		finally { StopService(service); }
	}

	public static Host Run(this Host host, params string[] commands)
	{
		foreach (var command in commands) host.Execute(command);
		return host;
	}

	public static object Field(this UnityEngine.Component component, string name)
	{
		// DeclaredOnly limits each GetField call to the exact type, so the loop climbs the base
		// classes to reach private fields declared higher up; the first match wins, and an unknown
		// name throws with the name as message.
		for (var type = component.GetType(); type != null; type = type.BaseType)
		{
			var field = type.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
			if (field != null) return field.GetValue(component);
		}
		throw new ArgumentException(name);
	}

	public static T Find<T>() where T : UnityEngine.Component => UnityEngine.Runtime.Find<T>();

	/// <summary>
	/// Any logged line beginning with "exception" fails the test.
	/// </summary>
	public static void NoExceptions(this Host host) =>
		Assert.DoesNotContain(host.Lines, l => l.StartsWith("exception"));
}
