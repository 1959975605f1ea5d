/*
 * Drives raid missions through the UI and checks game.Server's state. It covers the raid list
 * reached from home, with paging, the finished tab and reward types. It also covers an attack that
 * spends BP, an attack that finishes the raid and adds a present, asking friends for help, giving
 * up a raid and then meeting a new one in a quest stage, and the list opened from the event top.
 * RaidIndex opens the list and Mission picks a row, loading one more page when the row is not yet
 * listed. Mission then waits for the battle screen's HP. The private click, wait, tap and skip
 * helpers mirror the quest tests' helpers.
 */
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
                    // The active list's rows are children of this ScrollRect's content; Rows reads
                    // them in sibling order.
                    var active = index.transform.Find("_activeMissionsView/_scrollRect").GetComponent<ScrollRect>();
                    // The first page holds three rows.
                    Assert.Equal(new[] { "星野 ミナ", "水瀬 リコ", "水瀬 リコ" }, Rows<ActiveMissionItem>(active).Select(r => Game.Text(r, "_textMissionName")));
                    Assert.Equal("発見者：ハルカ", Game.Text(Rows<ActiveMissionItem>(active)[1], "_textOwnerUser"));

                    // LoadMore asks for the next page, which adds one row: 3 + 1 = 4.
                    Game.Find<ActiveMissionsView>().LoadMore();
                    game.WaitFor(() => Rows<ActiveMissionItem>(active).Count == 4);
                    Assert.Equal("Lv.3", Game.Text(Rows<ActiveMissionItem>(active)[3], "_textMissionLevel"));
                    Assert.Equal(4, Game.Find<ActiveMissionsView>().CurrentItemCount);

                    index.OnClickedFinishedMissionTab();
                    var finished = index.transform.Find("_finishedMissionsView/_scrollRect").GetComponent<ScrollRect>();
                    // Switching tabs hides the active list and loads the finished ones.
                    game.WaitFor(() => Rows<FinishedMissionItem>(finished).Count == 2);
                    Assert.Equal("11月25日19時00分", Game.Text(Rows<FinishedMissionItem>(finished)[0], "_textDiscoveredAt"));
                    Assert.False(index.transform.Find("_activeMissionsView").gameObject.activeSelf);

                    index.OnClickedRaidMissionTypesButton();
                    // The reward-type popup opens before its rows exist, so the wait needs at
                    // least one RewardItem.
                    game.WaitFor(() => Game.Find<RaidMissionRewardController>() != null && Game.Find<RaidMissionRewards.RewardItem>() != null);
                    var types = Game.Find<RaidMissionRewardController>().transform.Find("_raidMissionRewardView/_scrollRect").GetComponent<ScrollRect>();
                    Assert.Equal(new[] { "Lv.5", "Lv.10", "Lv.8" }, Rows<RaidMissionRewards.RewardItem>(types).Select(t => Game.Text(t, "_lv")));
                    Game.Find<RaidMissionRewardController>().OnCanceledController();
                    game.WaitFor(() => Game.Find<RaidMissionRewardController>() == null);

                    // Back leaves the raid list and returns to the home screen, which replaces it.
                    index.OnClickedBackButton();
                    game.WaitFor(() => Game.Find<MypageController>() != null && Game.Find<RaidMissionIndexController>() == null);
                }
            });
        }

        [Fact]
        public void AnAttackLowersTheRaidsHpAndChargesTheBpAndTooLittleBpOpensTheBpHeal()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    // Row 0 is the raid at full HP, 20000 of 20000.
                    var raid = Mission(game, 0);
                    Assert.Equal("20000", Game.Text(raid, "_hpText"));
                    Assert.Equal("/20000", Game.Text(raid, "_maxHpText"));
                    raid.OnClickedDeckForward();
                    // Reads the deck's base power; choosing 3 BP then shows three times this
                    // value.
                    var deckPower = int.Parse(Game.Text(raid, "_deckTotalPower"));
                    raid.transform.Find("_beforeRaidMissionView").GetComponent<RaidMissions.BeforeRaidMissionView>().OnChangedSelectedBp(3);
                    Assert.Equal((deckPower * 3).ToString(), Game.Text(raid, "_deckTotalPower"));

                    raid.OnClickedExecuteButton();
                    game.WaitFor(() => Game.Find<MissionAnimationSubController>() != null);
                    SkipBattle(game);
                    // One attack with 3 BP takes the HP down to 20000 - 3 × deck power.
                    Assert.Equal((20000 - deckPower * 3).ToString(), Game.Text(raid, "_hpText"));
                    Assert.Equal(2, Convert.ToInt32(game.Server.State.User["bp"]));
                    // The help button appears only after the player's first attack on the raid.
                    Assert.True(raid.transform.Find("_helpMeButton").gameObject.activeSelf);

                    raid.transform.Find("_beforeRaidMissionView").GetComponent<RaidMissions.BeforeRaidMissionView>().OnChangedSelectedBp(3);
                    raid.OnClickedExecuteButton();
                    // With only 2 BP left, a 3 BP attack opens the item-use list and sends no
                    // request, as the count of 1 below shows.
                    game.WaitFor(() => Game.Find<ItemUseController>() != null && Game.Find<ItemUses.ItemUseListItem>() != null);
                    Assert.Equal(1, game.Server.Requests.Count(r => r.Path == "event/raid_missions/attack"));

                    // three candies would fill the BP: the picker beside the list offers 1 to 3
                    Assert.False(Game.Find<ItemUseController>().transform.Find("_itemUseListView/_emptyTextObject").gameObject.activeSelf);
                    // Single requires exactly one item row with that name.
                    UnityEngine.Object.FindObjectsOfType<ItemUses.ItemUseListItem>().Single(r => Game.Text(r, "_name") == "BPキャンディ")
                        .transform.Find("_useButton").GetComponent<Button>().onClick.Invoke();
                    var picker = Game.Find<ItemUses.ItemUseCountSelectView>();
                    Assert.True(picker != null && picker.isActiveAndEnabled);
                    // The picker offers one choice for each count from 1 to 3.
                    Assert.Equal(3, picker.GetComponentsInChildren<ItemUses.ItemUseCountSelectItem>().Length);
                }
            });
        }

        [Fact]
        public void AnAttackThatBringsTheHpToZeroFinishesTheRaidAndItsRewardGoesToThePresentBox()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    // Row 3 lies beyond the first page, so Mission loads one more page; this raid
                    // has 500 HP left.
                    var raid = Mission(game, 3);
                    var presents = game.Server.State.PlayerRows("user_presents").Count;
                    Assert.Equal("500", Game.Text(raid, "_hpText"));
                    raid.OnClickedExecuteButton();
                    game.WaitFor(() => Game.Find<MissionAnimationSubController>() != null);
                    SkipBattle(game);

                    // An attack that reaches zero shows the clear image and the character's
                    // thanks.
                    Assert.Equal("0", Game.Text(raid, "_hpText"));
                    Assert.True(raid.transform.Find("_clearTextImage").gameObject.activeSelf);
                    Assert.Equal("助かったわ、ありがとう！", Game.Text(raid, "_messageText"));
                    Assert.Equal("20個", Game.Text(raid, "_rewardView/_scrollRect/Viewport/Content/_itemPrefab(Clone)/_amountText"));
                    // The reward goes to the present box as exactly one new present.
                    Assert.Equal(presents + 1, game.Server.State.PlayerRows("user_presents").Count);
                    Assert.Equal("レイド報酬（星野 ミナ Lv.3）", game.Server.State.PlayerRows("user_presents").Last()["message"]);
                }
            });
        }

        [Fact]
        public void AfterTheFirstAttackHelpIsAskedOnceAndTheSupportersListTheirDamage()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var raid = Mission(game, 0);
                    // Give up is offered before any attack.
                    Assert.True(raid.transform.Find("_giveUpButton").gameObject.activeSelf);
                    raid.OnClickedExecuteButton();
                    game.WaitFor(() => Game.Find<MissionAnimationSubController>() != null);
                    SkipBattle(game);

                    raid.OnClickedHelpMeButton();
                    // The confirmation shows the raid's level before help is requested.
                    Assert.Equal("Lv.5", Game.Text(raid, "_helpMeConfirmView/_levelText"));
                    raid.OnClickedHelpMeRequestButton();
                    game.WaitFor(() => Game.Dialog() != null);
                    Assert.Equal("フレンドに救援を求めました", Game.Text(Game.Dialog(), "_message"));
                    Game.Dialog().OnClickedSubmitButton();
                    // Once help has been asked, the button stays disabled, so help can be asked
                    // only once per raid.
                    Assert.False(raid.transform.Find("_helpMeButton").GetComponent<Button>().interactable);
                    var mission = game.Server.State.PlayerRows("user_raid_missions").First(m => (string)m["id"] == "raid-1001");
                    // The server's raid row records the request under its support flag.
                    Assert.True((bool)mission["support_rquested"]);

                    raid.OnClickedShowSupportFriendsButton();
                    var supporters = raid.transform.Find("_supportedFriendsView/_scrollRect").GetComponent<ScrollRect>();
                    game.WaitFor(() => Rows<RaidMissions.SupportedFriendItem>(supporters).Count == 1);
                    // The player's own damage entry, under "10001", is the contribution shown on
                    // the only supporter row.
                    var damage = ((Dictionary<string, object>)mission["user_damage_map"])["10001"];
                    Assert.Equal("プレイヤー", Game.Text(Rows<RaidMissions.SupportedFriendItem>(supporters)[0], "_nameText"));
                    Assert.Equal("貢献度 " + damage, Game.Text(Rows<RaidMissions.SupportedFriendItem>(supporters)[0], "_damageText"));
                }
            });
        }

        [Fact]
        public void GivingUpLeadsToTheQuestsWhereAStagesRaidEncounterBecomesThePlayersNewRaid()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    // stage 1 cleared, so stage 2 (whose last mission is met as a raid) is open
                    ((List<object>)game.Server.State.Player["user_cleared_quest_stages"]).Add(new Dictionary<string, object>
                    {
                        { "user_id", "10001" }, { "quest_stage_id", 1 }, { "completed_task_ids", new List<object>() },
                        { "defeated_mission_ids", new List<object> { 1 } }, { "created_at", "2026-12-01 00:00:00" }, { "updated_at", "2026-12-01 00:00:00" },
                    });
                    // Giving up asks for confirmation; submitting it leaves for the quest list.
                    Mission(game, 0).OnClickedGiveUpButton();
                    game.WaitFor(() => Game.Dialog() != null);
                    Game.Dialog().OnClickedSubmitButton();
                    game.WaitFor(() => Game.Find<QuestIndexController>() != null && Game.Find<QuestIndices.SelectQuestView>() != null && Game.Find<QuestIndices.SelectQuestView>().Initialized);
                    // The given-up raid is removed from the player's raids.
                    Assert.DoesNotContain(game.Server.State.PlayerRows("user_raid_missions"), m => (string)m["id"] == "raid-1001");

                    var index = Game.Find<QuestIndexController>();
                    Click(index, "_selectQuestView/_questListWindow/Viewport/Content/_itemPrefab(Clone)/_button");
                    // With stage 1 cleared, the first quest lists two stages.
                    game.WaitFor(() => UnityEngine.Object.FindObjectsOfType<QuestIndices.SelectStageViewItem>().Length == 2);
                    // Picks the second stage by its title, because the order of FindObjectsOfType
                    // results is not fixed.
                    Click(UnityEngine.Object.FindObjectsOfType<QuestIndices.SelectStageViewItem>().First(i => Game.Text(i, "_title") == "1-2 生徒会室の手伝い"), "_button");
                    Game.Find<QuestIndices.SelectStageView>().OnClickedSubmitButton();
                    game.WaitFor(() => Game.Text(index, "_selectDeckView/_stageName") == "1-2 生徒会室の手伝い");
                    Game.Find<QuestIndices.SelectDeckView>().OnClickedSubmitButton();
                    game.WaitFor(() => Game.Find<QuestController>() != null && Shown<Quests.SelectLocationView>());

                    // three turns, each where a character stands, then the encounter
                    var quest = Game.Find<QuestController>();
                    foreach (var button in new[] { 1, 1, 0 })
                    {
                        var turns = game.Server.Requests.Count(r => r.Path == "quests/update_session");
                        Click(quest, "SelectLocationView/_locationButtons" + button);
                        Click(quest, "SelectLocationView/_submitButton");
                        // Waits for both the turn's request and the location view, so the
                        // following tap lands on the right screen.
                        game.WaitFor(() => game.Server.Requests.Count(r => r.Path == "quests/update_session") > turns && Shown<Quests.SelectLocationView>());
                        // Taps the location view until its character event opens, then taps
                        // through the event below.
                        TapUntil(game, quest, "SelectLocationView", () => Shown<Quests.CharacterEventView>());
                        TapUntil(game, quest, "CharacterEventView/_screenClickTarget",
                            () => Shown<Quests.SelectLocationView>() || Game.Find<MissionEncounterAnimationController>() != null);
                    }
                    game.WaitFor(() => Game.Find<MissionEncounterAnimationController>() != null);
                    // Single requires exactly one running raid of the player (status 0), the one
                    // the encounter just created. The (int) cast requires the stored status to be
                    // a boxed int.
                    var found = game.Server.State.PlayerRows("user_raid_missions").Single(m => (string)m["user_id"] == "10001" && (int)m["status"] == 0);

                    // Each poll taps the encounter while it exists. The wait ends only when the
                    // raid screen has filled its HP, so the encounter leads straight to the new
                    // raid.
                    game.WaitFor(() =>
                    {
                        var encounter = Game.Find<MissionEncounterAnimationController>();
                        if (encounter != null)
                        {
                            encounter.OnClickedScreen();
                        }
                        return Game.Find<RaidMissionController>() != null && Game.Text(Game.Find<RaidMissionController>(), "_hpText") != "";
                    });
                    var raid = Game.Find<RaidMissionController>();
                    // The raid screen asked the server for the raid just found.
                    Assert.Equal(found["id"], game.Server.Requests.Last(r => r.Path == "event/raid_missions/show").Params["user_raid_mission_id"]);
                    Assert.Equal("20000", Game.Text(raid, "_hpText"));
                    Assert.True(raid.transform.Find("_giveUpButton").gameObject.activeSelf);
                }
            });
        }

        [Fact]
        public void TheEventTopsMissionsButtonListsTheRaidsAndBackReturnsToTheEventTop()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    game.Home();
                    // The first banner on the home screen opens the event top.
                    var banners = Game.Find<Mypages.MypageView>().transform.Find("_bannerList/_scrollRect").GetComponent<ScrollRect>().content;
                    banners.GetChild(0).GetComponent<Button>().onClick.Invoke();
                    game.WaitFor(() => Game.Find<EventTopController>() != null && Game.Find<MypageController>() == null);
                    var top = Game.Find<EventTopController>().transform.Find("_eventTopView").GetComponent<EventTops.EventTopView>();
                    // The event top marks that a raid mission has been encountered.
                    Assert.True(top.transform.Find("_missionEncounterdMark").gameObject.activeSelf);

                    top.OnClickedMissionIndexButton();
                    game.WaitFor(() => Game.Find<RaidMissionIndexController>() != null && Game.Find<ActiveMissionItem>() != null);
                    // The same three running raids are listed as from home.
                    Assert.Equal(3, Rows<ActiveMissionItem>(Game.Find<RaidMissionIndexController>().transform.Find("_activeMissionsView/_scrollRect").GetComponent<ScrollRect>()).Count);

                    // Back returns to the event top it came from, not to home.
                    Game.Find<RaidMissionIndexController>().OnClickedBackButton();
                    game.WaitFor(() => Game.Find<EventTopController>() != null && Game.Find<RaidMissionIndexController>() == null);
                }
            });
        }

        // ---- the way there ----

        /// <summary>Home (its raid button is shown while a raid runs) → the raid list.</summary>
        static RaidMissionIndexController RaidIndex(Game game)
        {
            game.Home();
            var home = Game.Find<Mypages.MypageView>();
            // The home screen's raid button is shown only while a raid runs, so the test waits for
            // it before pressing it.
            game.WaitFor(() => home.transform.Find("_showRaidMissionsButton").gameObject.activeSelf);
            home.OnClickedShowRaidMissionsButton();
            game.WaitFor(() => Game.Find<RaidMissionIndexController>() != null && Game.Find<ActiveMissionItem>() != null);
            return Game.Find<RaidMissionIndexController>();
        }

        /// <summary>The raid list's row (counted from 0) → its battle screen.</summary>
        static RaidMissionController Mission(Game game, int row)
        {
            var index = RaidIndex(game);
            var active = index.transform.Find("_activeMissionsView/_scrollRect").GetComponent<ScrollRect>();
            // Loads one more page when the row is not listed yet: with three rows on the first
            // page, row 3 needs it.
            if (row >= Rows<ActiveMissionItem>(active).Count)
            {
                Game.Find<ActiveMissionsView>().LoadMore();
                game.WaitFor(() => Rows<ActiveMissionItem>(active).Count > row);
            }
            Rows<ActiveMissionItem>(active)[row].transform.Find("_missionButton").GetComponent<Button>().onClick.Invoke();
            // The screen's HP text is empty until the raid's data arrives, so the wait needs it
            // filled.
            game.WaitFor(() => Game.Find<RaidMissionController>() != null && Game.Text(Game.Find<RaidMissionController>(), "_hpText") != "");
            return Game.Find<RaidMissionController>();
        }

        /// <summary>Taps the battle's skip button once a second until the battle is over.</summary>
        static void SkipBattle(Game game)
        {
            // The first skip tap comes after one second of real time, then at most one per second.
            var next = Time.realtimeSinceStartup + 1f;
            game.WaitFor(() =>
            {
                var battle = Game.Find<MissionAnimationSubController>();
                if (battle != null && Time.realtimeSinceStartup >= next)
                {
                    next = Time.realtimeSinceStartup + 1f;
                    battle.OnClickedSkipButton();
                }
                // Ends when the battle controller is gone.
                return battle == null;
            });
        }

        static bool Shown<T>() where T : MonoBehaviour
        {
            // Also treats a destroyed view as not shown, because Unity's null comparison is used.
            var view = Game.Find<T>();
            return view != null && view.isActiveAndEnabled;
        }

        static void Click(Component root, string path)
        {
            // Invoking onClick directly fires even when the button is not interactable.
            root.transform.Find(path).GetComponent<Button>().onClick.Invoke();
        }

        /// <summary>Taps the button twice a second (as a player taps through texts) until the condition holds.</summary>
        static void TapUntil(Game game, Component root, string path, Func<bool> done)
        {
            // Unlike the quest tests' version, this checks done in the same condition as the tap.
            // It evaluates done again afterwards, so the wait can end in the same poll.
            var next = Time.realtimeSinceStartup + 0.5f;
            game.WaitFor(() =>
            {
                var target = root ? root.transform.Find(path) : null;
                if (!done() && Time.realtimeSinceStartup >= next && target != null && target.gameObject.activeInHierarchy)
                {
                    next = Time.realtimeSinceStartup + 0.5f;
                    target.GetComponent<Button>().onClick.Invoke();
                }
                return done();
            });
        }

        /// <summary>
        /// Takes, for each content child in sibling order, its first component of type T. Children
        /// without one are dropped through Unity's bool check, which also drops destroyed
        /// components, so the result is a List of only real rows.
        /// </summary>
        static List<T> Rows<T>(ScrollRect list) where T : Component
        {
            // GetComponents: a placeholder row asked for a component it lacks would get one added.
            return Enumerable.Range(0, list.content.childCount).Select(i => list.content.GetChild(i).GetComponents<Component>().OfType<T>().FirstOrDefault())
                .Where(row => row).ToList();
        }
    }
}
