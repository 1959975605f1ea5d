/*
 * Shared constants for camera ordering, layers, asset variants, request timeouts and quest luck.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Lorderix
{
    public static class Consts
    {
        /// <summary>
        /// Depths run from -50 for the background up to 90 for tap effects, with the loading view
        /// at 80; Unity draws higher depths later, so tap effects render above loading.
        /// </summary>
        public const float BackgroundLayerCameraDepth = -50;
        public const float FrontendLayerCameraDepth = 30;
        
        public const float MaxAnimationCameraDepth = 50;
        public const float AnimationFrontendLayerCameraDepth = 70;
        
        public const float TapEffectCameraDepth = 90;
        public static readonly int UILayer = LayerMask.NameToLayer("UI");
        public static readonly int TapEffectLayer = LayerMask.NameToLayer("TapEffect");

        /// <summary>
        /// Bits for Default, TapEffect and CameraLayer1 to 10; an undefined name makes NameToLayer
        /// return -1, and 1 &lt;&lt; -1 sets bit 31 because C# masks the shift count.
        /// </summary>
        public static readonly int CameraLayerMask =
            1 << LayerMask.NameToLayer("Default") |
            1 << LayerMask.NameToLayer("TapEffect") |
            1 << LayerMask.NameToLayer("CameraLayer1") |
            1 << LayerMask.NameToLayer("CameraLayer2") |
            1 << LayerMask.NameToLayer("CameraLayer3") |
            1 << LayerMask.NameToLayer("CameraLayer4") |
            1 << LayerMask.NameToLayer("CameraLayer5") |
            1 << LayerMask.NameToLayer("CameraLayer6") |
            1 << LayerMask.NameToLayer("CameraLayer7") |
            1 << LayerMask.NameToLayer("CameraLayer8") |
            1 << LayerMask.NameToLayer("CameraLayer9") |
            1 << LayerMask.NameToLayer("CameraLayer10");
        
        public static readonly List<string> Variants = new List<string>() { "sd", "hd" };
        public const int LoadingViewCameraDepth = 80;
        public const float RequestTimeoutSeconds = 30f;
        /// <summary>
        /// Ten seconds above the normal timeout: 30 + 10 = 40 seconds.
        /// </summary>
        public const float DownloadRequestTimeoutSeconds = RequestTimeoutSeconds + 10f;
        
        public const int QuestLuckMax = 5;
    }
}
