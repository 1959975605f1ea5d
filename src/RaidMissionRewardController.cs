/*
 * Fetches raid mission reward data from the server before the scene appears, hands it to the view,
 * and removes the controller when it is cancelled.
 */
using System;
using GameKit;
using Lorderix.API.Events.RaidMissionRewards;
using Lorderix.RaidMissionRewards;
using UnityEngine;

namespace Lorderix
{
	public class RaidMissionRewardController : AppSceneSubController
	{
		public static string SceneName
		{
			get { return "RaidMissionReward"; }
		}

		[SerializeField]
		private RaidMissionRewardView _raidMissionRewardView;

		protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
		{
			var request = new IndexRequest();
			CommunicateServerOnWillAppear<IndexResponse>(request, indexResponse => {
				_raidMissionRewardView.Show(indexResponse);
				// The transition is reported complete only after the response has been shown. The
				// null check lets this controller be opened without a completion callback.
				if (completion != null) 
				{
					completion.Invoke(ControllerTransitionStatus.Completed);
				}
			}, completion);
		}

		public void OnCanceledController()
		{
			AppApplication.RemoveController(this);
		}
	}
}
