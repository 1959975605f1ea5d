/*
 * Opens each developer sample scene by name through Game and exercises it, either by calling its
 * handlers or by invoking its buttons' onClick. It then asserts on the labels, loaders, images and
 * log lines that result. ConsoleLog redirects Console output into a buffer for its lifetime, so
 * tests can count exact log lines. Logs wraps one action in such a capture and waits for a given
 * line to appear. Buttons, Label and Child look components up by transform path from a controller,
 * so a child missing from a scene makes Transform.Find return null and the following call throw.
 * PlaysToTheEndAndAgain checks that an animation screen is replaced by a fresh instance, twice
 * over.
 */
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
        /// <summary>What the program prints while it is open (the engine stand-in prints Debug.Log as "[Log] ...").</summary>
        sealed class ConsoleLog : IDisposable
        {
            /// <summary>
            /// Remembers the writer that was current when this capture began, so that Dispose can
            /// put exactly that one back.
            /// </summary>
            readonly TextWriter _console = Console.Out;
            readonly StringWriter _log = new StringWriter();

            public ConsoleLog()
            {
                // Wrapped with TextWriter.Synchronized so that concurrent writes to the buffer
                // serialize on one lock.
                Console.SetOut(TextWriter.Synchronized(_log));
            }

            public int Count(string line)
            {
                // Counts whole lines only. The buffer is split on newline, a trailing carriage
                // return is dropped, and the remainder must equal the prefix plus the text
                // exactly. For example, "idle_00" matches "[Log] idle_00" but neither "[Log] idle"
                // nor "[Log] idle_00 done".
                return _log.ToString().Split('\n').Count(l => l.TrimEnd('\r') == "[Log] " + line);
            }

            public void Dispose()
            {
                // Restores the earlier writer; the captured text goes away with the instance and
                // is not kept anywhere.
                Console.SetOut(_console);
            }
        }

        /// <summary>Runs the action, then frames until the program has logged the line once more.</summary>
        static void Logs(Game game, string line, Action action)
        {
            // A fresh capture starts empty, so the line must be logged after the action begins;
            // earlier occurrences of the same line do not satisfy the wait.
            using (var log = new ConsoleLog())
            {
                action();
                // Waits with a limit of 30 for at least one matching line.
                game.WaitFor(() => log.Count(line) > 0, 30);
            }
        }

        static Button[] Buttons(Component controller, string window)
        {
            // Buttons come back in hierarchy order under the window's Viewport/Content, so index 1
            // is the second button listed.
            return controller.transform.Find(window + "/Viewport/Content").GetComponentsInChildren<Button>();
        }

        static string Label(Button button)
        {
            // The first Text found on the button or its children is taken as the button's label.
            return button.GetComponentInChildren<Text>().text;
        }

        static T Child<T>(Component root, string path) where T : Component
        {
            return root.transform.Find(path).GetComponent<T>();
        }

        [Fact]
        public void Live2dSamplePlaysMotionsExpressionsAndVoiceAndGoesHome()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game("Live2dSample"))
                {
                    // Waits for both the sample controller and the model controller, since the
                    // label lists and the scale check below need both.
                    game.WaitFor(() => Game.Find<Live2dSampleController>() != null && Game.Find<Live2d.Live2dController>() != null);
                    var sample = Game.Find<Live2dSampleController>();
                    // Each window's buttons must carry exactly these labels, in this order.
                    Assert.Equal(new[] { "1/default", "2/default" }, Buttons(sample, "_characterWindow").Select(Label));
                    Assert.Equal(new[] { "smile", "angry" }, Buttons(sample, "_expressionWindow").Select(Label));

                    Assert.Equal(new[] { "idle", "idle_00" }, Buttons(sample, "_motionWindow").Select(Label));
                    // Clicking the second motion, and then the second expression, must each log
                    // that item's label once more.
                    Logs(game, "idle_00", () => Buttons(sample, "_motionWindow")[1].onClick.Invoke());
                    Logs(game, "angry", () => Buttons(sample, "_expressionWindow")[1].onClick.Invoke());

                    sample.OnClickedVoiceButton();
                    // The voice button must start playback on the voice layer of the audio
                    // service.
                    game.WaitFor(() => AudioPlayService.SharedInstance.IsPlaying(AudioPlayService.AudioLayerType.Voice));
                    sample.OnTappedLive2dPanel(new Vector2(10, 10));
                    sample.OnChangedScaleSlider(1.5f);
                    // A slider value of 1.5 must scale the model by the same amount on all three
                    // axes.
                    Assert.Equal(Vector3.one * 1.5f, Game.Find<Live2d.Live2dController>().transform.localScale);

                    Buttons(sample, "_characterWindow")[1].onClick.Invoke();
                    // The null-conditional guards the moment when no model controller is found
                    // while the second character loads. The wait ends once the asset code names
                    // character 2.
                    game.WaitFor(() => Game.Find<Live2d.Live2dController>()?.AssetCode == "live2d/character/2/default/model.json.unity3d");

                    // The mypage button leaves the sample for the home view.
                    sample.OnClicledMypageButton();
                    game.WaitFor(() => Game.Find<Mypages.MypageView>() != null);
                }
            });
        }

        [Fact]
        public void CardSampleShowsTheFiveImagesOfTheTypedCardId()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game("CardSample"))
                {
                    // Waits until the square loader has requested some asset, which marks the
                    // sample's initial load as started before an id is typed.
                    game.WaitFor(() => Game.Find<CardSampleController>() != null && Child<AsyncTextureLoader>(Game.Find<CardSampleController>(), "_squareCardImage").RequestedAsset != null);
                    var sample = Game.Find<CardSampleController>();
                    // Types id 1 and presses the default normal button.
                    Child<InputField>(sample, "_cardId").text = "1";
                    sample.DefaultNormalButton();
                    var loaders = new[] { "_fullCardImage", "_halfCardImage", "_noFrameCardImage", "_rectCardImage", "_squareCardImage" }
                        .Select(name => Child<AsyncTextureLoader>(sample, name)).ToList();
                    // Every one of the five loaders must then hold an image asset and show a
                    // texture on its RawImage. Each asset code must also contain the default,
                    // normal, id-1 segment.
                    game.WaitFor(() => loaders.All(l => l.ImageAsset != null && l.GetComponent<RawImage>().texture != null));
                    Assert.All(loaders, l => Assert.Contains("/default/normal/1.", l.ImageAsset.AssetCode));
                }
            });
        }

        [Fact]
        public void CharacterImageSampleBrowsesCharactersDressesAndExpressions()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game("CharacterImageSample"))
                {
                    // Waits until the character dropdown has options, because the assertions read
                    // the option lists of all three dropdowns.
                    game.WaitFor(() => Game.Find<CharacterImageSampleController>() != null && Child<Dropdown>(Game.Find<CharacterImageSampleController>(), "_characterDropdown").options.Count > 0);
                    var sample = Game.Find<CharacterImageSampleController>();
                    var characters = Child<Dropdown>(sample, "_characterDropdown");
                    var dresses = Child<Dropdown>(sample, "_dressAndPoseDropdown");
                    var expression = Child<Image>(sample, "_expressionImage");
                    // Initial lists: two characters, two dresses for the first character, and two
                    // expressions.
                    Assert.Equal(new[] { "1", "2" }, characters.options.Select(o => o.text));
                    Assert.Equal(new[] { "default/1", "default/2" }, dresses.options.Select(o => o.text));
                    Assert.Equal(new[] { "smile", "angry" }, Child<Dropdown>(sample, "_expressionDropdown").options.Select(o => o.text));
                    game.WaitFor(() => Child<RawImage>(sample, "_baseImage").texture != null && expression.sprite != null);

                    // Steps right, picks the second dress, then switches to the second character.
                    // That character has a single dress, so the dress options are rebuilt to that
                    // one entry.
                    sample.OnClickedRightButton();
                    dresses.value = 1;
                    sample.OnValueChangedDropdownDress();
                    characters.value = 1;
                    sample.OnValueChangedDropdownCharacter();
                    Assert.Equal(new[] { "school/1" }, dresses.options.Select(o => o.text));
                    // the second dress is past the new character's one: the choice comes back within the options
                    Assert.Equal(0, dresses.value);
                    // The expression image and the sample itself must both end up active.
                    game.WaitFor(() => expression.gameObject.activeSelf && sample.gameObject.activeSelf);
                }
            });
        }

        [Fact]
        public void BackgroundImageSampleStepsThroughTheStoryBackgrounds()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game("BackgroundImageSample"))
                {
                    // A non-empty asset name label shows that the sample has chosen its first
                    // background.
                    game.WaitFor(() => Game.Find<BackgroundImageSampleController>() != null && Game.Text(Game.Find<BackgroundImageSampleController>(), "_assetName") != "");
                    var sample = Game.Find<BackgroundImageSampleController>();
                    var list = Child<ScrollRect>(sample, "_scrollViewScrollRect").content.GetComponentsInChildren<Button>();
                    // The list buttons must name the three backgrounds in this order.
                    Assert.Equal(new[] { "classroom_1.png", "rooftop_2.png", "street_3.png" }, list.Select(Label));
                    game.WaitFor(() => Child<RawImage>(sample, "_image").texture != null);

                    // Left must land on street_3, the last entry in the list. Tapping the list's
                    // second button must land on rooftop_2. The label shows the full asset path,
                    // including the .unity3d suffix.
                    sample.OnClickedLeftButton();
                    Assert.Equal("image/story/background/street_3.png.unity3d", Game.Text(sample, "_assetName"));
                    list[1].onClick.Invoke();
                    Assert.Equal("image/story/background/rooftop_2.png.unity3d", Game.Text(sample, "_assetName"));
                }
            });
        }

        /// <summary>Taps the animation screen of type T until it has ended and a new one has started, twice.</summary>
        static void PlaysToTheEndAndAgain<T>(Game game, Action<T> tap) where T : MonoBehaviour
        {
            // Each run remembers the instance now playing. Every poll taps that instance while it
            // is still the current one. The run ends once Find returns a different, non-null
            // instance, meaning the old one has ended and a new one has begun. A second run checks
            // that the restarted animation can itself be played out.
            game.WaitFor(() => Game.Find<T>() != null);
            for (int run = 0; run < 2; run++)
            {
                var playing = Game.Find<T>();
                game.WaitFor(() =>
                {
                    var current = Game.Find<T>();
                    // ReferenceEquals compares object identity, so only a different instance
                    // counts as the next run.
                    if (ReferenceEquals(current, playing))
                    {
                        tap(current);
                    }
                    // Requiring a non-null current keeps a gap between the old and the new screen
                    // from ending the run early. When Find returns null, nothing is tapped and the
                    // poll simply goes on, up to the limit of 120.
                    return current != null && !ReferenceEquals(current, playing);
                }, 120);
            }
        }

        [Fact]
        public void MissionAnimationSamplePlaysToTheEndAndAgain()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game("MissionAnimationSample"))
                {
                    // The screen's own click handler serves as the tap.
                    PlaysToTheEndAndAgain<MissionAnimationSubController>(game, animation => animation.OnClickedScreen());
                }
            });
        }

        [Fact]
        public void QuestRiskyEventAnimationSamplePlaysToTheEndAndAgain()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game("QuestRiskyEventAnimationSample"))
                {
                    PlaysToTheEndAndAgain<QuestRiskyEventAnimationController>(game, animation => animation.OnClickedScreen());
                }
            });
        }

        [Fact]
        public void MovieSampleDownloadsTheServedVideoOnceAndPlaysIt()
        {
            Isolated.Run(() =>
            {
                // The capture opens before the game, so the download line logged during start-up
                // is counted. The REST success line for the video endpoint must then appear
                // exactly once.
                using (var log = new ConsoleLog())
                using (var game = new Game("MovieSample"))
                {
                    var url = game.Server.BaseUrl + "unity_asset/get_video_asset";
                    game.WaitFor(() => log.Count("REST succeeded (" + url + ")") == 1);
                    var sample = Game.Find<MovieSampleController>();
                    // Path of the cached video that the play line must name, with the
                    // CancelOnInput mode.
                    var path = CacheFileManager.GetPath("op.mp4");
                    var played = "Handheld.PlayFullScreenMovie: " + path + " (CancelOnInput)";
                    sample.OnClickedPlayButton();
                    game.WaitFor(() => log.Count(played) == 1);
                    // After playing, the cache must report version 1 of op.mp4. The file must also
                    // carry "ftyp" at byte offset 4, the box type that opens an MP4 file.
                    Assert.True(SingletonInstance<CacheFileManager>.SharedInstance.IsVersionCached("op.mp4", 1));
                    Assert.Equal("ftyp", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(path), 4, 4));

                    sample.OnClickedPlayButton();
                    // Asserted right after the call with no wait, so a second play of the already
                    // cached file must log at once, raising the count to 2.
                    Assert.Equal(2, log.Count(played));
                }
            });
        }

        [Fact]
        public void SocialSampleSignsInAndReportsToTheLeaderboardAndAchievements()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game("SocialSample"))
                {
                    game.WaitFor(() => Game.Find<SocialSampleController>() != null);
                    var sample = Game.Find<SocialSampleController>();
                    var platform = GooglePlayGames.PlayGamesPlatform.Instance;
                    // Before sign-in, reporting to the leaderboard must record no score on the
                    // platform.
                    sample.OnClickedReportLeaderboard();
                    Assert.Empty(platform.Scores);

                    // Sign-in must log a true authenticate line. Only after that do the reports
                    // land in the platform's dictionaries, under the sample's ids with value 100.
                    Logs(game, "authenticate : True", sample.OnClickedSocial);
                    sample.OnClickedReportLeaderboard();
                    sample.OnClickedReportAchievement();
                    Assert.Equal(100L, platform.Scores["testscore"]);
                    Assert.Equal(100d, platform.Achievements["testachievement"]);
                    // Opening the leaderboard and the achievements must each log a true result.
                    Logs(game, "show leaderboard : True", sample.OnClickedOpenLeaderboard);
                    Logs(game, "show achievement : True", sample.OnClickedOpenAchievement);
                }
            });
        }
    }
}
