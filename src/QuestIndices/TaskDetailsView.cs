/*
 * Fills a task detail panel with three fixed slots, one for each of the first three tasks. Each
 * slot shows a description, a content description, an image and an on or off star. The view is
 * activated only after every slot is written. It needs at least three tasks; any further tasks are
 * ignored.
 */
using Lorderix.Structures;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.QuestIndices
{
	[AddComponentMenu("Scripts/Lorderix.QuestIndices/QuestIndices.TaskDetailsView")]
	public class TaskDetailsView : MonoBehaviour
	{
		[SerializeField] Text _taskName1 = null;
		[SerializeField] Text _taskName2 = null;
		[SerializeField] Text _taskName3 = null;
		[SerializeField] Text _contentName1 = null;
		[SerializeField] Text _contentName2 = null;
		[SerializeField] Text _contentName3 = null;
		[SerializeField] AsyncImageLoader _contentImage1 = null;
		[SerializeField] AsyncImageLoader _contentImage2 = null;
		[SerializeField] AsyncImageLoader _contentImage3 = null;
		[SerializeField] Image _starOn1 = null;
		[SerializeField] Image _starOn2 = null;
		[SerializeField] Image _starOn3 = null;
		[SerializeField] Image _starOff1 = null;
		[SerializeField] Image _starOff2 = null;
		[SerializeField] Image _starOff3 = null;

		public void Show(List<ViewQuestTask> tasks, UserClearedQuestStage clearedQuestStage)
		{
			// A null cleared record means nothing is completed, so all three stars show their off
			// image.
			var completedTaskIds = clearedQuestStage == null ? new List<int>() : clearedQuestStage.CompletedTaskIds;

			_taskName1.text = tasks[0].Description;
			_contentName1.text = tasks[0].ContentDescription;
			_contentImage1.RequestedAsset = tasks[0].ImageAsset;
			
			{
				// The star shows its on image only when this task's id is in the stage's completed
				// ids.
				var completed = completedTaskIds.Contains(tasks[0].QuestTask.Id);
				_starOn1.gameObject.SetActive(completed);
				_starOff1.gameObject.SetActive(!completed);
			}

			_taskName2.text = tasks[1].Description;
			_contentName2.text = tasks[1].ContentDescription;
			_contentImage2.RequestedAsset = tasks[1].ImageAsset;
			
			{
				var completed = completedTaskIds.Contains(tasks[1].QuestTask.Id);
				_starOn2.gameObject.SetActive(completed);
				_starOff2.gameObject.SetActive(!completed);
			}

			_taskName3.text = tasks[2].Description;
			_contentName3.text = tasks[2].ContentDescription;
			_contentImage3.RequestedAsset = tasks[2].ImageAsset;
			
			{
				var completed = completedTaskIds.Contains(tasks[2].QuestTask.Id);
				_starOn3.gameObject.SetActive(completed);
				_starOff3.gameObject.SetActive(!completed);
			}

			this.gameObject.SetActive(true);
		}
	}
}
