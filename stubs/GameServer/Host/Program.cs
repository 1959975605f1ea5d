// Console start of the game server stand-in (not the real server): runs it until Enter or Ctrl+C.
// Usage: dotnet run --project stubs/GameServer/Host [baseUrl]
using System;
using System.Threading;

namespace GameServer.Host
{
    static class Program
    {
        static void Main(string[] args)
        {
            using (var server = Server.Start(args.Length > 0 ? args[0] : null))
            {
                Console.WriteLine("Game server stand-in at " + server.BaseUrl + " (Enter or Ctrl+C stops it)");
                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                new Thread(() =>
                {
                    // End of input (no console) leaves Ctrl+C as the only way to stop.
                    if (Console.ReadLine() != null)
                    {
                        stop.Set();
                    }
                }) { IsBackground = true }.Start();
                stop.Wait();
            }
        }
    }
}
