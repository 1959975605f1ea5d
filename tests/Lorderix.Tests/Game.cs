using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Lorderix.Tests
{
    /// <summary>The program as the player joins it: the server stand-in, the scenes, the first scene.</summary>
    public sealed class Game : IDisposable
    {
        public readonly GameServer.Server Server;
        public readonly string DataPath;

        public Game(string firstScene = Player.Scenes.First, string dataPath = null)
        {
            DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "lorderix-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            EngineHost.Reset(DataPath);
            Server = GameServer.Server.Start(AppConfig.APIBaseURL);
            Player.Scenes.Register();
            Player.Scenes.Open(firstScene);
        }

        public static T Find<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        /// <summary>Runs frames until the condition holds; fails the test after the time given.</summary>
        public void WaitFor(Func<bool> done, double seconds = 60)
        {
            Assert.True(EngineHost.RunUntil(done, seconds),
                "timed out; the server was asked: " + string.Join(", ", Server.Requests.Select(r => r.Path)));
        }

        /// <summary>Boots to the title and waits until its initial settings and asset setup are done.</summary>
        public Titles.TopView Title()
        {
            WaitFor(() => Find<Titles.TopView>() != null && Server.Requests.Any(r => r.Path == "titles/get_title_voice_asset"));
            return Find<Titles.TopView>();
        }

        /// <summary>Boots, presses Start on the title and taps the day's login bonus away: the home screen.</summary>
        public MypageController Home()
        {
            Title().OnClickedStartButton();
            WaitFor(() => Find<Mypages.MypageView>() != null && Find<LoginBonusAnimationController>() != null);
            WaitFor(() =>
            {
                var bonus = Find<LoginBonusAnimationController>();
                if (bonus != null)
                {
                    bonus.OnClickedScreen();
                }
                return bonus == null;
            });
            return Find<MypageController>();
        }

        /// <summary>Home (booting if not there yet), Quest, then the header's menu button (the header sits on the quest screen): the menu's items.</summary>
        public CommonHeaders.Menu HeaderMenu()
        {
            if (Find<Mypages.MypageView>() == null)
            {
                Home();
            }
            Find<Mypages.MypageView>().OnClickedQuestButton();
            WaitFor(() => Find<MypageController>() == null && Find<QuestIndices.SelectQuestView>() != null);
            Find<CommonHeader>().OnClickedMenuButton();
            WaitFor(() => Find<CommonHeaders.Menu>() != null);
            return Find<CommonHeaders.Menu>();
        }

        /// <summary>Runs the action, then frames until the program asks the system to open a URL (the engine stand-in logs it).</summary>
        public string OpenedUrl(Action action)
        {
            const string prefix = "[Log] Application.OpenURL: ";
            var console = Console.Out;
            var log = new StringWriter();
            Console.SetOut(TextWriter.Synchronized(log));
            try
            {
                action();
                WaitFor(() => log.ToString().Contains(prefix), 30);
            }
            finally
            {
                Console.SetOut(console);
            }
            return log.ToString().Split('\n').First(line => line.StartsWith(prefix)).Substring(prefix.Length).TrimEnd('\r');
        }

        /// <summary>The text of the first active Text found at that path under the object.</summary>
        public static string Text(Component root, string path)
        {
            return root.transform.Find(path).GetComponent<Text>().text;
        }

        public static ModalDialog Dialog()
        {
            return Find<ModalDialog>();
        }

        public void Dispose()
        {
            Server.Dispose();
            EngineHost.Reset(DataPath);
        }
    }
}
