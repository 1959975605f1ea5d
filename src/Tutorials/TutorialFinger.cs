/*
 * Places a tutorial pointing-finger graphic at a local position and rotates the finger child
 * toward one of eight directions. It then starts an endless linear ping-pong movement of the child
 * along local y by the given distance, using iTween.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Tutorials
{
	public class TutorialFinger : MonoBehaviour
	{
		private TutorialFingerType Type;
        private float Y;

		[SerializeField] private GameObject _finger;

		public void Initialize(TutorialFingerType _type, Vector3 _pos, float _y)
		{
			RectTransform r = GetComponent<RectTransform>();
			r.localPosition = _pos;
			this.Y = _y;
			this.Type = _type;
			// Rotation is about z in degrees: DOWN is 0, UP 180, RIGHT 90 and LEFT -90. Each
			// oblique sits halfway between its two neighbours; for example, UP_RIGHT_OBLIQUE is
			// 135, between UP 180 and RIGHT 90.
			switch (Type)
			{
				case TutorialFingerType.UP:
					_finger.transform.rotation = Quaternion.Euler(0f, 0f, 180f);
					break;

				case TutorialFingerType.DOWN:
					_finger.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
					break;

				case TutorialFingerType.RIGHT:
					_finger.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
					break;

				case TutorialFingerType.LEFT:
					_finger.transform.rotation = Quaternion.Euler(0f, 0f, -90f);
					break;

				case TutorialFingerType.UP_RIGHT_OBLIQUE:
					_finger.transform.rotation = Quaternion.Euler(0f, 0f, 135f);

					break;

				case TutorialFingerType.UP_LEFT_OBLIQUE:
					_finger.transform.rotation = Quaternion.Euler(0f, 0f, -135f);
					break;

				case TutorialFingerType.DOWN_RIGHT_OBLIQUE:
					_finger.transform.rotation = Quaternion.Euler(0f, 0f, 45f);
					break;

				case TutorialFingerType.DOWN_LEFT_OBLIQUE:
					_finger.transform.rotation = Quaternion.Euler(0f, 0f, -45f);
					break;
				// Any unlisted type keeps the DOWN orientation.
				default:
					_finger.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
					break;
			}
			// Each pass over y units takes 0.5 seconds, then the movement reverses and repeats
			// without end.
			Hashtable HashRocking = new Hashtable();
			HashRocking.Add("islocal", true);
			HashRocking.Add("easeType", iTween.EaseType.linear);
			HashRocking.Add("loopType", iTween.LoopType.pingPong);
			HashRocking.Add("time", 0.5f);
			HashRocking.Add("y", Y);
			iTween.MoveBy(_finger, HashRocking);


		}

	}

}
