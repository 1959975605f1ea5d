/*
 * Exercises the story feature through its UI: the index counts, drilling from main stories through
 * a period into chapter one, reading by auto play, by taps or by skipping, the opening card, the
 * title's movie, and unlocking a sub story with an item. The helpers build on one another.
 * OpenIndex waits for the index top view to report Loaded and returns the controller.
 * OpenChapterOne clicks through list rows found by Row. Row returns null until a matching row
 * exists, so WaitFor can poll it. Assertions compare on-screen text with the test server's master
 * rows and Player state, and check the recorded stories requests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lorderix.StoryIndices;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Lorderix.Tests
{
    /// <summary>Stories: the index, reading a story to its end and on to the next, the opening, the title's movie.</summary>
    public class StoriesTests
    {
        /// <summary>Home, then the header menu's story item: the story top once its counts are in.</summary>
        static StoryIndexController OpenIndex(Game game)
        {
            game.HeaderMenu().OnClickedStoryIndexButton();
            // Waits for Loaded and not just for the view, so callers can read the category counts
            // straight away.
            game.WaitFor(() => Game.Find<TopView>() != null && Game.Find<TopView>().Loaded);
            return Game.Find<StoryIndexController>();
        }

        static void Click(Component root, string path)
        {
            // Finds the button by transform path and invokes its onClick directly. A wrong path
            // makes Find return null, and the next call then throws.
            root.transform.Find(path).GetComponent<Button>().onClick.Invoke();
        }

        static T Row<T>(Func<T, bool> match) where T : Component
        {
            // FindObjectsOfType returns only active objects, and FirstOrDefault gives null when
            // none match. That null is what the WaitFor predicates here test for.
            return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(match);
        }

        /// <summary>Main stories → the first period → chapter 1: its story list.</summary>
        static void OpenChapterOne(Game game, StoryIndexController index)
        {
            Click(index, "_topView/_mainStoryButton");
            // The predicate matches any row, so whichever period row is found first gets clicked.
            game.WaitFor(() => Row<PeriodTypeListViewItem>(r => true) != null);
            Row<PeriodTypeListViewItem>(r => true).GetComponent<Button>().onClick.Invoke();
            // The chapter row is picked by its title text. The wait after the click ends once
            // story 101's row has been built.
            game.WaitFor(() => Row<ChapterListViewItem>(r => Game.Text(r, "_title") == "第1章 春の生徒会") != null);
            Row<ChapterListViewItem>(r => Game.Text(r, "_title") == "第1章 春の生徒会").GetComponent<Button>().onClick.Invoke();
            game.WaitFor(() => Row<StoryListViewItem>(r => r.StoryId == 101) != null);
        }

        static List<int> ReadIds(Game game)
        {
            // read_story_ids is held as a List<object>, so each entry is converted to int before
            // callers compare it with story ids.
            return ((List<object>)game.Server.State.Player["read_story_ids"]).Select(Convert.ToInt32).ToList();
        }

        [Fact]
        public void TheIndexShowsReadCountsByCategoryAndTheChapterStories()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var index = OpenIndex(game);
                    // The main total counts master stories with type_id 1. Nothing has been read
                    // yet, so the text must be "0/" plus that total, with 2 shown as unlocked but
                    // unread.
                    var main = game.Server.State.MasterRows("stories").Count(s => (int)s["type_id"] == 1);
                    Assert.Equal("0/" + main, Game.Text(index, "_topView/_mainStoryCountTextArea"));
                    Assert.Equal("2", Game.Text(index, "_topView/_mainUnlockedUnreadIcon/_countText"));

                    OpenChapterOne(game, index);
                    Assert.Equal("第1章 春の生徒会", Game.Text(index, "_storyListView/_title"));
                    Assert.Equal("第1話\n新しい書記", Game.Text(Row<StoryListViewItem>(r => r.StoryId == 101), "_title").Replace("\r", ""));
                    // Integer division groups ids by hundreds, e.g. 101 / 100 = 1 and 212 / 100 =
                    // 2. So this counts the chapter-one ids 100 to 199, and three are expected.
                    Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<StoryListViewItem>().Count(r => r.StoryId / 100 == 1));
                    Assert.Contains(game.Server.Requests, r => r.Path == "stories/get_chapter_stories" && r.Params["chapter_id"].ToString() == "1");
                }
            });
        }

        [Fact]
        public void TheCharacterListsYearTabsShowOnlyThatYearsCharacters()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var index = OpenIndex(game);
                    Click(index, "_topView/_characterStoryButton");
                    // Runs the query again on each call and keeps only rows active in the
                    // hierarchy, so rows hidden by a year tab drop out of the count.
                    Func<List<string>> names = () => UnityEngine.Object.FindObjectsOfType<CharacterListViewItem>().Where(r => r.gameObject.activeInHierarchy).Select(r => Game.Text(r, "_name")).ToList();
                    game.WaitFor(() => names().Count == 2);
                    // The year-2 tab must leave one name and show its own tab marker. The all
                    // button then brings the count back to 2.
                    index.OnClickedCharacterListYearType2Button();
                    Assert.Equal(new[] { "星野 ミナ" }, names());
                    Assert.True(index.transform.Find("_characterListView/_onTabObjects2").gameObject.activeSelf);
                    index.OnClickedCharacterListAllButton();
                    Assert.Equal(2, names().Count);
                }
            });
        }

        [Fact]
        public void ReadingAStoryToItsEndMarksItReadGivesTheRewardAndGoesOnToTheNext()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var index = OpenIndex(game);
                    OpenChapterOne(game, index);
                    // Credit is read before reading the story, so the reward can later be checked
                    // as exactly +10.
                    var credit = (int)game.Server.State.Player["credit"];
                    Click(Row<StoryListViewItem>(r => r.StoryId == 101), "_readButton");

                    game.WaitFor(() => Game.Find<StoryOpeningAnimationController>() != null);
                    // A tap on the opening starts the story. Auto mode then plays it to the end,
                    // where the reward view shows a non-empty amount.
                    Game.Find<StoryOpeningAnimationController>().OnClickedScreen();
                    var story = Game.Find<StoryController>();
                    var view = story.transform.Find("_storyView").GetComponent<Stories.StoryView>();
                    view.OnClickedAutoButton();
                    game.WaitFor(() => story.transform.Find("_rewardView").gameObject.activeSelf && Game.Text(story, "_rewardView/_amount") != "");

                    // TalkLogs keeps every line spoken, in order, so all three lines of story 101
                    // must be there.
                    Assert.Equal(new[] { "今日から生徒会の書記になりました。", "ミナ、おめでとう！", "がんばるね。" }, view.TalkLogs.Select(l => l.message));
                    Assert.Equal("生徒会室", Game.Text(view, "_backgroundNameWindow/_backgroundName"));
                    // no still covers the background, so the place name slid in
                    Assert.False(view.transform.Find("_stillImage").gameObject.activeSelf);
                    // With no still image shown, the pending background-name flag, read through
                    // QuestsTests.Field, must be false.
                    Assert.False(QuestsTests.Field<bool>(view, "_reservationBackgroundNameAnimation"));
                    Assert.Equal("10個", Game.Text(story, "_rewardView/_amount"));
                    // The server must have recorded 101 as read and added the 10 credits the
                    // reward view showed.
                    Assert.Contains(101, ReadIds(game));
                    Assert.Equal(credit + 10, (int)game.Server.State.Player["credit"]);

                    // Closing the reward shows the next-story view. Its read button must both send
                    // read_script for 102 and bring up a new opening.
                    Click(story, "_rewardView/_closeButton");
                    game.WaitFor(() => Game.Text(story, "_nextStoryView/_unlockMessage") != "");
                    Assert.Equal("第2話  散らかった書類", Game.Text(story, "_nextStoryView/_unlockMessage"));
                    Click(story, "_nextStoryView/_readButton");
                    game.WaitFor(() => game.Server.Requests.Any(r => r.Path == "stories/read_script" && r.Params["story_id"].ToString() == "102")
                        && Game.Find<StoryOpeningAnimationController>() != null);
                    // Story 101's own read_script request must also have been recorded earlier.
                    Assert.Contains(game.Server.Requests, r => r.Path == "stories/read_script" && r.Params["story_id"].ToString() == "101");
                }
            });
        }

        [Fact]
        public void AStoryIsReadByTapsOnItsScreen()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    OpenChapterOne(game, OpenIndex(game));
                    Click(Row<StoryListViewItem>(r => r.StoryId == 101), "_readButton");
                    game.WaitFor(() => Game.Find<StoryOpeningAnimationController>() != null);
                    Game.Find<StoryOpeningAnimationController>().OnClickedScreen();
                    var story = Game.Find<StoryController>();
                    // The player's click on the story's tap target (an EventTrigger, no Button).
                    game.WaitFor(() => Player.ConsoleCommands.Run("click StoryController/_storyView/_screenClickTarget") != null
                        && story.transform.Find("_rewardView").gameObject.activeSelf);
                    var view = story.transform.Find("_storyView").GetComponent<Stories.StoryView>();
                    Assert.Equal(new[] { "今日から生徒会の書記になりました。", "ミナ、おめでとう！", "がんばるね。" }, view.TalkLogs.Select(l => l.message));

                    // the story menu works on the story shown: its log lists what was said, its auto plays it on
                    var menu = story.transform.Find("_settingView").GetComponent<Stories.SettingView>();
                    menu.OnClickedSettingButton();
                    menu.OnClickedLogButton();
                    // The log view lists one entry per line shown, so it holds three entries after
                    // story 101.
                    Assert.Equal(3, story.transform.Find("_settingView/_logView").GetComponentInChildren<ScrollRect>().content.childCount);
                    menu.OnClickedPlayAutoButton();
                    // Starting auto from the menu must show the modal used to stop auto play.
                    Assert.True(view.transform.Find("_stopAutoModal").gameObject.activeSelf);
                }
            });
        }

        [Fact]
        public void TheOpeningShowsTheStoryTitleAndWriterAndATapStartsTheScript()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var index = OpenIndex(game);
                    OpenChapterOne(game, index);
                    Click(Row<StoryListViewItem>(r => r.StoryId == 102), "_readButton");
                    game.WaitFor(() => Game.Find<StoryOpeningAnimationController>() != null);
                    var opening = Game.Find<StoryOpeningAnimationController>();
                    // The opening card shows story 102's number, subtitle and writer line before
                    // any script runs.
                    Assert.Equal("第2話", Game.Text(opening, "_titleText"));
                    Assert.Equal("散らかった書類", Game.Text(opening, "_subTitleText"));
                    Assert.Equal("written by 青山 ユウ", Game.Text(opening, "_writerNameText"));

                    opening.OnClickedScreen();
                    // The tap removes the opening. The script's first line then becomes the first
                    // talk log entry.
                    game.WaitFor(() => Game.Find<StoryOpeningAnimationController>() == null);
                    var view = Game.Find<StoryController>().transform.Find("_storyView").GetComponent<Stories.StoryView>();
                    game.WaitFor(() => view.TalkLogs.Count > 0);
                    Assert.Equal("書類が山のよう……", view.TalkLogs[0].message);
                }
            });
        }

        [Fact]
        public void SkippingAStoryWhoseNextIsLockedReturnsToTheChapterListWithTheNextUnlocked()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var index = OpenIndex(game);
                    OpenChapterOne(game, index);
                    Click(Row<StoryListViewItem>(r => r.StoryId == 102), "_readButton");
                    game.WaitFor(() => Game.Find<StoryOpeningAnimationController>() != null);
                    Game.Find<StoryOpeningAnimationController>().OnClickedScreen();
                    var story = Game.Find<StoryController>();
                    game.WaitFor(() => story.transform.Find("_storyView").GetComponent<Stories.StoryView>().TalkLogs.Count > 0);
                    // Skipping still shows the reward. Closing it leaves the story, because the
                    // next story was locked, and returns to the chapter-one list, where 103 now
                    // appears.
                    story.OnClickedSkipButton();
                    Click(story, "_rewardView/_closeButton");

                    game.WaitFor(() => Game.Find<StoryController>() == null && Row<StoryListViewItem>(r => r.StoryId == 103) != null);
                    Assert.Equal("第1章 春の生徒会", Game.Text(Game.Find<StoryIndexController>(), "_storyListView/_title"));
                    Assert.Contains(103, ((List<object>)game.Server.State.Player["unlocked_story_ids"]).Select(Convert.ToInt32));
                    // The chapter stories are fetched twice: once when the chapter opens and again
                    // on the return, which is how 103's row appears.
                    Assert.Equal(2, game.Server.Requests.Count(r => r.Path == "stories/get_chapter_stories"));
                }
            });
        }

        [Fact]
        public void TheTitlesOpeningButtonPlaysTheMovieAndReturnsToTheTitle()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var log = new StringWriter();
                    var console = Console.Out;
                    // Console output is redirected to a StringWriter so the movie call's log line
                    // can be checked.
                    Console.SetOut(log);
                    try
                    {
                        game.Title().OnClickedOpeningButton();
                        game.WaitFor(() => Game.Find<PlayMovieController>() != null);
                        game.WaitFor(() => Game.Find<PlayMovieController>() == null && Game.Find<Titles.TopView>() != null);
                    }
                    finally
                    {
                        // The console is restored in finally, so a failed wait doesn't leave later
                        // output going into this writer.
                        Console.SetOut(console);
                    }
                    // The log must show a full-screen play of op.mp4 that input can cancel.
                    Assert.Contains("Handheld.PlayFullScreenMovie: op.mp4 (CancelOnInput)", log.ToString());
                }
            });
        }

        [Fact]
        public void ALockedSubStoryOpensItsDetailAndATicketUnlocksAndReadsIt()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var index = OpenIndex(game);
                    Click(index, "_topView/_subStoryButton");
                    game.WaitFor(() => Row<PeriodTypeListViewItem>(r => true) != null);
                    Row<PeriodTypeListViewItem>(r => true).GetComponent<Button>().onClick.Invoke();
                    game.WaitFor(() => Row<ChapterListViewItem>(r => Game.Text(r, "_title") == "放課後の約束") != null);
                    Row<ChapterListViewItem>(r => Game.Text(r, "_title") == "放課後の約束").GetComponent<Button>().onClick.Invoke();
                    game.WaitFor(() => Row<StoryListViewItem>(r => r.StoryId == 212) != null);

                    Click(Row<StoryListViewItem>(r => r.StoryId == 212), "_readButton");
                    // For locked story 212, the detail view's button text is the unlock label and
                    // not a read label.
                    game.WaitFor(() => Game.Text(index, "_storyDetailView/_buttonText") == "解放する");
                    Assert.Equal("放課後の約束  後編", Game.Text(index, "_storyDetailView/_storyName"));
                    Click(index, "_storyDetailView/_readOrUnlockButton");
                    // Read-or-unlock opens the unlock conditions, which show one unlock item held.
                    // Using it asks for confirmation first.
                    Assert.Equal("1個", Game.Text(index, "_unlockConditionView/_unlockItemView/_itemAmount"));
                    Click(index, "_unlockConditionView/_unlockItemView/_useButton");
                    game.WaitFor(() => Game.Dialog() != null);
                    Game.Dialog().OnClickedSubmitButton();

                    game.WaitFor(() => game.Server.Requests.Any(r => r.Path == "stories/read_script" && r.Params["story_id"].ToString() == "212"));
                    // After confirmation the item amount drops to 0. The unlock request must name
                    // item 4, and story 212's read_script must be sent.
                    Assert.Equal(0, (int)((Dictionary<string, object>)game.Server.State.Player["story_unlock_user_item"])["amount"]);
                    Assert.Contains(game.Server.Requests, r => r.Path == "stories/unlock_sub_story_by_item" && r.Params["item_id"].ToString() == "4");
                }
            });
        }
    }
}
