/*
 * Makes a GameObject follow one part of a SpriteStudio animation every frame. Attach adds the
 * component and calls Initialize, which finds the part by name through the controller and stores
 * the two layers and the chosen flags. In each LateUpdate, once the part and its transform exist,
 * the part's world position is projected to viewport space by the SpriteStudio layer's camera. It
 * is then unprojected by the target layer's camera, so the object lands on the same screen spot
 * even though another camera draws it. When the Scale flag is set, the part's local scale is
 * copied as well.
 */
using System;
using UnityEngine;

namespace Lorderix
{
    /// <summary>
    /// スプライトスタジオのパーツにGameObjectの動きを合わせるクラス
    /// </summary>
    public class FollowSpriteStudioPart : MonoBehaviour
    {
        SpriteStudioLayer _spriteStudioLayer;
        /// <summary>
        /// Null when partsName matched no part, because Controller.FindParts returns null for a
        /// negative part index.
        /// </summary>
        Library_SpriteStudio.Control.Parts _parts;
        Layer _layer;

        /// <summary>
        /// Bit set of FollowParameters; each flag is tested on its own in LateUpdate.
        /// </summary>
        FollowParameters _parameters;
        [Flags]
        public enum FollowParameters
        {
            Position = 1,
            Scale = 2,
        }

        /// <summary>
        /// Called only from Attach, straight after AddComponent, so the fields are set before the
        /// first LateUpdate runs.
        /// </summary>
        void Initialize( SpriteStudioLayer spriteStudioLayer, Lorderix.SpriteStudio.Controller spriteStudioController, string partsName, Layer layer, FollowParameters parameters )
        {
            _spriteStudioLayer = spriteStudioLayer;
            _parts = spriteStudioController.FindParts( partsName );
            _layer = layer;
            _parameters = parameters;
        }

        void LateUpdate()
        {
            // A part name that was not found leaves _parts null, and the object then never moves.
            if ( _parts == null )
            {
                return;
            }

            // Unity's bool conversion is false for a missing or destroyed transform, so following
            // stops without throwing.
            if ( !_parts.InstanceTransform )
            {
                return;
            }

            if ( ( _parameters & FollowParameters.Position ) != 0 )
            {
                // スプライトスタジオのカメラからみた座標を取得しておく
                Vector3 position  = _spriteStudioLayer.Camera.WorldToViewportPoint( _parts.InstanceTransform.position );
                // 取得した座標を、指定したレイヤーのカメラから見たワールド座標に変換する
                Vector3 worldPosition  = _layer.Camera.ViewportToWorldPoint( position );

                // このスクリプトがついているゲームオブジェクトを上で計算したワールド座標に移動する
                transform.position  = worldPosition;
            }

            if ( ( _parameters & FollowParameters.Scale ) != 0 )
            {
                // このスクリプトがついているゲームオブジェクトにスプライトスタジオのパーツのスケールを反映
                Vector3 scale = _parts.InstanceTransform.localScale;
                transform.localScale = new Vector3(scale.x, scale.y, scale.y);
            }
        }
    

        /// <summary>
        /// Both flags are on by default. The component goes onto the given gameObject rather than
        /// onto the spawner or the layer.
        /// </summary>
        public static void Attach( SpriteStudioLayer spriteStudioLayer, Lorderix.SpriteStudio.Controller spriteStudioController, string partsName, Layer layer, GameObject gameObject, FollowParameters parameters = FollowParameters.Position | FollowParameters.Scale )
        {
            var follow = gameObject.AddComponent<FollowSpriteStudioPart>();
            follow.Initialize( spriteStudioLayer, spriteStudioController, partsName, layer, parameters );
        }
    }
}
