using System;
using System.Collections.Generic;
using System.Linq;
using Lorderix.RaidMissionIndices;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Lorderix.Tests
{
    /// <summary>Raid missions: the list from home, the battle screen, help and give-up, the raid met in a quest, the event top's list.</summary>
    public class RaidsTests
    {
        [Fact]
        public void HomesRaidButtonListsTheRunningRaidsPageByPageThenTheFinishedOnesAndTheRewardTypes()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var index = RaidIndex(game);
                    var active = index.transform.Find("_activeMissionsView/_scrollRect").GetComponent<ScrollRect>();
                    Assert.Equal(new[] { "星野 ミナ", "水瀬 リコ", "水瀬 リコ" }, Rows<ActiveMissionItem>(active).Select(r => Game.Text(r, "_textMissionName")));
                    Assert.Equal("発見者：ハルカ", Game.Text(Rows<ActiveMissionItem>(active)[1], "_textOwnerUser"));

                    Game.Find<ActiveMissionsView>().LoadMore();
                    game.WaitFor(() => Rows<ActiveMissionItem>(active).Count == 4);
                    Assert.Equal("Lv.3", Game.Text(Rows<ActiveMissionItem>(active)[3], "_textMissionLevel"));

                    index.OnClickedFinishedMissionTab();
                    var finished = index.transform.Find("_finishedMissionsView/_scrollRect").GetComponent<ScrollRect>();
                    game.WaitFor(() => Rows<FinishedMissionItem>(finished).Count == 2);
                    Assert.Equal("11月25日19時00分", Game.Text(Rows<FinishedMissionItem>(finished)[0], "_textDiscoveredAt"));
                    Assert.False(index.transform.Find("_activeMissionsView").gameObject.activeSelf);

                    index.OnClickedRaidMissionTypesButton();
                    game.WaitFor(() => Game.Find<RaidMissionRewardController>() != null && Game.Find<RaidMissionRewards.RewardItem>() != null);
                    var types = Game.Find<RaidMissionRewardController>().transform.Find("_raidMissionRewardView/_scrollRect").GetComponent<ScrollRect>();
                    Assert.Equal(new[] { "Lv.5", "Lv.10", "Lv.8" }, Rows<RaidMissionRewards.RewardItem>(types).Select(t => Game.Text(t, "_lv")));
                    Game.Find<RaidMissionRewardController>().OnCanceledController();
                    game.WaitFor(() => Game.Find<RaidMissionRewardController>() == null);

                    index.OnClickedBackButton();
                    game.WaitFor(() => Game.Find<MypageController>() != null && Game.Find<RaidMissionIndexController>() == null);
                }
            });
        }

        // ---- the way there ----

        /// <summary>Home (its raid button is shown while a raid runs) → the raid list.</summary>
        static RaidMissionIndexController RaidIndex(Game game)
        {
            game.Home();
            var home = Game.Find<Mypages.MypageView>();
            game.WaitFor(() => home.transform.Find("_showRaidMissionsButton").gameObject.activeSelf);
            home.OnClickedShowRaidMissionsButton();
            game.WaitFor(() => Game.Find<RaidMissionIndexController>() != null && Game.Find<ActiveMissionItem>() != null);
            return Game.Find<RaidMissionIndexController>();
        }

        static List<T> Rows<T>(ScrollRect list) where T : Component
        {
            // GetComponents: a placeholder row asked for a component it lacks would get one added.
            return Enumerable.Range(0, list.content.childCount).Select(i => list.content.GetChild(i).GetComponents<Component>().OfType<T>().FirstOrDefault())
                .Where(row => row).ToList();
        }
    }
}
