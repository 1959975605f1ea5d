/*
 * Slides the background sideways to follow the character. MoveCharacter eases a value between two
 * normalized positions. A coroutine maps each eased value to a world X through the Live2D layer
 * until the easing completes.
 */
using System.Collections;
using GameKit;
using UnityEngine;

namespace Lorderix.Mypages
{
	/// <summary>
	/// 背景
	/// </summary>
	public class BackgroundLayer : MonoBehaviour {
		/// <summary>
		/// カメラ振りを相対移動させるためのLive2DのLayer
		/// </summary>
		[SerializeField] Live2dLayer _live2dLayer;
		/// <summary>
		/// 背景オブジェクト
		/// </summary>
		[SerializeField] GameObject _background;

		TimeEasingValue _easing = new TimeEasingValue(TimeEasingValue.TimeType.DefaultTime);

		/// <summary>
		/// キャラクターの移動に合わせて背景をスライド
		/// </summary>
		/// <param name="fromNormalizedPosition">-1.0f ～ 1.0f</param>
		/// <param name="toNormalizedPosition">-1.0f ～ 1.0f</param>
		/// <param name="duration"></param>
		public void MoveCharacter(float fromNormalizedPosition, float toNormalizedPosition, float duration = 0.2f)
		{
			_easing.EasingFunction = EasingUtil.easeInOutCirc;
			_easing.Ease(fromNormalizedPosition, toNormalizedPosition, duration);
			StartCoroutine(UpdatePosition());
		}

		IEnumerator UpdatePosition()
		{
			// Y and Z are captured once, so only X changes.
			var pos = _background.transform.position;
			while(true) {
				var posX = _live2dLayer.GetPosition(_easing.Value, 0.0f).x;
				_background.transform.position = new Vector3(posX, pos.y, pos.z);
				// The final value is written before the completion check, so the last frame lands
				// on the target.
				if(_easing.Completed) {
					break;
				}
				yield return null;
			}
		}
	}
}
