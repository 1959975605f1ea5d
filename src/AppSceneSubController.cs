/*
 * Base class for sub-scenes: it plays no background music, and its back button removes the
 * controller itself through AppApplication.
 */
using GameKit;
using UnityEngine;

namespace Lorderix
{
    public abstract class AppSceneSubController : AppSceneController
    {
        override protected BgmType BGM { get { return BgmType.None; } }

        public override void OnClickedBackButton()
        {
            AppApplication.RemoveController(this);
        }
    }
}
