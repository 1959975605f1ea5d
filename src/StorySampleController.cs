/*
 * Lists story files from the server grouped by folder. Choosing one downloads its script and
 * switches to the story scene, passing the script and this controller's type. The grouped paths
 * are kept in a static field, so later visits show the list without another request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using GameKit;
using Lorderix.API;
using Lorderix.API.Debug;
using Lorderix.StorySamples;

namespace Lorderix
{
    public class StorySampleController
    : AppSceneController
    {
        public static string SceneName { get { return "StorySample"; } }
        protected override BgmType BGM { get { return BgmType.None; } }

		[SerializeField]
		StoryListView _listView;

		/// <summary>
		/// Maps a folder path to its file names; being static, it outlives this instance.
		/// </summary>
		static Dictionary<string, List<string>> _paths;

		public override void OnClickedBackButton()
        {
        }

        protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
        {
            if (_paths != null && _paths.Count > 0)
            {
				_listView.Show(_paths, OnClickedStoryItem);
				completion(ControllerTransitionStatus.Completed);
			}
            else
            {
				var request = new StoriesRequest();
				CommunicateServer<StoriesResponse>(request, (storiesResponse) =>
				{
					_listView.gameObject.SetActive(true);
					// Each path is split at its last '/': for "a/b/c.json" the key is "a/b" and
					// "c.json" joins its list; a path with no '/' gives LastIndexOf -1, which
					// Math.Max clamps to 0, so it goes under the empty key.
					_paths = storiesResponse.StoryFilePaths
						.GroupBy(a => a.Substring(0, Math.Max(0, a.LastIndexOf('/'))))
						.ToDictionary(a => a.Key, a => a.Select(path => Path.GetFileName(path)).ToList());
					_listView.Show(_paths, OnClickedStoryItem);
					completion(ControllerTransitionStatus.Completed);
				});
			}
        }
        
        void OnClickedStoryItem(string path)
        {
			var request = new GetStoryRequest(path);
			CommunicateServer<GetStoryResponse>(request, (response) =>
			{
				gameObject.SetActive(false);
				var param = StoryController.GenerateParameter(response.ScriptJson, typeof(StorySampleController), new ControllerParameter(), string.Empty, string.Empty, string.Empty);
                AppApplication.SwitchController<StoryController>(param);
			});
		}
    }
}
