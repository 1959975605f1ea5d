using System;
using UnityEngine;

namespace GameKit {

    /// <summary>
    ///     <para>@ja Activatorが表示・破棄を制御するController</para>
    ///     <para>@en A controller whose appearing and removal an activator drives</para>
    /// </summary>
    public interface IController {

        void OnWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion);

        void OnAppear();

        void OnDisappear();

        void OnCancelWillAppear();

        GameObject GameObject { get; }
    }
}
