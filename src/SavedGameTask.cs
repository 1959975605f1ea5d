/*
 * Reads and writes one string in a fixed-name Play Games saved game. Read and Write each store the
 * caller's callback, open the save with automatic conflict resolution, then read or commit the
 * data; every path ends by calling that callback once with this task, whose Status holds the
 * outcome. The callback lives in a single field, so a second call on the same instance before the
 * first completes replaces it.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using System;
using System.Text;

namespace Lorderix
{
    internal class SavedGameTask
    {
        private Action<SavedGameTask> taskCompletion;

        private static readonly string fileName = "lorderix2_account";

        public SavedGameRequestStatus Status;

        /// <summary>
        /// Text from the last Read, decoded as UTF-16; null when no data came back.
        /// </summary>
        public string ReadedValue;

        public bool IsSuccess { get { return this.Status == SavedGameRequestStatus.Success; } }

        public SavedGameTask()
        {
        }

        public void Read(Action<SavedGameTask> completion)
        {
            this.taskCompletion = completion;
            this.Open(delegate(ISavedGameMetadata _metaData)
            {
                ISavedGameClient savedGame = PlayGamesPlatform.Instance.SavedGame;
                savedGame.ReadBinaryData(_metaData, delegate(SavedGameRequestStatus _status, byte[] _data)
                {
                    this.Status = _status;
                    this.ReadedValue = (_data != null) ? Encoding.Unicode.GetString(_data) : null;
                    GameKit.LogUtil.DebugLog("SavedGame Read : " + this.Status);
                    this.taskCompletion(this);
                });
            });
        }

        public void Write(string value, Action<SavedGameTask> completion)
        {
            this.taskCompletion = completion;
            this.Open(delegate(ISavedGameMetadata _metaData)
            {
                ISavedGameClient savedGame = PlayGamesPlatform.Instance.SavedGame;

                SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
                // The save description is set to the local time of the write, formatted as
                // yyyyMMddHHmm.
                builder = builder.WithUpdatedDescription(DateTime.Now.ToString("yyyyMMddHHmm"));
                SavedGameMetadataUpdate updateForMetadata = builder.Build();

                // The string is stored as UTF-16 bytes, matching the decoding in Read.
                savedGame.CommitUpdate(_metaData, updateForMetadata, Encoding.Unicode.GetBytes(value), delegate(SavedGameRequestStatus _status, ISavedGameMetadata _metaData2)
                {
                    this.Status = _status;
                    GameKit.LogUtil.DebugLog("SavedGame Write : " + this.Status);
                    this.taskCompletion(this);
                });
            });
        }

        private void Open(Action<ISavedGameMetadata> completion)
        {
            // オープン
            ISavedGameClient savedGame = PlayGamesPlatform.Instance.SavedGame;
            // Cached data is used when available, and conflicting versions are resolved by keeping
            // the one with the longest playtime.
            savedGame.OpenWithAutomaticConflictResolution(SavedGameTask.fileName, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, delegate(SavedGameRequestStatus _status, ISavedGameMetadata _metaData)
            {
                this.Status = _status;

                // 結果
                if (_status == SavedGameRequestStatus.Success)
                {
                    completion(_metaData);
                }
                else
                {
                    // On a failed open the read or write never runs; the callback gets the open's
                    // failure Status directly.
                    this.taskCompletion(this);
                }
            });
        }
    }
}
