/*
 * Shows the take-over view and reports the transition complete at once, with no server call or
 * asset loading.
 */
using System;
using GameKit;
using Lorderix.TakeOvers;
using UnityEngine;

namespace Lorderix
{
	public class TakeOverController : AppSceneSubController
	{
		public static string SceneName
		{
			get { return "TakeOver"; }
		}

		[SerializeField]
		private TakeOverView _takeOverView;

		protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
		{
			_takeOverView.Show();
			completion(ControllerTransitionStatus.Completed);
		}
	}
}
