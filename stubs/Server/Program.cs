// Stand-in for the game's server (a plain stand-in, not a rebuild of a game's server), from the
// command line:
//   dotnet run --project stubs/Server -- <http port> <socket port> [data folder]
// It listens on 127.0.0.1 until Ctrl+C, printing each request it takes. The game finds it through
// the server entry of its ComponentSettings (URLNamespaces[URLNamespaceSelected]: Host, Port,
// SocketPort).
using System;
using System.Threading;

namespace ServerStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int httpPort, socketPort;
            if (args.Length < 2 || args.Length > 3 || !int.TryParse(args[0], out httpPort) || !int.TryParse(args[1], out socketPort))
            {
                Console.Error.WriteLine("usage: Server <http port> <socket port> [data folder]");
                return 2;
            }

            using (var server = new GameServer(httpPort, socketPort, args.Length > 2 ? args[2] : null))
            using (var stop = new ManualResetEventSlim())
            {
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                server.Log = Console.WriteLine;
                server.Start();
                Console.WriteLine("Game server stand-in: http://127.0.0.1:" + httpPort + "/ and ws://127.0.0.1:" + socketPort +
                    "/, data folder " + (server.DataFolder ?? "(none)") + ". Ctrl+C stops it.");
                stop.Wait();
            }
            return 0;
        }
    }
}
