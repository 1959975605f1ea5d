// Stand-in for Google Play Games (GooglePlayGames, .BasicApi, .BasicApi.SavedGame): a local player, saved games, the
// reported scores and achievement progress kept in memory; the platform's own screens are logged (Debug.Log).
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
    public class PlayGamesLocalUser
    {
        public string id { get; internal set; }
        public bool authenticated { get; internal set; }
    }

    /// <summary>
    /// Authenticate signs in the local player at once. The saved games need a signed-in player;
    /// otherwise they answer AuthenticationError.
    /// </summary>
    public class PlayGamesPlatform
    {
        static PlayGamesPlatform _instance;

        public static PlayGamesPlatform Instance
        {
            get { return _instance ?? (_instance = new PlayGamesPlatform()); }
        }

        /// <summary>
        /// A fixed id, set even before sign-in; the real one is the signed-in account's id.
        /// </summary>
        public PlayGamesLocalUser localUser { get; } = new PlayGamesLocalUser { id = "local-player" };

        public ISavedGameClient SavedGame { get; }

        /// <summary>The score last reported per leaderboard id, while signed in.</summary>
        public Dictionary<string, long> Scores { get; } = new Dictionary<string, long>();
        /// <summary>The progress last reported per achievement id, while signed in.</summary>
        public Dictionary<string, double> Achievements { get; } = new Dictionary<string, double>();

        PlayGamesPlatform()
        {
            SavedGame = new MemorySavedGameClient(this);
        }

        /// <summary>
        /// Never fails: the callback always gets true at once, with no sign-in screen, unlike the
        /// real platform.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            localUser.authenticated = true;
            if (callback != null)
            {
                callback(true);
            }
        }

        public bool IsAuthenticated()
        {
            return localUser.authenticated;
        }

        public void ShowLeaderboardUI()
        {
            UnityEngine.Debug.Log("PlayGamesPlatform.ShowLeaderboardUI: " + string.Join(", ", Scores.Select(s => s.Key + "=" + s.Value)));
        }

        public void ShowAchievementsUI()
        {
            UnityEngine.Debug.Log("PlayGamesPlatform.ShowAchievementsUI: " + string.Join(", ", Achievements.Select(a => a.Key + "=" + a.Value)));
        }

        public void ReportScore(long score, string leaderboardId, Action<bool> callback)
        {
            if (IsAuthenticated())
            {
                Scores[leaderboardId] = score;
                UnityEngine.Debug.Log("PlayGamesPlatform.ReportScore: " + leaderboardId + "=" + score);
            }
            if (callback != null)
            {
                callback(IsAuthenticated());
            }
        }

        public void ReportProgress(string achievementId, double progress, Action<bool> callback)
        {
            if (IsAuthenticated())
            {
                Achievements[achievementId] = progress;
                UnityEngine.Debug.Log("PlayGamesPlatform.ReportProgress: " + achievementId + "=" + progress);
            }
            if (callback != null)
            {
                callback(IsAuthenticated());
            }
        }

        /// <summary>The signed-in player's address; empty when signed out.</summary>
        public string GetUserEmail()
        {
            return IsAuthenticated() ? localUser.id + "@localhost" : string.Empty;
        }
    }

    class MemorySavedGameClient : ISavedGameClient
    {
        readonly PlayGamesPlatform _platform;
        readonly Dictionary<string, MemorySavedGame> _games = new Dictionary<string, MemorySavedGame>();

        public MemorySavedGameClient(PlayGamesPlatform platform)
        {
            _platform = platform;
        }

        /// <summary>
        /// Ignores source and resolutionStrategy, since each filename has one in-memory copy; the
        /// callback runs at once, inside the call, where the real client answers later.
        /// </summary>
        public void OpenWithAutomaticConflictResolution(string filename, BasicApi.DataSource source,
            ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
        {
            if (!_platform.IsAuthenticated())
            {
                completedCallback(SavedGameRequestStatus.AuthenticationError, null);
                return;
            }
            MemorySavedGame game;
            if (!_games.TryGetValue(filename, out game))
            {
                game = new MemorySavedGame { Filename = filename, Data = new byte[0] };
                _games[filename] = game;
            }
            game.IsOpen = true;
            completedCallback(SavedGameRequestStatus.Success, game);
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            var game = metadata as MemorySavedGame;
            if (game == null || !game.IsOpen)
            {
                completedCallback(SavedGameRequestStatus.BadInputError, null);
                return;
            }
            completedCallback(SavedGameRequestStatus.Success, (byte[])game.Data.Clone());
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            var game = metadata as MemorySavedGame;
            if (game == null || !game.IsOpen || updatedBinaryData == null)
            {
                callback(SavedGameRequestStatus.BadInputError, null);
                return;
            }
            game.Data = (byte[])updatedBinaryData.Clone();
            // Only the description is applied; the real update can also carry played time and a
            // cover image.
            if (updateForMetadata.IsDescriptionUpdated)
            {
                game.Description = updateForMetadata.UpdatedDescription;
            }
            game.IsOpen = false;
            callback(SavedGameRequestStatus.Success, game);
        }
    }

    class MemorySavedGame : ISavedGameMetadata
    {
        public bool IsOpen { get; set; }
        public string Filename { get; set; }
        public string Description { get; set; }
        public byte[] Data;
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum DataSource
    {
        ReadCacheOrNetwork,
        ReadNetworkOnly,
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Lacks the real enum's timeout and internal error statuses.
    /// </summary>
    public enum SavedGameRequestStatus
    {
        Success = 1,
        AuthenticationError = -3,
        BadInputError = -4,
    }

    /// <summary>
    /// The real enum has more strategies than this one.
    /// </summary>
    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime,
    }

    /// <summary>
    /// Empty here; the real interface exposes the filename, description, open state and times.
    /// </summary>
    public interface ISavedGameMetadata
    {
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, GooglePlayGames.BasicApi.DataSource source,
            ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);

        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);

        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }

    public struct SavedGameMetadataUpdate
    {
        public bool IsDescriptionUpdated { get; private set; }
        public string UpdatedDescription { get; private set; }

        public class Builder
        {
            string _description;
            bool _descriptionUpdated;

            public Builder WithUpdatedDescription(string description)
            {
                _description = description;
                _descriptionUpdated = true;
                return this;
            }

            public SavedGameMetadataUpdate Build()
            {
                return new SavedGameMetadataUpdate { IsDescriptionUpdated = _descriptionUpdated, UpdatedDescription = _description };
            }
        }
    }
}
