/*
 * Shows the mission animation sub-controller with fixed sample text and numbers plus randomly
 * chosen character, card and power values. Each run's Completion starts another run with the
 * success flag flipped, so the animation repeats without end, alternating between success and
 * failure. The first run, started in onAppear, is a success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorderix;
using GameKit;
using UnityEngine;

namespace Lorderix
{
    public class MissionAnimationSampleController : AppSceneController
    {
        public static string SceneName
        {
            get
            {
                return "MissionAnimationSample";
            }
        }

        protected override BgmType BGM
        {
            get
            {
                return BgmType.None;
            }
        }

        public override void OnClickedBackButton()
        {
        }

        protected override void onAppear()
        {
            LoadAnimation(true);
        }

        void LoadAnimation(bool success)
        {
            List<string> names = new List<string> { "ふが系", "ぴよ系" };
            // Each ability gets its own list of linked card indexes, here the single index 2.
            List<List<int>> indexes = new List<List<int>>();
            for (int i = 0; i < names.Count; i++)
            {
                indexes.Add(new List<int>() {2});
            }

            // Enumerable.Repeat only drives five random draws. The integer Random.Range excludes
            // its upper bound, so character ids fall in 1..71, card ids in 1..999 and powers in
            // 1..19999. Range(0, 2) == 0 marks a skill as executed about half the time.
            var parameter = new MissionAnimationSubController.ControllerParameter
            {
                MissionType = QuestMissionType.Easy,
                Succeeded = success,
                AdvantageYear = YearTypeExtentions.ToLabel(YearType.First),
                AdvantageYearLinkCardsIndex = new List<int>() { 1, 4 },
                AdvantageAbilities = names,
                AdvantageAbilitiesLinkCardsIndex = indexes,
                DeckLive2dAssets = Enumerable.Repeat(0, 5).Select(_ => UnityEngine.Random.Range(1, 72)).Select(a=>Character.CreateMiniLive2dAsset(a.ToString())).ToArray(),
                TargetLive2dAsset = Character.CreateMiniLive2dAsset(UnityEngine.Random.Range(1,72).ToString()),
                CardSquareImages = Enumerable.Repeat(0, 5).Select(_ => UnityEngine.Random.Range(1, 1000)).Select(a => Card.GetSquareFrameImageAsset(a)).ToArray(),
                CardTransparentImages = Enumerable.Repeat(0, 5).Select(_ => UnityEngine.Random.Range(1, 1000)).Select(a => Card.GetTransparentImageAsset(a)).ToArray(),
                CardPowers = Enumerable.Repeat(0, 5).Select(_ => UnityEngine.Random.Range(1, 20000)).ToList(),
                SkillExecuteds = Enumerable.Repeat(true, 5).Select(_ => UnityEngine.Random.Range(0, 2) == 0).ToList(),
                Skills = Enumerable.Repeat("コーラ・エクスプロード", 5).ToList(),
                SkillDescriptions = Enumerable.Repeat("自分の攻めptをUP(中)", 5).ToList(),
                SkillMessages = Enumerable.Repeat("ほげほげほげほげ", 5).ToList(),
                BackgroundImage = AssetDictionary.GetBackgroundImage("10", "2"),
                Bgm = SingletonInstance<AssetDictionary>.SharedInstance.Bgms[BgmType.MissionRandom],
                MissionMaxHP = 100000,
                MissionPreviousHP = 50000,
                CharacterName = "hoge",
                Completion = delegate {
                    // Each completion adds a new sub-controller with the opposite result: success,
                    // failure, success, and so on.
                    LoadAnimation(!success);
                },
            };
            AppApplication.AddSubController<MissionAnimationSubController>(parameter);
        }
    }
}
