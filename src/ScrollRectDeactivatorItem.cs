/*
 * Base for items that ScrollRectDeactivator switches on and off by position.
 */
using UnityEngine;

namespace Lorderix
{
    public abstract class ScrollRectDeactivatorItem : MonoBehaviour
    {
        public abstract void Activate();
        public abstract void Deactivate();
    }
}
