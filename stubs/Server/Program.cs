// Stand-in for the remote TV service: the start of the loopback server.
// dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080
using System;

namespace TvServiceStandIn
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            using (TvServer server = TvServer.Start(args))
            {
                server.Log = line => Console.WriteLine(line);
                Console.WriteLine("TV service stand-in on " + server.Address + " (use it as http_proxy). Ctrl+C stops it.");
                server.WaitForShutdown();
            }
        }
    }
}
