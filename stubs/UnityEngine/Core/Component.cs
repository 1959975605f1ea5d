// Stand-in of UnityEngine.Component, Behaviour and MonoBehaviour (engine stand-in): lookups go to the GameObject; coroutines run on the frame loop.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject _go;

        public GameObject gameObject
        {
            get { return _go; }
        }

        public Transform transform
        {
            get { return _go.transform; }
        }

        public T GetComponent<T>()
        {
            return _go.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return _go.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return _go.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return _go.GetComponentInChildren<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return _go.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return _go.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return _go.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return _go.GetComponentInParent<T>();
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;
        [NonSerialized] internal bool _awoken;
        [NonSerialized] internal bool _onEnabled;
        [NonSerialized] internal bool _started;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                if (!ReferenceEquals(_go, null))
                {
                    Engine.UpdateActivation(_go);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return _onEnabled; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Only this IEnumerator form exists here; Unity's MonoBehaviour can also start and stop a
        /// coroutine by method name and stop one by its IEnumerator.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (_destroyed || !_go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Coroutines.Stop(routine);
        }

        public void StopAllCoroutines()
        {
            Coroutines.StopAll(this);
        }
    }
}
