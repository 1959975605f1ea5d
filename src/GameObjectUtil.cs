/*
 * Geometry and layer helpers over GameObjects and components. The FindNearestObject overloads scan
 * a collection once, skip destroyed or null entries through Unity's boolean check, compare squared
 * distances to keep the closest, and return null when nothing qualifies; some variants narrow the
 * candidates to a bounds box or to an angle around a ray. The layer helpers walk the transform
 * hierarchy depth-first, testing each layer against a bit mask.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Lorderix
{
    public static class GameObjectUtil
    {
        public static GameObject FindNearestObject(ICollection<GameObject> objects, Vector3 pos)
        {
            var distMin = float.MaxValue;
            GameObject nearest = null;
            foreach (var go in objects)
            {
                if (go)
                {
                    var vec = pos - go.transform.position;
                    // Squared distance ranks the same as distance and avoids a square root;
                    // because the comparison is strict, the first of equally near objects wins.
                    var dist = vec.sqrMagnitude;
                    if (nearest == null || distMin > dist)
                    {
                        nearest = go;
                        distMin = dist;
                    }
                }
            }
            return nearest;
        }

        public static T FindNearestObject<T>(ICollection<T> objects, Vector3 pos) where T : Component
        {
            var distMin = float.MaxValue;
            T nearest = null;
            foreach (var go in objects)
            {
                if (go)
                {
                    var vec = pos - go.transform.position;
                    var dist = vec.sqrMagnitude;
                    if (nearest == null || distMin > dist)
                    {
                        nearest = go;
                        distMin = dist;
                    }
                }
            }
            return nearest;
        }
        
        public static T FindNearestObject<T>(ICollection<T> objects, Vector3 pos, Bounds targetArea) where T : Component
        {
            var distMin = float.MaxValue;
            T nearest = null;
            foreach (var go in objects)
            {
                // Candidates whose position lies outside targetArea are skipped before any
                // distance is computed.
                if (go && targetArea.Contains(go.transform.position))
                {
                    var vec = pos - go.transform.position;
                    var dist = vec.sqrMagnitude;
                    if (nearest == null || distMin > dist)
                    {
                        nearest = go;
                        distMin = dist;
                    }
                }
            }
            return nearest;
        }

        public static T FindNearestObject<T>(ICollection<T> objects, Ray ray, float maxAngle) where T : Component
        {
            var distance = float.MaxValue;
            T nearest = null;
            foreach (var item in objects)
            {
                if (item)
                {
                    var direction = item.transform.position - ray.origin;
                    // Vector3.Angle gives degrees from 0 to 180, so with maxAngle 30 an object 20
                    // degrees off the ray is kept and one 45 degrees off is not; among the kept
                    // ones, the closest to the origin wins.
                    var angle = Vector3.Angle(ray.direction, direction);
                    if (angle <= maxAngle)
                    {
                        var d = direction.sqrMagnitude;
                        if (nearest == null || distance > d)
                        {
                            nearest = item;
                            distance = d;
                        }
                    }
                }
            }
            return nearest;
        }

        /// <summary>
        /// 指定したレイヤーに属するもっとも浅い階層のオブジェクトを取得する
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="layerMask"></param>
        /// <returns></returns>
        public static GameObject FindChildWithLayer(GameObject parent, int layerMask)
        {
            // Bit test on the layer: layer 5 shifts to 32, so it matches a mask such as 32 or 33
            // and fails 16.
            if (((1 << parent.layer) & layerMask) != 0)
            {
                return parent;
            }

            // Search is preorder: the parent first, then each child's whole subtree in sibling
            // order, returning the first match found, or null if there is none.
            foreach (Transform child in parent.transform)
            {
                var childObj = FindChildWithLayer(child.gameObject, layerMask);
                if (childObj)
                {
                    return childObj;
                }
            }

            return null;
        }

        /// <summary>
        /// 指定したレイヤーに属するオブジェクトをすべて取得する
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="layerMask"></param>
        /// <returns></returns>
        public static List<GameObject> FindChildrenWithLayer(GameObject parent, int layerMask)
        {
            var result = new List<GameObject>();
            if (((1 << parent.layer) & layerMask) != 0)
            {
                result.Add(parent);
            }

            foreach (Transform child in parent.transform)
            {
                // Results come in the same preorder, with the parent ahead of its descendants.
                result.AddRange(FindChildrenWithLayer(child.gameObject, layerMask));
            }

            return result;
        }

        /// <summary>
        /// レイヤーを再帰的に設定する
        /// </summary>
        /// <param name="self"></param>
        /// <param name="layer"></param>
        public static void SetLayerRecursively(GameObject self, int layer)
        {
            // The object itself is set too, not only its children.
            self.layer = layer;

            foreach (Transform child in self.transform)
            {
                SetLayerRecursively(child.gameObject, layer);
            }
        }
    }
}
