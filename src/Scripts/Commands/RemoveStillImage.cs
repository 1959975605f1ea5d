/*
 * Script command that clears the still image by passing null to the context, then completes at
 * once.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using GameKit;

namespace Lorderix.Scripts.Commands
{
    // 一枚絵除去
    public class RemoveStillImage : Command
    {
        public RemoveStillImage( Dictionary<string, object> src )
        {
        }

        public override float LoadWeight
        {
            get { return 0f; }
        }

        public override void Ready()
        {
        }

        public override void Execute( IContext context, Action callback )
        {
            // Null is the value that clears the image; SetStillImage only ever passes a loaded
            // texture.
            context.SetStillImage( null );

            callback();
        }

        public override bool BreakIfBuildingScene
        {
            get { return false; }
        }
    }
}
