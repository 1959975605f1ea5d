/*
 * Button handlers drive the shared GameSocial singleton: they authenticate, open the leaderboard
 * or achievement UI, and report a fixed score or progress. The asynchronous calls only log whether
 * they succeeded; the report calls take no callback. Appearing needs no data, so the transition
 * completes at once.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GameKit;
using Lorderix.API;
using Lorderix.API.Debug;

namespace Lorderix
{
    public class SocialSampleController : AppSceneController
    {
        public static string SceneName { get { return "SocialSample"; } }
        protected override BgmType BGM { get { return BgmType.None; } }

        public override void OnClickedBackButton()
        {
        }

        protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
        {
            if (completion != null)
            {
                completion(ControllerTransitionStatus.Completed);
            }
        }

        public void OnClickedSocial()
        {
            // The success flag is only logged; nothing else in this scene reads whether
            // authentication worked.
            SingletonInstance<GameSocial>.SharedInstance.AuthenticateAsync((succeeded) =>
            {
                Debug.Log("authenticate : " + succeeded);
            });
        }

        public void OnClickedOpenLeaderboard()
        {
            SingletonInstance<GameSocial>.SharedInstance.ShowLeaderboardAsync((succeeded) =>
            {
                Debug.Log("show leaderboard : " + succeeded);
            });
        }

        public void OnClickedOpenAchievement()
        {
            SingletonInstance<GameSocial>.SharedInstance.ShowAchievementAsync((succeeded) =>
            {
                Debug.Log("show achievement : " + succeeded);
            });
        }

        public void OnClickedReportLeaderboard()
        {
            // The same score, 100 as a long, is reported to two leaderboard ids one after the
            // other.
            SingletonInstance<GameSocial>.SharedInstance.ReportLeaderboard("YOUR_LEADERBOARD_ID", 100L);
            SingletonInstance<GameSocial>.SharedInstance.ReportLeaderboard("testscore", 100L);
        }

        public void OnClickedReportAchievement()
        {
            // Progress is passed as a double; 100 is sent to each of two achievement ids.
            SingletonInstance<GameSocial>.SharedInstance.ReportAchievement("YOUR_ACHIEVEMENT_ID", 100d);
            SingletonInstance<GameSocial>.SharedInstance.ReportAchievement("testachievement", 100d);
        }
    }
}
