/*
 * Script command for touching parts of a character's face. The parts dictionary is passed to the
 * context, and the script waits until the context reports back.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using GameKit;

namespace Lorderix.Scripts.Commands
{
    // 顔面タッチ
    public class Touch : Command
    {
        public Touch( Dictionary<string, object> src )
        {
            // Passed through to the context unchanged; this class does not read its contents.
            Parts = src.GetValue<Dictionary<string, object>>( "parts" );
        }

        public Dictionary<string, object> Parts { get; private set; }

        public override float LoadWeight
        {
            get { return 0f; }
        }

        public override void Ready()
        {
        }

        public override void Execute( IContext context, Action callback )
        {
            // The callback goes to the context, so the script waits until the touch interaction
            // ends.
            context.Touch( Parts, callback );
        }

        public override bool BreakIfBuildingScene
        {
            get { return true; }
        }
    }
}
