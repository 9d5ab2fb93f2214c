// Entry point of the stand-in for the game's PHP server and NTP time server; not the real server.
namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : int.TryParse(Environment.GetEnvironmentVariable("STANDIN_SERVER_PORT"), out int p) ? p : 8085;
			var server = new StandInServer(port);
			server.Start();
			Console.WriteLine($"GameServer stand-in listening on http://127.0.0.1:{port}/");
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
