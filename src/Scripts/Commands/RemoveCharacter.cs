/*
 * Script command that removes the character in a given slot by sending an empty update to the
 * context, then completes at once.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using GameKit;

namespace Lorderix.Scripts.Commands
{
    // キャラクター除去
    public sealed class RemoveCharacter : Command
    {
        public RemoveCharacter( Dictionary<string, object> src )
        {
            Id = src.GetValue<string>( "id" );
        }

        public override float LoadWeight
        {
            get { return 0f; }
        }

        string Id { get; set; }

        public override void Ready()
        {
        }

        public override void Execute( IContext context, Action callback )
        {
            // Null assets with active false is the same call UpdateCharacter makes when it has no
            // body asset.
            context.UpdateCharacter( Id, null, null, null, false, null );

            callback();
        }

        /// <summary>
        /// False, so ScriptProcessor may run this command in its up-front phase before the first
        /// scene-building command.
        /// </summary>
        public override bool BreakIfBuildingScene
        {
            get { return false; }
        }
    }
}
