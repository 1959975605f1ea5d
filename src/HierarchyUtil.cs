using System.Collections.Generic;
using UnityEngine;

namespace Lorderix
{
    public static class HierarchyUtil
    {
        /// <summary>
        /// Appends root and its descendants in hierarchy order (a parent before its children, siblings by index), which is
        /// the draw order of UI. Without includeInactive, inactive objects and their subtrees are left out.
        /// </summary>
        public static void ComputeOrderedTransforms(Transform root, ref List<Transform> result, bool includeInactive = true)
        {
            if (!includeInactive && !root.gameObject.activeSelf)
            {
                return;
            }
            result.Add(root);
            for (int i = 0; i < root.childCount; i++)
            {
                ComputeOrderedTransforms(root.GetChild(i), ref result, includeInactive);
            }
        }
    }
}
