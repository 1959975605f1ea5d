/*
 * Script command that shows a still image. Unlike SetBackground, it waits for the texture to load
 * before reporting completion, so later commands run only after the image is set.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using GameKit;

namespace Lorderix.Scripts.Commands
{
    public class SetStillImage : Command
    {
        public SetStillImage( Dictionary<string, object> src )
        {
            var assetCode    = src.GetValue<string>( "id" );

            Asset = AssetDictionary.GetStillImageAsset( assetCode );
        }

        Asset Asset { get; set; }

        public override float LoadWeight
        {
            get { return 0.4f; }
        }

        public override void Ready()
        {
            Asset?.GetMainAssetAsync<Texture2D>();
        }

        public override void Execute( IContext context, Action callback )
        {
            // An unknown asset code completes the command at once with nothing shown.
            if ( Asset == null )
            {
                callback();
                return;
            }
            Asset.GetMainAssetAsync<Texture2D>( texture =>
                {
                    // A failed load yields no texture; the current image is then kept, but the
                    // callback still runs so the script does not stall.
                    if ( texture )
                    {
                        context.SetStillImage( texture );
                    }
                    callback();
                } );
        }

        public override bool BreakIfBuildingScene
        {
            get { return false; }
        }
    }
}
