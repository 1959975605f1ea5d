/*
 * Fills the event top screen from one IndexResponse and sends its buttons to other controllers.
 * Show picks between the running-event window and the ended-event window. It fills the badge
 * counters and the top image. It also stores the final ranking reward, the story chapter id and
 * the chapter name for later clicks. A first-half ranking reward, when present, is shown first.
 * The final reward is held back until OnClickedCloseRewardViewButton shows it. Otherwise the final
 * reward is shown at once. The button handlers only switch or add controllers, and the
 * limited-story handler depends on the chapter fields that Show set.
 */
using Lorderix.API.Event.Tops;
using Lorderix.Structures;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.EventTops
{
    [AddComponentMenu("Scripts/Lorderix.EventTops/EventTops.EventTopView")]
    public class EventTopView : MonoBehaviour
    {
        [SerializeField]
        private GameObject _nowRecordWindow;
        [SerializeField]
        private GameObject _finalRecordWindow;

        [SerializeField]
        private Text _eventEndedTime;
        [SerializeField]
        private Text _firstHalfEndedTime;

        [SerializeField]
        private Text _currentRank;
        [SerializeField]
        private Text _currentScore;
        [SerializeField]
        private Text _nextRewardScore;
        [SerializeField]
        private AsyncImageLoader _nextAchievedScoreRewardImage;
        [SerializeField]
        private Text _nextAchievedScoreRewardScore;
        [SerializeField]
        private Text _nextAchievedScoreRewardName;

        [SerializeField]
        private Text _finalRank;
        [SerializeField]
        private Text _finalScore;

        [SerializeField]
        private GameObject _missionEncounterdMark;

        [SerializeField]
        private Text _achievedRewardCount;
        [SerializeField]
        private Text _finalAchievedRewardCount;
        [SerializeField]
        private Text _eventLimitedStoryCount;

        [SerializeField]
        private AsyncImageLoader _eventTopImage;
        [SerializeField]
        private RankingRewardView _rankingRewardView;

        /// <summary>
        /// This is true while the final ranking reward is still waiting to be shown after the
        /// first-half reward is closed. It is cleared once that reward has been handed to the view.
        /// </summary>
        private bool _finalRankingRewardExists;
        private int _finalRankingRewardRank;
        private List<ViewContent> _finalRankingRewardViewContents;
        /// <summary>
        /// These are empty until Show runs, so the limited-story button reads an id of 0 and a null
        /// name if it is clicked first.
        /// </summary>
        private int _storyChapterId;
        private string _storyChapterName;

        public void Show(IndexResponse response)
        {
            // Only one of the two record windows is active at a time. The running window shows the
            // end time, current rank, score and next reward goals. The ended window shows only the
            // final rank, score and unclaimed count.
            if (!response.EventEnded)
            {
                _nowRecordWindow.SetActive(true);
                _finalRecordWindow.SetActive(false);
                // The "g" format with the ja-JP culture gives the short date plus short time. The
                // mid-point line is blank unless the event is still in its first-half chapter.
                _eventEndedTime.text = "開催期間：" + response.Event.EndedAt.ToString("g", new CultureInfo("ja-JP")) + "まで";
                _firstHalfEndedTime.text =response.InFirstHalfChapter?
                    "中間：" + response.FirstHalfChapter.EndedAt.ToString("g", new CultureInfo("ja-JP")) + "まで":string.Empty;
                _currentRank.text = GetEventRankText(response.EventRank);
                _currentScore.text = response.EventScore.ToString() + "pt";
                // A rank of 0 or less means there is no next ranking reward to aim for, so the
                // line is left blank.
                _nextRewardScore.text = response.NextRankingRewardRank > 0
                    ? response.NextRankingRewardRank + "位まであと" + response.RemainingScorePtToNextRankingReward + "pt"
                    : string.Empty;

                // With no further score reward, the image request is cleared and a "no next
                // reward" message takes the place of the name.
                if (response.NextAchievedScoreRewardContent != null)
                {
                    _nextAchievedScoreRewardImage.RequestedAsset = response.NextAchievedScoreRewardContent.ImageAsset;
                    _nextAchievedScoreRewardName.text = response.NextAchievedScoreRewardContent.DisplayName  + "×" +  response.NextAchievedScoreRewardContent.AmountWithSuffix+ "まで";
                    _nextAchievedScoreRewardScore.text = "あと" + response.RemainingScorePtToNextAchievedScoreReward + "pt";
                }
                else
                {
                    _nextAchievedScoreRewardImage.RequestedAsset = null;
                    _nextAchievedScoreRewardName.text = "次のポイント報酬はありません";
                    _nextAchievedScoreRewardScore.text = string.Empty;
                }
                var count = response.UnreceivedAchievedScoreRewardCount;
                // The counter's parent object is the badge, which is hidden at 0. Counts above 99
                // are capped in the text: a count of 150 shows as "99+", while 42 shows as "42".
                _achievedRewardCount.transform.parent.gameObject.SetActive(count > 0);
                _achievedRewardCount.text = count > 99 ? "99+" : count.ToString();
            }
            else
            {
                _nowRecordWindow.SetActive(false);
                _finalRecordWindow.SetActive(true);
                _finalRank.text = GetEventRankText(response.EventRank);
                _finalScore.text = response.EventScore.ToString() + "pt";
                var count = response.UnreceivedAchievedScoreRewardCount;
                _finalAchievedRewardCount.transform.parent.gameObject.SetActive(count > 0);
                _finalAchievedRewardCount.text = count > 99 ? "99+" : count.ToString();
            }

            var count2 = response.LimtedStoryUnlockedUnreadCount;
            _eventLimitedStoryCount.transform.parent.gameObject.SetActive(count2 > 0);
            _eventLimitedStoryCount.text = count2 > 99 ? "99+" : count2.ToString();

            _missionEncounterdMark.SetActive(response.ActiveRaidMissionExists);
            // The top image is requested only for a positive event id. Otherwise the image that
            // was already there stays.
            if (response.Event.Id > 0)
            {
                _eventTopImage.RequestedAsset = Event.GetTopImageAsset(response.Event.Id);
            }

            // These are saved before the branch below, so the close handler can show the final
            // reward after the first-half one.
            _finalRankingRewardExists = response.FinalRankingRewardExists;
            _finalRankingRewardRank = response.FinalRank;
            _finalRankingRewardViewContents = response.FinalRankingRewardViewContents;

            // The first-half reward takes priority, with the flag passed as true. The final reward
            // is then kept pending. With no first-half reward, the final reward is shown
            // immediately and the pending flag is cleared, so closing just hides the view.
            if (response.FinalFirstHalfRankingRewardExists)
            {
                _rankingRewardView.Show(response.FinalFirstHalfRank, response.FinalFirstHalfRankingRewardViewContents, true);
            }
            else if (_finalRankingRewardExists)
            {
                _rankingRewardView.Show(_finalRankingRewardRank, _finalRankingRewardViewContents,false);
                _finalRankingRewardExists = false;
            }
            _storyChapterId = response.Event.StoryChapterId;
            _storyChapterName = response.StoryChapterName;
        }

        /// <summary>
        /// A rank of 0 or below is shown as the "no rank" text, not as a number.
        /// </summary>
        private string GetEventRankText(int eventRank)
        {
            if (eventRank > 0)
            {
                return eventRank.ToString() + "位";
            }
            return "順位なし";
        }

        public void OnClickedRankingButton()
        {
            AppApplication.SwitchController<EventRankingController>();
        }

        public void OnClickedAchievedScoreRewardButton()
        {
            AppApplication.SwitchController<EventAchievedScoreRewardController>();
        }

        /// <summary>
        /// Help is added as a sub controller, while the other buttons switch controllers.
        /// </summary>
        public void OnClickedHelpButton()
        {
            AppApplication.AddSubController<EventRuleController>();
        }

        /// <summary>
        /// The story list opens on the event's chapter. EventTopController is passed as the next
        /// control type, so leaving the list leads back to this screen.
        /// </summary>
        public void OnClickedLimitedStoryButton()
        {
            var storyIndexControllerParam = new StoryIndices.ViewParameters
            {
                ChapterId = _storyChapterId,
                ChapterName = _storyChapterName,
                TopCategory = StoryIndices.TopCategory.Sub
            };
            var parameter = StoryIndexController.GenerateParameter(
                viewType: StoryIndices.ViewType.StoryList,
                viewParameters: storyIndexControllerParam,
                nextControlType: typeof(EventTopController)
            );

            AppApplication.SwitchController<StoryIndexController>(parameter);
        }

        public void OnClickedMissionIndexButton()
        {
            var parameter = RaidMissionIndexController.GenerateParameter(nextControlType:typeof(EventTopController));
            AppApplication.SwitchController<RaidMissionIndexController>(parameter);
        }

        public void OnClickedQuestStartButton()
        {
            var parameter = QuestIndexController.GenerateParameterToEventQuest();
            AppApplication.SwitchController<QuestIndexController>(parameter);
        }

        /// <summary>
        /// On the first close after a first-half reward, the view is hidden and then Show is called
        /// with the final reward, and the pending flag is cleared. The next close only hides the
        /// view.
        /// </summary>
        public void OnClickedCloseRewardViewButton()
        {
            if (_finalRankingRewardExists)
            {
                _rankingRewardView.gameObject.SetActive(false);
                _rankingRewardView.Show(_finalRankingRewardRank, _finalRankingRewardViewContents, false);
                _finalRankingRewardExists = false;
            }
            else
            {
                _rankingRewardView.gameObject.SetActive(false);
            }
        }
    }
}
