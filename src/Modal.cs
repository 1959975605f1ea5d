/*
 * Invisible Graphic: it emits no mesh but keeps a rect usable for raycasts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix
{
    [DisallowMultipleComponent]
    public class Modal : Graphic
    {
        protected override void OnPopulateMesh (VertexHelper vh)
        {
            vh.Clear();
        }
    }
}
