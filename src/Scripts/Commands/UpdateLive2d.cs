using System;
using System.Collections.Generic;

using UnityEngine;

using GameKit;

namespace Lorderix.Scripts.Commands
{
    /// <summary>
    /// Parsed Live2D parameters. Each key is optional, and a missing key leaves the property at its
    /// default.
    /// </summary>
    public class Live2dState
    {
        public Live2dState( Dictionary<string, object> src )
        {
            if ( src.ContainsKey( "id" ) ) { Id = src.GetValue<string>( "id" ); }
            if ( src.ContainsKey( "motion" ) ) { Motion = src.GetValue<string>( "motion" ); }
            if ( src.ContainsKey( "expression" ) ) { Expression = src.GetValue<string>( "expression" ); }
            // Position is nullable, so a missing key stays null; PositionY is a plain float and
            // defaults to 0.
            if ( src.ContainsKey( "position" ) ) { Position = src.GetValue<float>( "position" ); }
            if ( src.ContainsKey( "position_y" ) ) { PositionY = src.GetValue<float>( "position_y" ); }
            // Motion and Expression are read above this line, so their values are passed to
            // CreateDefault. Reordering these steps would pass nulls instead.
            if ( src.ContainsKey( "asset_code" ) )
            {
                var assetCode  = src.GetValue<string>( "asset_code" );
                Asset = Live2dAsset.CreateDefault( assetCode, Motion, Expression );
            }
        }

        public string Id { get; set; }
        public Live2dAsset Asset { get; set; }
        public string Motion { get; set; }
        public string Expression { get; set; }
        public float? Position { get; set; }
        public float PositionY { get; set; }
    }

    // キャラクター追加
    public class UpdateLive2d : Command
    {
        public UpdateLive2d( Dictionary<string, object> src )
        {
            State = new Live2dState( src );
        }

        public Live2dState State { get; private set; }

        public override float LoadWeight
        {
            get { return 0.4f; }
        }

        public override void Ready()
        {
            // No asset_code key means no asset, and nothing is loaded.
            State.Asset?.LoadAsync( null );
        }

        public override void Execute( IContext context, Action callback )
        {
            context.UpdateLive2d( State.Id, State.Asset, State.Motion, State.Expression, State.Position, State.PositionY, callback );
        }

        public override bool BreakIfBuildingScene
        {
            get { return false; }
        }
    }
}
