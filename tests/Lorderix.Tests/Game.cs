using System;
using System.IO;
using UnityEngine;

namespace Lorderix.Tests
{
    /// <summary>The program as the player joins it: the server stand-in, the scenes, the first scene.</summary>
    public sealed class Game : IDisposable
    {
        public readonly GameServer.Server Server;
        public readonly string DataPath;

        public Game(string firstScene = Player.Scenes.First)
        {
            DataPath = Path.Combine(Path.GetTempPath(), "lorderix-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            EngineHost.Reset(DataPath);
            Server = GameServer.Server.Start();
            Player.Scenes.Register();
            Player.Scenes.Open(firstScene);
        }

        public bool RunUntil(Func<bool> done, double seconds)
        {
            return EngineHost.RunUntil(done, seconds);
        }

        public void Dispose()
        {
            Server.Dispose();
            EngineHost.Reset(DataPath);
        }
    }
}
