/*
 * Script command that adds, changes or removes a character in a named slot. CharacterState holds
 * the slot id, the body and expression assets, horizontal position, active flag and an optional
 * expression offset. One constructor reads a script dictionary and resolves assets through the
 * Character helpers from character, dress, pose and expression. The other takes asset codes
 * straight to AssetManager. Ready starts loading both assets. Execute sends the state to the
 * context, or sends a removal when there is no body asset, then completes at once.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using GameKit;

namespace Lorderix.Scripts.Commands
{
    public class CharacterState
    {
        /// <summary>
        /// Null until Position is set, which tells the getter whether to fall back to a value
        /// derived from Id.
        /// </summary>
        float? _position;

        public string Id { get; set; }
        public Asset Body { get; set; }
        public Asset Expression { get; set; }
        /// <summary>
        /// An explicit value always wins. Otherwise "left" gives 0, "right" gives 1, and "center"
        /// or any other id gives 0.5. For example, Id "left" with no position key gives 0.
        /// </summary>
        public float Position
        {
            get
            {
                if ( _position.HasValue )
                    return _position.Value;
        
                switch ( Id )
                {
                    case "right":
                        return 1f;

                    case "left":
                        return 0f;

                    case "center":
                        return 0.5f;

                    default:
                        return 0.5f;
                }
            }
            set
            {
                _position = value;
            }
        }
        public bool Active { get; set; }
        /// <summary>
        /// Stays null unless the script supplies an expression_position dictionary.
        /// </summary>
        public Vector2? ExpressionPosition { get; set; }
    }

    // キャラクター追加
    public class UpdateCharacter : Command
    {
        public UpdateCharacter( Dictionary<string, object> src )
        {
            State = new CharacterState();
            State.Id = src.GetValue<string>( "id" );

            var characterId = src.GetValue<string>( "character" );
            var dressId     = src.GetValue<string>( "dress" );
            var pose        = src.GetValue<string>( "pose" );
            State.Body      = Character.GetTalkBodyAsset( characterId, dressId, pose );

            // Defaults to null, so a missing or empty expression leaves Expression null and no
            // expression asset is looked up.
            var expression = src.GetValue<string>( "expression", null );
            if ( string.IsNullOrEmpty( expression ) == false )
            {
                State.Expression    = Character.GetTalkExpressionAsset( characterId, pose, expression );
            }

            // Set only when the key exists, so without it the slot id decides the position through
            // the getter's fallback.
            if ( src.ContainsKey( "position" ) )
            {
                State.Position = src.GetValue<float>( "position" );
            }

            // A missing "active" key means the character is active.
            State.Active        = src.GetValue<bool>( "active", true );

            if ( src.ContainsKey( "expression_position" ) )
            {
                var expressionPosition  = src.GetValue<Dictionary<string, object>>( "expression_position" );
                // A present but null dictionary leaves ExpressionPosition null, the same as a
                // missing key.
                if ( expressionPosition != null )
                {
                    State.ExpressionPosition = new Vector2( expressionPosition.GetValue<float>( "x" ), expressionPosition.GetValue<float>( "y" ) );
                }
            }
        }

        /// <summary>
        /// An empty asset code leaves Body null, which makes Execute remove the character. Position
        /// is always set here, so the Id-based fallback is not used.
        /// </summary>
        public UpdateCharacter( string id, string assetCode, string expressionAssetCode, float position, bool active )
        {
            State           = new CharacterState();
            {
                State.Id    = id;
            }

            if ( string.IsNullOrEmpty( assetCode ) == false )
            {
                State.Body  = SingletonInstance<AssetManager>.SharedInstance.GetAsset( assetCode );
            }
            if ( string.IsNullOrEmpty( expressionAssetCode ) == false )
            {
                State.Expression  = SingletonInstance<AssetManager>.SharedInstance.GetAsset( expressionAssetCode );
            }
            State.Position  = position;
            State.Active    = active;
        }

        public CharacterState State { get; private set; }

        public override float LoadWeight
        {
            get { return 0.4f; }
        }

        public override void Ready()
        {
            // The body loads as a Texture2D and the expression as a Sprite; an absent asset is
            // skipped.
            State.Body?.GetMainAssetAsync<Texture2D>();
            State.Expression?.GetMainAssetAsync<Sprite>();
        }

        public override void Execute( IContext context, Action callback )
        {
            // Without a body the same removal call as RemoveCharacter is made, and the other state
            // is ignored.
            if ( State.Body == null )
            {
                context.UpdateCharacter( State.Id, null, null, null, false, null );
            }
            else
            {
                context.UpdateCharacter( State.Id, State.Body, State.Expression,
                    State.Position, State.Active, State.ExpressionPosition);
            }
            // Completes at once; the context is not waited on.
            callback();
        }

        public override bool BreakIfBuildingScene
        {
            get { return false; }
        }
    }
}
