/*
 * Shows the stories passed to it through one of three views. On back, or when there is nothing to
 * show, it runs the completion action and removes itself.
 */
using System;
using System.Collections.Generic;
using GameKit;
using Lorderix.Stories;
using UnityEngine;

namespace Lorderix
{
	public class UnlockedStoryController : AppSceneSubController
	{
		public static string SceneName
		{
			get { return "UnlockedStory"; }
		}

		/// <summary>
		/// The single-story overload wraps the story in a one-element list. Its onComplete ends up
		/// under the same "on_complete" key as the list overload's completion.
		/// </summary>
		public static ControllerParameter GenerateParameter(Story story, Action readNextStory, Action onComplete)
		{
			return GenerateParameter(new List<Story> { story }, readNextStory, onComplete);
		}
		public static ControllerParameter GenerateParameter(List<Story> stories, Action readNextStory = null, Action completion = null)
		{
			var controllerParameter = new ControllerParameter();
			controllerParameter["stories"] = stories;
			controllerParameter["read_next_story"] = readNextStory;
			controllerParameter["on_complete"] = completion;
			return controllerParameter;
		}

		[SerializeField]
		private UnlockedStoryView _unlockedStoryView;
		[SerializeField]
		private UnlockedStoriesView _unlockedStoriesView;
		[SerializeField]
		private UnlockedStorySelectReadView _unlockedStorySelectReadView;
		private Action _onComplete;

		protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
		{
			_onComplete = controllerParameter.GetValue<Action>("on_complete");

			var stories = controllerParameter.GetList<Story>("stories");
			// With a null or empty list, the transition is completed first and the controller then
			// closes at once, running the completion action.
			if (stories == null || stories.Count == 0)
			{
				completion(ControllerTransitionStatus.Completed);
				Close();
				return;
			}

			// Two or more stories use the list view. A single story uses the select-read view when
			// a read-next action is given, and the plain view otherwise; every view's back action
			// closes the controller.
			if (stories.Count > 1)
			{
				_unlockedStoriesView.Show(stories, OnClickedBackButton);
			}
			else
			{
				var story = stories[0];
				var readNextStory = controllerParameter.GetValue<Action>("read_next_story");
				if (readNextStory != null)
				{
					_unlockedStorySelectReadView.Show(story, readNextStory, OnClickedBackButton);
				}
				else
				{
					_unlockedStoryView.Show(story, OnClickedBackButton);
				}
			}

			completion(ControllerTransitionStatus.Completed);
		}

		private void Close()
		{
			if (_onComplete != null)
			{
				_onComplete();
			}

			AppApplication.RemoveController(this);
		}

		public override void OnClickedBackButton()
		{
			Close();
		}
	}
}
