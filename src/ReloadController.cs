/*
 * Acts as a pass-through scene. It takes a target controller type and its parameters, stores them
 * in onWillAppear, and on appear switches to that controller, falling back to the title screen if
 * the switch does not complete.
 */
using System;
using System.Collections.Generic;
using GameKit;

namespace Lorderix
{
	// ロードControoler
	public class ReloadController : AppSceneController
	{
		// 次のControllerの型
		Type _nextControllerType;

		// 次のコントローラパラメータ
		ControllerParameter _nextControllerParameter;

		public static string SceneName
		{
			get { return "Reload"; }
		}

		protected override BgmType BGM
		{
			get { return BgmType.None; }
		}

		public static ControllerParameter GenerateParameter(Dictionary<string, object> nextControllerParameter,
		                                                    Type nextControlType)
		{
			var controllerParameter = new ControllerParameter();
			controllerParameter["next_controller_parameter"] = nextControllerParameter;
			// The type travels as its FullName string and is resolved again by Type.GetType, which
			// looks up a name that is not assembly-qualified only in the executing assembly and
			// the core library.
			controllerParameter["next_controller_type"] = nextControlType.FullName;
			return controllerParameter;
		}

		protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
		{
			_nextControllerType = Type.GetType(controllerParameter.GetValue<string>("next_controller_type"));
			_nextControllerParameter = controllerParameter.GetValue<ControllerParameter>("next_controller_parameter");

			completion(ControllerTransitionStatus.Completed);
		}

		// 表示時
		protected override void onAppear()
		{
			// 次の画面へ行く
			AppApplication.SwitchController(_nextControllerType, _nextControllerParameter, null, SwitchSceneErrorHandler);
		}

		private void SwitchSceneErrorHandler(IControllerTransitionStatus status)
		{
			// Any transition that did not complete sends the user to the title screen, and a
			// completed one needs nothing.
			if (!status.IsCompleted)
			{
				// タイトル画面へ
				AppApplication.SwitchController<TitleController>();
			}
		}
		
		public override void OnClickedBackButton()
		{
			// 何も動作しない
		}
	}
}
