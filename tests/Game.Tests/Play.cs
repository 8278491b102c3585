using System;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the Player host in-process on a fresh data folder and runs typed commands.</summary>
public static class Play
{
	public static Host Start(string scene = "SplashScene", string dataDir = null)
	{
		dataDir ??= Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataDir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
		return new Host(scene);
	}

	public static Host Run(this Host host, params string[] commands)
	{
		foreach (var command in commands) host.Execute(command);
		return host;
	}

	public static T Find<T>() where T : UnityEngine.Component => UnityEngine.Runtime.Find<T>();

	public static void NoExceptions(this Host host) =>
		Assert.Empty(host.Lines.Where(l => l.StartsWith("exception")));
}
