/*
 * Script command that shakes the background through context.Quake and completes at once.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using GameKit;

namespace Lorderix.Scripts.Commands
{
    // 背景を揺らす
    public sealed class Quake : Command
    {
        /// <summary>
        /// The script dictionary is ignored; the command takes no parameters.
        /// </summary>
        public Quake( Dictionary<string, object> src )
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
            context.Quake();

            callback();
        }

        /// <summary>
        /// True, so ScriptProcessor stops its up-front run just before this command and runs it
        /// only in the waited phase.
        /// </summary>
        public override bool BreakIfBuildingScene
        {
            get { return true; }
        }
    }
}
