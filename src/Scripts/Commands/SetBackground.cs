/*
 * Script command that sets the background texture and its display name. The asset is resolved in
 * the constructor and can be prefetched by Ready. Execute does not wait for loading to finish.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using GameKit;

namespace Lorderix.Scripts.Commands
{
    // 背景セット
    public class SetBackground : Command
    {
        public SetBackground( Dictionary<string, object> src )
        {
            var assetCode    = src.GetValue<string>( "id" );
            var timezone     = src.GetValue<string>( "timezone" );
            _displayName     = src.GetValue<string>( "display_name" );

            // The asset depends on both the id and the timezone, so the same id can resolve to
            // different images.
            Asset = AssetDictionary.GetBackgroundImage( assetCode, timezone );
        }

        Asset Asset { get; set; }
        string _displayName;

        public override float LoadWeight
        {
            // Counts 0.4 toward ScriptProcessor's prefetch budget of 1.
            get { return 0.4f; }
        }

        public override void Ready()
        {
            // Starts the load early so it may already be cached when Execute asks for it.
            Asset?.GetMainAssetAsync<Texture>();
        }

        public override void Execute( IContext context, Action callback )
        {
            Asset?.GetMainAssetAsync<Texture>( texture =>
                {
                    context.SetBackground( texture, _displayName );
                } );
            // Called before the texture arrives, so the script moves on and the background changes
            // whenever loading completes.
            callback();
        }

        public override bool BreakIfBuildingScene
        {
            get { return false; }
        }
    }
}
