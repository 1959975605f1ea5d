/*
 * Handles the account identity used for data takeover. GetGlobalId reads an id stored through
 * SavedGameTask, creating and writing a new GUID when none is stored, and TakeOver sends an id to
 * the server. A stored preference flag records whether the account is connected.
 */
using System;
namespace Lorderix
{
	public static class GamePlatform
	{
	    private static readonly string IsGameCenterAccountConnectedKey = "IsGameCenterAccountConnectedKey";

        public enum Type
		{
			None,
			GameCenter,
			SavedGame,
		}

        public static void TakeOver(string globalId, Action completion)
	    {
            var request = new API.Settings.SynchronizeSocialTakeOverSettingRequest(globalId);
            // completion runs only once the server responds; the response content is not
            // inspected.
            AppSceneController.CommunicateServer(request, Loading.LoadingViewType.Default, (API.Settings.SynchronizeSocialTakeOverSettingResponse synchronizeResponse) =>
            {
                completion();
            });
	    }

	    public static void GetGlobalId(Action<string> completion)
	    {
            if (GetGameCenterType() == GamePlatform.Type.SavedGame)
            {
                SavedGameTask task = new SavedGameTask();
                
                task.Read((SavedGameTask _readTask) =>
                {
                    string globalId = _readTask.ReadedValue;
                    // A failed read reports null instead of creating an id, so the stored value is
                    // not overwritten here.
                    if (!_readTask.IsSuccess)
                    {
                        completion(null);
                    }
                    else if (!string.IsNullOrEmpty(globalId))
                    {
                        completion(globalId);
                    }
                    else
                    {
                        // An empty read means no id is stored yet: a fresh 36-character GUID
                        // string is written and passed on only if the write succeeds, so callers
                        // never receive an id that was not saved.
                        SavedGameTask _task = new SavedGameTask();
                        var newGlobalId = Guid.NewGuid().ToString();
                        _task.Write(newGlobalId, (SavedGameTask _writeTask) =>
                        {
                            if (_writeTask.IsSuccess)
                            {
                                completion(newGlobalId);
                            }
                            else
                            {
                                completion(null);
                            }
                        });
                    }
                });
            }
            else
            {
                completion("UNITY_EDITOR");
            }
	    }

	    public static bool IsAccountConnected()
	    {
	        // Returns true when the flag has never been set.
	        return GameKit.PrefUtil.GetBool(IsGameCenterAccountConnectedKey, true);
	    }

        public static void SetAccountConnected(bool connected)
        {
            GameKit.PrefUtil.SetBool(IsGameCenterAccountConnectedKey, connected);
        }

        public static Type GetGameCenterType()
        {
            return Type.SavedGame;
        }
	}
}
