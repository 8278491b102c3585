// Stand-in for the Unity player's start: runs the host paced to real time, one command a line from standard input.
using System;
using System.Collections.Concurrent;
using System.Threading;

if (Environment.GetEnvironmentVariable("WWW_ORIGIN") is null) Environment.SetEnvironmentVariable("WWW_ORIGIN", "http://127.0.0.1:8085");
var host = new Host(args.Length > 0 ? args[0] : "SplashScene", paced: true);
var lines = new BlockingCollection<string>();
new Thread(() =>
{
	for (string line; (line = Console.ReadLine()) != null;) lines.Add(line);
	lines.CompleteAdding();
}) { IsBackground = true }.Start();
while (!host.Quit && !lines.IsCompleted)
	if (lines.TryTake(out var line)) host.Execute(line);
	else host.Wait(0.02f);
Environment.Exit(0);
