using System;
using System.IO;
using System.Linq;
using GameKit;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Lorderix.Tests
{
    /// <summary>The developer sample screens, each opened by naming its scene as the player does.</summary>
    public class SamplesTests
    {
        /// <summary>Runs the action, then frames until the program has logged the line (the engine stand-in prints Debug.Log).</summary>
        static void Logs(Game game, string line, Action action)
        {
            var console = Console.Out;
            var log = new StringWriter();
            Console.SetOut(TextWriter.Synchronized(log));
            try
            {
                action();
                game.WaitFor(() => log.ToString().Split('\n').Any(l => l.TrimEnd('\r') == "[Log] " + line), 30);
            }
            finally
            {
                Console.SetOut(console);
            }
        }

        static Button[] Buttons(Component controller, string window)
        {
            return controller.transform.Find(window + "/Viewport/Content").GetComponentsInChildren<Button>();
        }

        static string Label(Button button)
        {
            return button.GetComponentInChildren<Text>().text;
        }

        [Fact]
        public void Live2dSamplePlaysMotionsExpressionsAndVoiceAndGoesHome()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game("Live2dSample"))
                {
                    game.WaitFor(() => Game.Find<Live2dSampleController>() != null && Game.Find<Live2d.Live2dController>() != null);
                    var sample = Game.Find<Live2dSampleController>();
                    Assert.Equal(new[] { "1/default", "2/default" }, Buttons(sample, "_characterWindow").Select(Label));
                    Assert.Equal(new[] { "smile", "angry" }, Buttons(sample, "_expressionWindow").Select(Label));

                    Logs(game, "idle_00", () => Buttons(sample, "_motionWindow").Single(b => Label(b) == "idle_00").onClick.Invoke());
                    Logs(game, "angry", () => Buttons(sample, "_expressionWindow")[1].onClick.Invoke());

                    sample.OnClickedVoiceButton();
                    game.WaitFor(() => AudioPlayService.SharedInstance.IsPlaying(AudioPlayService.AudioLayerType.Voice));
                    sample.OnTappedLive2dPanel(new Vector2(10, 10));
                    sample.OnChangedScaleSlider(1.5f);
                    Assert.Equal(Vector3.one * 1.5f, Game.Find<Live2d.Live2dController>().transform.localScale);

                    Buttons(sample, "_characterWindow")[1].onClick.Invoke();
                    game.WaitFor(() => Game.Find<Live2d.Live2dController>()?.AssetCode == "live2d/character/2/default/model.json.unity3d");

                    sample.OnClicledMypageButton();
                    game.WaitFor(() => Game.Find<Mypages.MypageView>() != null);
                }
            });
        }
    }
}
