/*
 * Reaches an event's screens from the home screen's banner list and checks each one against the
 * server's seeded event data. EventTop goes home, taps the first banner and waits until the event
 * top has replaced the home screen; every test starts from the view it returns. Sub-screens are
 * found through View, which returns null while their controller is absent, so it can sit inside
 * WaitFor conditions. Rows and List read the rows of a scroll list, and the tests wait for the
 * expected row count before using rows, since lists fill in only after the server answers.
 */
using System.Collections.Generic;
using System.Linq;
using Lorderix.EventAchievedScoreRewards;
using Lorderix.EventLimitedCardLists;
using Lorderix.EventRankings;
using Lorderix.EventRules;
using Lorderix.EventTops;
using RewardItem = Lorderix.EventAchievedScoreRewards.RewardItem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Lorderix.Tests
{
    /// <summary>Events: the top reached from the home screen's event banner, ranking, score rewards, rules, limited cards.</summary>
    public class EventsTests
    {
        /// <summary>From the home screen, the event banner (the first one the server lists).</summary>
        static EventTopView EventTop(Game game)
        {
            game.Home();
            // The banners are the children of the scroll content, and the first child stands for
            // the first event in the server's list.
            var banners = Game.Find<Mypages.MypageView>().transform.Find("_bannerList/_scrollRect").GetComponent<ScrollRect>().content;
            banners.GetChild(0).GetComponent<Button>().onClick.Invoke();
            // Waiting for the home controller to go away too makes sure the screen change has
            // finished, not just begun.
            game.WaitFor(() => Game.Find<EventTopController>() != null && Game.Find<MypageController>() == null);
            return View<EventTopView, EventTopController>("_eventTopView");
        }

        /// <summary>
        /// A screen's view under its controller, active or not (with no prefab, a badge's box the view hides,
        /// text.transform.parent, is the view itself).
        /// </summary>
        static T View<T, TController>(string field) where T : Component where TController : Component
        {
            var controller = Game.Find<TController>();
            // Returning null instead of throwing lets callers poll before the screen exists.
            return controller == null ? null : controller.transform.Find(field).GetComponent<T>();
        }

        static List<T> Rows<T>(ScrollRect list) where T : Component
        {
            // GetComponents: a placeholder row asked for a component it lacks would get one added.
            return Enumerable.Range(0, list.content.childCount).Select(i => list.content.GetChild(i).GetComponents<Component>().OfType<T>().FirstOrDefault())
                .Where(row => row).ToList();
        }

        static ScrollRect List(Component root, string path)
        {
            // The path is relative to root and may go through nested children, since
            // Transform.Find accepts slash-separated names.
            return root.transform.Find(path).GetComponent<ScrollRect>();
        }

        [Fact]
        public void TheEventBannerOpensTheEventTopWithThePlayersRankAndNextRewards()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var top = EventTop(game);
                    // With the player third on 1200pt, first place needing 4001 more puts it on
                    // 5201pt, and the next score reward 800 away sits at 2000pt.
                    Assert.Equal("3位", Game.Text(top, "_nowRecordWindow/_currentRank"));
                    Assert.Equal("1200pt", Game.Text(top, "_nowRecordWindow/_currentScore"));
                    Assert.Equal("1位まであと4001pt", Game.Text(top, "_nowRecordWindow/_nextRewardScore"));
                    Assert.Equal("あと800pt", Game.Text(top, "_nowRecordWindow/_nextAchievedScoreRewardScore"));
                    Assert.Equal("スタミナドリンク×1個まで", Game.Text(top, "_nowRecordWindow/_nextAchievedScoreRewardName"));
                    // The badge counts two rewards already reached.
                    Assert.Equal("2", Game.Text(top, "_nowRecordWindow/_achievedRewardCountBadge/_achievedRewardCount"));
                    // The record window is checked with activeSelf because the hierarchy around it
                    // may be inactive.
                    Assert.True(top.transform.Find("_nowRecordWindow").gameObject.activeSelf);
                }
            });
        }

        [Fact]
        public void TheLimitedStoriesListTheEventChaptersStories()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var top = EventTop(game);
                    // The top's badge shows one limited story.
                    Assert.Equal("1", Game.Text(top, "_eventLimitedStoryCountBadge/_eventLimitedStoryCount"));
                    top.OnClickedLimitedStoryButton();
                    // The story list shows two stories, and the one with id 401 is picked by its
                    // StoryId rather than by its position.
                    game.WaitFor(() => Object.FindObjectsOfType<StoryIndices.StoryListViewItem>().Length == 2);
                    var story = Object.FindObjectsOfType<StoryIndices.StoryListViewItem>().Single(r => r.StoryId == 401);
                    story.transform.Find("_readButton").GetComponent<Button>().onClick.Invoke();
                    // Reading the story sends stories/read_script with its id; the parameter is
                    // compared as text because its stored type is not fixed.
                    game.WaitFor(() => game.Server.Requests.Any(r => r.Path == "stories/read_script" && r.Params["story_id"].ToString() == "401"));
                }
            });
        }

        [Fact]
        public void TheRankingOpensOnThePlayersPlace()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    EventTop(game).OnClickedRankingButton();
                    // The ranking opens around the player's place, so the wait needs both the view
                    // and exactly five filled rows.
                    game.WaitFor(() => View<EventRankingView, EventRankingController>("_eventRankingView") != null
                        && Rows<RankingItem>(List(View<EventRankingView, EventRankingController>("_eventRankingView"), "_rankingScrollRect")).Count == 5);
                    var rows = Rows<RankingItem>(List(View<EventRankingView, EventRankingController>("_eventRankingView"), "_rankingScrollRect"));
                    Assert.Equal(new[] { "ミナ推し", "ハルカ", "プレイヤー", "リク", "ソウタ" }, rows.Select(r => Game.Text(r, "_userName")));
                    // The player is the middle of the five rows, index 2, and shows 1200, the same
                    // score as the event top.
                    Assert.Equal("1200", Game.Text(rows[2], "_score"));
                }
            });
        }

        [Fact]
        public void AReachedScoreRewardIsReceivedIntoThePresentBox()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    EventTop(game).OnClickedAchievedScoreRewardButton();
                    // Four reward rows are expected before any row is read.
                    game.WaitFor(() => View<EventAchievedScoreRewardView, EventAchievedScoreRewardController>("_eventAchievedScoreReward") != null
                        && Rows<RewardItem>(List(View<EventAchievedScoreRewardView, EventAchievedScoreRewardController>("_eventAchievedScoreReward"), "_scrollRect")).Count == 4);
                    var rows = Rows<RewardItem>(List(View<EventAchievedScoreRewardView, EventAchievedScoreRewardController>("_eventAchievedScoreReward"), "_scrollRect"));
                    // The first reward is already marked received, and the fourth has no receive
                    // button because its score is not reached.
                    Assert.True(rows[0].transform.Find("_receivedRewardMark").gameObject.activeSelf);
                    Assert.False(rows[3].transform.Find("_getRewardButton").gameObject.activeSelf);
                    // The present count is taken first, so the receipt can be checked as exactly
                    // one new present.
                    var presents = game.Server.State.PlayerRows("user_presents").Count;

                    rows[1].transform.Find("_getRewardButton").GetComponent<Button>().onClick.Invoke();
                    game.WaitFor(() => Game.Dialog() != null);
                    Game.Dialog().OnClickedSubmitButton();
                    // The row already read is reused because the list keeps the same row objects
                    // after the update.
                    game.WaitFor(() => rows[1].transform.Find("_receivedRewardMark").gameObject.activeSelf);
                    // The received reward is recorded by its score, 500, and its present carries
                    // an amount of 30.
                    Assert.Contains(500, (List<object>)game.Server.State.Player["received_event_score_rewards"]);
                    Assert.Equal(presents + 1, game.Server.State.PlayerRows("user_presents").Count);
                    Assert.Equal(30, ((Dictionary<string, object>)game.Server.State.PlayerRows("user_presents").Last()["content_map"])["amount"]);
                }
            });
        }

        [Fact]
        public void TheRulesPageForwardAndBackWrappingAround()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    EventTop(game).OnClickedHelpButton();
                    game.WaitFor(() => View<EventRuleView, EventRuleController>("_eventRuleView") != null);
                    var rules = View<EventRuleView, EventRuleController>("_eventRuleView");
                    var markers = rules.transform.Find("_rulePositionParent");
                    game.WaitFor(() => markers.childCount == 4);
                    // Back from the first of four pages wraps to the last marker, index 3, and
                    // forward from there wraps to index 0.
                    rules.OnClickedRuleBackButton();
                    Assert.True(markers.GetChild(3).GetComponent<Toggle>().isOn);
                    rules.OnClickedRuleForwardButton();
                    Assert.True(markers.GetChild(0).GetComponent<Toggle>().isOn);
                }
            });
        }

        [Fact]
        public void TheLimitedCardsListTheEventCardsWithTheirDetails()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    EventTop(game).OnClickedAchievedScoreRewardButton();
                    game.WaitFor(() => View<EventAchievedScoreRewardView, EventAchievedScoreRewardController>("_eventAchievedScoreReward") != null
                        && Rows<RewardItem>(List(View<EventAchievedScoreRewardView, EventAchievedScoreRewardController>("_eventAchievedScoreReward"), "_scrollRect")).Count == 4);
                    // The limited card list opens from the score reward screen, so that screen's
                    // rows are waited for first.
                    View<EventAchievedScoreRewardView, EventAchievedScoreRewardController>("_eventAchievedScoreReward").OnClickedRewardCardListButton();
                    game.WaitFor(() => View<EventLimitedCardListView, EventLimitedCardListController>("_eventLimitedCardListView") != null
                        && Rows<LimitedCardListItem>(List(View<EventLimitedCardListView, EventLimitedCardListController>("_eventLimitedCardListView"), "_scrollRect")).Count == 2);
                    var list = View<EventLimitedCardListView, EventLimitedCardListController>("_eventLimitedCardListView");
                    var first = Rows<LimitedCardListItem>(List(list, "_scrollRect"))[0];
                    // The inactive children are searched too, because the row's button may not be
                    // active when the list first appears.
                    first.GetComponentsInChildren<Button>(true).First().onClick.Invoke();
                    // The detail panel lives under the list view itself, so it is read right after
                    // the click.
                    var detail = list.transform.Find("_cardDetailView");
                    Assert.Contains("星野 ミナ", Game.Text(detail, "_name"));
                    Assert.Equal("3,600", Game.Text(detail, "_at"));
                    Assert.Equal("整理整頓", Game.Text(detail, "_skillName"));
                }
            });
        }
    }
}
