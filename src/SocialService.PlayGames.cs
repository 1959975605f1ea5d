/*
 * Stores and loads one save file in Google Play Games saved games and fetches the signed-in
 * player's email, behind a lazily created instance. Save and load both open the file first, using
 * network-only reads and longest-playtime conflict resolution, and then commit or read bytes. Each
 * status is passed to the caller's callback, even on failure. The email fetch polls the platform
 * once per coroutine step for up to 30 seconds and then reports whatever it holds.
 */
using System;
using System.Collections;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

namespace Lorderix
{
    public class PlayGames
    {
        /// <summary>
        /// Every save and load targets this one file name, so all data shares a single slot.
        /// </summary>
        private const string SaveDataFileName = "lorderix2.playgames.save";
        private const double GetUserEmailTimeOut = 30d;

        public PlayGames() { }

        private static PlayGames _instance = null;

        public static PlayGames Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new PlayGames();

                return _instance;
            }
        }

        private void OpenSavedGame(Action<SavedGameRequestStatus, ISavedGameMetadata> complete)
        {
            var savedGameClient = PlayGamesPlatform.Instance.SavedGame;

            savedGameClient.OpenWithAutomaticConflictResolution
            (SaveDataFileName, GooglePlayGames.BasicApi.DataSource.ReadNetworkOnly, ConflictResolutionStrategy.UseLongestPlaytime,
                (SavedGameRequestStatus status, ISavedGameMetadata metaData) =>
                {
                    // Failures are logged but still forwarded, leaving callers to check the
                    // status.
                    if (status != SavedGameRequestStatus.Success)
                        Debug.LogError("Error: Not open PlayGames data");

                    if (complete != null)
                        complete(status, metaData);
                }
            );
        }

        public void SaveGameData(byte[] savedData, Action<SavedGameRequestStatus> complete)
        {
            OpenSavedGame((status1, metadata1) =>
            {
                if (status1 != SavedGameRequestStatus.Success)
                {
                    if (complete != null)
                        complete(status1);

                    return;
                }

                // The builder gets no settings, so the update carries only the new bytes.
                var updateBuilder = new SavedGameMetadataUpdate.Builder();

                var update = updateBuilder.Build();
                PlayGamesPlatform.Instance.SavedGame.CommitUpdate(metadata1, update, savedData,
                    (SavedGameRequestStatus status2, ISavedGameMetadata metaData2) =>
                    {
                        if (status2 != SavedGameRequestStatus.Success)
                            Debug.LogError("Error: Not Save PlayGames data");

                        if (complete != null)
                            complete(status2);
                    }
                );
            });
        }

        public void LoadGameData(Action<SavedGameRequestStatus, byte[]> complete)
        {
            OpenSavedGame((status1, metadata1) =>
            {
                if (status1 != SavedGameRequestStatus.Success)
                {
                    if (complete != null)
                        complete(status1, new byte[0]);

                    return;
                }

                PlayGamesPlatform.Instance.SavedGame.ReadBinaryData(metadata1,
                    (SavedGameRequestStatus status2, byte[] byteData) =>
                    {
                        if (status2 != SavedGameRequestStatus.Success)
                            Debug.LogError("Error: Not Load PlayGames data");

                        if (complete != null)
                            complete(status2, byteData);
                    }
                );
            });
        }

        /// <summary>
        /// Cached across calls: once it is non-empty, later fetches skip polling and report it at
        /// once.
        /// </summary>
        private string _userEmail;

        /// <summary>
        /// Only one pending callback is held, so a second call before the first finishes replaces
        /// it.
        /// </summary>
        Action<string> _getUserEmailComplete;

        public void GetUserEmail(Action<string> complete)
        {
            if (!PlayGamesPlatform.Instance.IsAuthenticated())
            {
                // Unauthenticated callers get an empty string at once, and nothing is polled.
                if (complete != null)
                    complete(string.Empty);
                return;
            }

            _getUserEmailComplete = complete;

            GameKit.AsyncTaskRunner.RunMainThreadCoroutine(GetUserEmailCoroutine(), GetUserEmailConplete);
        }

        IEnumerator GetUserEmailCoroutine()
        {
            var start = DateTime.Now;
            var timeout = TimeSpan.FromSeconds(GetUserEmailTimeOut);
            // If the email arrives on the third step, the loop ends there; if none arrives within
            // 30 seconds, _userEmail keeps its last value, which may be null or empty.
            while (string.IsNullOrEmpty(_userEmail) && DateTime.Now - start < timeout)
            {
                _userEmail = PlayGamesPlatform.Instance.GetUserEmail();
                yield return null;
            }
        }

        void GetUserEmailConplete()
        {
            if (_getUserEmailComplete != null)
                _getUserEmailComplete(_userEmail);
        }
    }
}
