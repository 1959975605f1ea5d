using UnityEngine;

namespace GameKit {

    /// <summary>
    ///     <para>@ja Activatorが破棄を制御するController</para>
    ///     <para>@en A controller that an activator removes</para>
    /// </summary>
    public interface IController {

        void OnDisappear();

        GameObject GameObject { get; }
    }
}
