/*
 * Script command that shows a set of choices through the context and finishes only when the
 * context reports back.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using GameKit;

namespace Lorderix.Scripts.Commands
{
    public class Select : Command
    {
        public Select( Dictionary<string, object> src )
        {
            Selections = src.GetValue<Dictionary<string, object>>( "selections" );
        }

        public Dictionary<string, object> Selections { get; private set; }


        public override float LoadWeight
        {
            get { return 0f; }
        }

        public override void Ready()
        {
        }

        public override void Execute( IContext context, Action callback )
        {
            // The callback goes to the context, so ScriptProcessor keeps waiting until the
            // player's choice makes the context call it.
            context.Select( Selections, callback );
        }

        public override bool BreakIfBuildingScene
        {
            get { return true; }
        }
    }
}
