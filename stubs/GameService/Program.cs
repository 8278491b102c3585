// Stand-in for the game's SOAP web service: starts it on the port given as argument and waits.
namespace GameService;

public static class Program
{
	public static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 8085;
		GameServiceHost.Start(port, Path.Combine(AppContext.BaseDirectory, "data.json"));
		Console.WriteLine($"GameService listening on http://127.0.0.1:{port}/");
		Thread.Sleep(Timeout.Infinite);
	}
}
