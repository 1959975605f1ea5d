using System;

namespace GameKit
{
	/// <summary>
	/// Activatorのうち、Controllerを開始してアクティブにする・押し出すを行うインターフェース
	/// </summary>
	public interface IControllerActivator
	{
		/// <summary>
		/// パラメーターを指定して新しいControllerに切り替え
		/// </summary>
		void Replace<T>(ControllerParameter controllerParameter, Action<IControllerTransitionStatus, IController> completedAction, Action<IControllerTransitionStatus> failedAction) where T : IController;

		/// <summary>
		/// Sub-Controllerを開く(BasicControllerをPushする
		/// </summary>
		void AddSub<T>(ControllerParameter controllerParameter, Action<IControllerTransitionStatus, IController> completedAction, Action<IControllerTransitionStatus> failedAction) where T : IController;

		/// <summary>
		/// controllerを閉じる
		/// Main-ControllerならControllerRootの動きによって閉じられる可能性がある
		/// </summary>
		void Remove(IController controller);
	}
}
