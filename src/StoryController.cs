/*
 * Plays a story scene: a story arrives either by id and is fetched from the server, or as inline
 * script JSON, and its commands are stepped through on the story view after an opening animation.
 * onWillAppear fills the shared fields (commands, reward contents, writer, next story, return
 * target), and onAppear relies on them, so it must run after onWillAppear completes. When the
 * script ends or is skipped, FinishScript shows the first reward if there is one.
 * OnFinishedRewardView then either returns to the stored controller, offers the next story, or
 * offers to unlock it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameKit;
using Lorderix.API;
using Lorderix.API.Stories;
using Lorderix.Scripts;
using Lorderix.Scripts.Commands;
using Lorderix.Stories;
using Lorderix.Structures;
using UnityEngine;

namespace Lorderix
{
	public class StoryController : AppSceneController
	{
		public static string SceneName
		{
			get { return "Story"; }
		}

		protected override BgmType BGM
		{
			get { return BgmType.StoryNormal; }
		}

		[SerializeField]
		private StoryView _storyView;

		[SerializeField]
		private UnlockStoryView _unlockStoryView;

		[SerializeField]
		private RewardView _rewardView;

		[SerializeField]
		private NextStoryView _nextStoryView;

		[SerializeField]
		private SettingView _settingView;

		private List<Command> _scriptCommands;
		private List<ViewContent> _viewContents;
		private Type _nextControllerType;
		private ControllerParameter _nextControllerParameter;
		private Dictionary<Story, StoryIndices.Status> _storyStatusMap;
		private Story _nextStory;
		private StoryType _storyType;
		private string _storyTitle;
		private string _storySubTitle;
		private string _writerName;
		private Coroutine _processScriptCoroutine;

		/// <summary>
		/// Builds the server-backed parameter; the status map and order let onWillAppear pick the
		/// next story, and the next controller type is stored as its full name, which onWillAppear
		/// turns back into a Type with Type.GetType.
		/// </summary>
		public static ControllerParameter GenerateParameter(Story story, Dictionary<Story, StoryIndices.Status> storyStatusMap, Type nextControlType, Dictionary<string, object> nextControllerParameter)
		{
			var param = new ControllerParameter();
			param["story_id"] = story.Id;
			param["story_type_id"] = story.TypeId;
			param["story_title"] = story.Title;
			param["story_sub_title"] = story.SubTitle;
			param["story_order"] = story.OrderNum;
			param["story_status_map"] = storyStatusMap;
			param["next_controller_type"] = nextControlType.FullName;
			param["next_controller_parameter"] = nextControllerParameter;
			return param;
		}

		/// <summary>
		/// Builds the inline-script parameter; it has no story_id, so onWillAppear parses
		/// script_json, and no story_type_id, so the type defaults to 1.
		/// </summary>
		public static ControllerParameter GenerateParameter(string scriptJson, Type nextControlType, ControllerParameter nextControllerParameter, string storyTitle = "", string storySubTitle = "", string writer_name = "")
		{
			var param = new ControllerParameter();
			param["script_json"] = scriptJson;
			param["next_controller_type"] = nextControlType.FullName;
			param["next_controller_parameter"] = nextControllerParameter;
			param["story_title"] = storyTitle;
			param["story_sub_title"] = storySubTitle;
			param["writer_name"] = writer_name;
			return param;
		}

		protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
		{
			// A null parameter falls back to loading story 10 and returning to
			// StoryIndexController.
			if (controllerParameter == null)
			{
				controllerParameter = new ControllerParameter();
				controllerParameter.Add("story_id", 10);
				controllerParameter.Add("next_controller_type", typeof (StoryIndexController).FullName);
				controllerParameter.Add("next_controller_parameter", new ControllerParameter());
			}

			_storyStatusMap = controllerParameter.GetValue<Dictionary<Story, StoryIndices.Status>>("story_status_map", null);
			_nextControllerType = Type.GetType(controllerParameter.GetValue<string>("next_controller_type"));
			_nextControllerParameter = controllerParameter.GetValue<ControllerParameter>("next_controller_parameter");
			_storyType = (StoryType)controllerParameter.GetValue<int>("story_type_id", 1);
			_storyTitle = controllerParameter.GetValue("story_title", string.Empty);
			_storySubTitle = controllerParameter.GetValue("story_sub_title", string.Empty);

			if (_storyStatusMap != null)
			{
				var orderNum = controllerParameter.GetValue<int>("story_order");
				var tmpStories = _storyStatusMap.Keys.ToList();
				// The next story is the one with the lowest OrderNum strictly above the current
				// one; with orders 1, 3, 5 and current 3 it is 5, and with current 5 it is null.
				_nextStory = tmpStories.Where(a => orderNum < a.OrderNum).OrderBy(a => a.OrderNum).FirstOrDefault();
			}
			else
			{
				_storyStatusMap = null;
				_nextStory = null;
			}

			// The presence of story_id chooses between loading from the server and parsing inline
			// JSON.
			if (controllerParameter.ContainsKey("story_id"))
			{
				var storyId = controllerParameter.GetValue<int>("story_id");

				var request = new ReadScriptRequest(storyId);
				CommunicateServerOnWillAppear<ReadScriptResponse>(request, response =>
					{
						// The fields are stored before completion is invoked, so onAppear sees the
						// loaded commands.
						_scriptCommands = response.ScriptCommands;
						_viewContents = response.ViewContents;
						_writerName = response.WriterName;

						if (completion != null)
						{
							completion(ControllerTransitionStatus.Completed);
						}
					}, completion
				);
			}
			else
			{
				var scriptJson = controllerParameter.GetValue<string>("script_json");
				var scriptCommands = (List<object>)MiniJSON.Json.Deserialize(scriptJson);
				// Entries for which Command.Create returns null are dropped; _viewContents is
				// never set on this path, so FinishScript skips the reward view.
				_scriptCommands = scriptCommands.Select(a => Command.Create((Dictionary<string, object>)a)).Where(a => a != null).ToList();
				_writerName = controllerParameter.GetValue("writer_name", "山田太郎");

				if (completion != null)
				{
					completion(ControllerTransitionStatus.Completed);
				}
			}
		}

		protected override void onAppear()
		{
			Hide();
			// The animation callback reads this variable when it fires, so it picks up the
			// enumerator assigned inside the sub-controller callback below.
			IEnumerator scriptRoutine = null;

			var param = StoryOpeningAnimationController.GenerateParameter(_storyType, _storyTitle, _storySubTitle, _writerName, () =>
				{
					_processScriptCoroutine = StartCoroutine(scriptRoutine);
				}
			);

			AppApplication.AddSubController<StoryOpeningAnimationController>(param, controller =>
				{

					ActionChainManager.Create().Wait(0.0f).Add(() =>
						{
							Show();
							_storyView.Show();
							Loading.SharedInstance.Show(Loading.LoadingViewType.Default);
							// First throws if the script has no SetBackground command; the
							// background is applied at once and removed so the processor does not
							// run it again.
							var sceneCommand = _scriptCommands.First(a => a.GetType() == typeof (Lorderix.Scripts.Commands.SetBackground));
							sceneCommand.Execute(_storyView, () => { });
							_scriptCommands.Remove(sceneCommand);

							scriptRoutine = ScriptProcessor.ProcessCoroutine(_storyView, _scriptCommands, FinishScriptWithWaitTime);
							// MoveNext runs the routine up to its first yield here; the same
							// enumerator is later passed to StartCoroutine to continue.
							scriptRoutine.MoveNext();
						}
					).Execute();
				}
			);
		}

		public override void OnClickedBackButton()
		{
			// チュートリアル中は戻れない
			if (UserService.SharedInstance.User.GameStatus.IsTutorial())
			{
				return;
			}

			// 現在はSettingAlert表示
			_settingView.OnClickedSettingButton();
		}

		public void OnClickedSkipButton()
		{
			// Stopping the coroutine prevents the processor's end callback from also reaching
			// FinishScript.
			StopCoroutine(_processScriptCoroutine);
			_processScriptCoroutine = null;
			
			_settingView.OnClickedCancelButton();
			FinishScript();
		}

		private void FinishScriptWithWaitTime()
		{
			// Waits one second after the last command before moving on to rewards.
			ActionChainManager.Create().Wait(1.0f).Add(() => FinishScript()).Execute();
		}

		private void FinishScript()
		{
			CommonAudioPlayer.StopVoice();

			// Only the first view content is shown; any later ones are ignored.
			if (_viewContents != null && _viewContents.Any())
			{
				_rewardView.Show(_viewContents.First(), OnFinishedRewardView);
			}
			else
			{
				OnFinishedRewardView();
			}
		}

		private void OnFinishedRewardView()
		{
			// Without a status map (inline scripts) or a later story, the scene returns directly
			// to the stored controller.
			if (_storyStatusMap == null || _nextStory == null)
			{
				AppApplication.SwitchController(_nextControllerType, _nextControllerParameter, null, null, Loading.LoadingViewType.FullScreen);
			}
			else if (_storyStatusMap[_nextStory] == StoryIndices.Status.Locked)
			{
				// A locked next story can only be offered for unlocking when its ticket is usable
				// and its start time has passed; otherwise the scene goes back to the index.
				if (!_nextStory.UsableSubstoryTicket || _nextStory.UsableSubstoryTicketBeganAt > DateTime.Now)
				{
					SwitchToStoryIndex();
					return;
				}

				var request = new GetUnlockSubStoryItemRequest();
				CommunicateServer<GetUnlockSubStoryItemResponse>(request, response =>
					{
						// The unlock offer appears only when the user holds at least one unlock
						// item.
						if (response.UnlockSubStoryUserItem.Amount > 0)
						{
							_unlockStoryView.Show(_nextStory, response.UnlockSubStoryItem, response.UnlockSubStoryUserItem.Amount, ReadNextStory, SwitchToStoryIndex);
						}
						else
						{
							SwitchToStoryIndex();
						}
					}
				);
			}
			else
			{
				_nextStoryView.Show(_nextStory.DisplayTitle, ReadNextStory, SwitchToStoryIndex);
			}
		}

		private void ReadNextStory()
		{
			var param = GenerateParameter(_nextStory, _storyStatusMap, _nextControllerType, _nextControllerParameter);
			// The scene re-enters StoryController through ReloadController, passing the original
			// return target along so a chain of stories ends where the first began.
			var reloadControllerParam = ReloadController.GenerateParameter(param, typeof(StoryController));
			AppApplication.SwitchController<ReloadController>(reloadControllerParam);
		}

		private void SwitchToStoryIndex()
		{
			AppApplication.SwitchController(_nextControllerType, _nextControllerParameter, null, null, Loading.LoadingViewType.FullScreen);
		}
	}
}
