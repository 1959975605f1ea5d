using System;
using GooglePlayGames;

namespace Lorderix
{
    /// <summary>
    /// The platform's game service (Google Play Games): sign-in, leaderboards and achievements.
    /// The Show methods sign in first when needed and report whether the player is signed in.
    /// </summary>
    public class GameSocial
    {
        public void AuthenticateAsync(Action<bool> completion)
        {
            if (PlayGamesPlatform.Instance.IsAuthenticated())
            {
                completion(true);
                return;
            }
            PlayGamesPlatform.Instance.Authenticate(completion);
        }

        public void ShowLeaderboardAsync(Action<bool> completion)
        {
            AuthenticateAsync(succeeded =>
            {
                if (succeeded)
                {
                    PlayGamesPlatform.Instance.ShowLeaderboardUI();
                }
                completion(succeeded);
            });
        }

        public void ShowAchievementAsync(Action<bool> completion)
        {
            AuthenticateAsync(succeeded =>
            {
                if (succeeded)
                {
                    PlayGamesPlatform.Instance.ShowAchievementsUI();
                }
                completion(succeeded);
            });
        }

        /// <summary>
        /// Reports only while signed in.
        /// </summary>
        public void ReportLeaderboard(string leaderboardId, long score)
        {
            if (PlayGamesPlatform.Instance.IsAuthenticated())
            {
                PlayGamesPlatform.Instance.ReportScore(score, leaderboardId, null);
            }
        }

        /// <summary>
        /// Reports only while signed in; progress runs from 0 to 100.
        /// </summary>
        public void ReportAchievement(string achievementId, double progress)
        {
            if (PlayGamesPlatform.Instance.IsAuthenticated())
            {
                PlayGamesPlatform.Instance.ReportProgress(achievementId, progress, null);
            }
        }
    }
}
