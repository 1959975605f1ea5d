/*
 * Keeps inactive GameObjects in per-name stacks behind a lazily created singleton: Push stores and
 * deactivates an object, and Pop returns the most recently pushed one that is still alive.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Lorderix
{
    public class ObjectPool
    {
        private static ObjectPool _instance = null;
        private Dictionary<string, Stack<GameObject>> _objects = new Dictionary<string, Stack<GameObject>>();

        private ObjectPool() { }

        public static ObjectPool Instance
        {
            get { return _instance ?? (_instance = new ObjectPool()); }
        }

        public void Push(string name, GameObject obj)
        {
            if (!_objects.ContainsKey(name))
                _objects.Add(name, new Stack<GameObject>());

            _objects[name].Push(obj);
            obj.SetActive(false);
        }

        public GameObject Pop(string name)
        {
            Stack<GameObject> objStack;
            if (_objects.TryGetValue(name, out objStack))
            {
                while (objStack.Count > 0)
                {
                    var obj = objStack.Pop();

                    // Unity's bool test is false for destroyed objects, so those are dropped and
                    // the search continues; the returned object is not reactivated.
                    if (!obj)
                        continue;

                    return obj;
                }
            }
            return null;
        }
    }
}
