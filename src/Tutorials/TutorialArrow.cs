/*
 * Places and turns a tutorial arrow. Initialize moves it to the given local position, exposes the
 * type and callback through read-only properties, and rotates it about z by an angle chosen from
 * the type.
 */
using System;
using UnityEngine;
namespace Lorderix.Tutorials
{
    /// <summary>
    /// チュートリアル用の矢印
    /// </summary>
    public class TutorialArrow : MonoBehaviour
    {
        public TutorialArrowType Type { get; private set; }
        public System.Action Callback { get; private set; }
        public void Initialize(TutorialArrowType _type, Vector3 _pos, System.Action _callback)
        {
            // The object must have a RectTransform, because localPosition is set on it directly.
            var rt = GetComponent<RectTransform>();
            rt.localPosition = _pos;
            Type = _type;
            Callback = _callback;

            // The eight types are set 45 degrees apart: UP 135, RIGHT 45, DOWN -45 and LEFT -135,
            // with the oblique types at 90, 180, 0 and -90.
            switch (Type)
            {
                case TutorialArrowType.UP:
                    transform.rotation = Quaternion.Euler(0, 0, 135);
                    break;
                case TutorialArrowType.DOWN:
                    transform.rotation = Quaternion.Euler(0, 0, -45);
                    break;
                case TutorialArrowType.RIGHT:
                    transform.rotation = Quaternion.Euler(0, 0, 45);
                    break;
                case TutorialArrowType.LEFT:
                    transform.rotation = Quaternion.Euler(0, 0, -135);
                    break;
                case TutorialArrowType.UP_RIGHT_OBLIQUE:
                    transform.rotation = Quaternion.Euler(0, 0, 90);
                    break;
                case TutorialArrowType.UP_LEFT_OBLIQUE:
                    transform.rotation = Quaternion.Euler(0, 0, 180);
                    break;
                case TutorialArrowType.DOWN_RIGHT_OBLIQUE:
                    transform.rotation = Quaternion.Euler(0, 0, 0);
                    break;
                case TutorialArrowType.DOWN_LEFT_OBLIQUE:
                    transform.rotation = Quaternion.Euler(0, 0, -90);
                    break;
                // An unlisted type gets no rotation, the same as DOWN_RIGHT_OBLIQUE.
                default:
                    transform.rotation = Quaternion.Euler(0, 0, 0);
                    break;
            }
        }
    }
}
