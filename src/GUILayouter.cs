/*
 * Empty MonoBehaviour: it can be attached but adds no behaviour.
 */
using UnityEngine;

namespace Lorderix
{
    public class GUILayouter: MonoBehaviour
    {
    }
}
