// The host's part: starts the game server stand-in, opens the first scene and runs the frame loop,
// reading one console command a line between frames.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Each run gets a new, empty directory under the temp path as the engine's data path.
            var dataPath = Path.Combine(Path.GetTempPath(), "lorderix-player-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataPath);
            EngineHost.Reset(dataPath);
            // The server is disposed whenever this block is left, by quit as well.
            using (GameServer.Server.Start(Lorderix.AppConfig.APIBaseURL))
            {
                Scenes.Register();
                Scenes.Open(args.Length > 0 ? args[0] : Scenes.First);

                var lines = new BlockingCollection<string>();
                // Lines are read on a background thread so that waiting for input never stops
                // frames; end of input completes the queue, and the loop ends once it is also
                // drained.
                var reader = new Thread(() =>
                {
                    string line;
                    while ((line = Console.In.ReadLine()) != null)
                    {
                        lines.Add(line);
                    }
                    lines.CompleteAdding();
                }) { IsBackground = true };
                reader.Start();

                while (!EngineHost.QuitRequested && !lines.IsCompleted)
                {
                    // Frames advance 0.05 s per pass even with no input, so engine time keeps
                    // moving.
                    EngineHost.RunFor(0.05);
                    while (!EngineHost.QuitRequested && lines.TryTake(out var line))
                    {
                        // quit is handled here, before the echo, and never reaches
                        // ConsoleCommands.
                        if (line.Trim() == "quit")
                        {
                            return 0;
                        }
                        Console.WriteLine("> " + line);
                        try
                        {
                            var output = ConsoleCommands.Run(line);
                            // A newline is added unless the output is empty or already ends with
                            // one.
                            Console.Write(output.Length == 0 || output.EndsWith("\n") ? output : output + Environment.NewLine);
                        }
                        catch (Exception e)
                        {
                            // Any exception from a command is printed as one line and reading goes
                            // on.
                            Console.WriteLine("error: " + e.Message);
                        }
                    }
                }
            }
            return 0;
        }
    }
}
