// Stand-in of UnityEngine.GameObject (engine stand-in): components, activity, scene; a placeholder adds what it is asked for.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal SceneData _scene; // only for root objects; null = not in a scene (an asset)
        internal bool _placeholder;

        public GameObject(string name)
        {
            Init(name);
            Engine.AddRoot(this, Engine.TargetScene());
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components)
            {
                AddComponent(t);
            }
        }

        private GameObject(bool detached)
        {
        }

        private void Init(string name)
        {
            _name = name;
            var t = new Transform();
            t._go = this;
            _components.Add(t);
        }

        // A GameObject in no scene (a prefab asset, or a copy or placeholder before it is placed).
        internal static GameObject NewDetached(string name)
        {
            var go = new GameObject(true);
            go.Init(name);
            return go;
        }

        public Transform transform
        {
            get { return (Transform)_components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any int is kept here, while Unity logs an error for a layer outside 0 to 31 and does not
        /// set it.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                var p = transform._parent;
                return _activeSelf && (ReferenceEquals(p, null) || p._go.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            _activeSelf = value;
            Engine.UpdateActivation(this);
        }

        public Scene scene
        {
            get { return new Scene(transform.root._go._scene); }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Engine.HoldActivation++;
            Component c;
            try
            {
                c = AddComponentInternal(componentType, null);
            }
            finally
            {
                Engine.HoldActivation--;
            }
            Engine.UpdateActivation(this);
            return c;
        }

        // Adds the component and the ones it requires; fillPath != null fills them (placeholders).
        internal Component AddComponentInternal(Type type, List<Type> fillPath)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (r != null && FindComponent(r) == null && !r.IsAbstract)
                    {
                        AddComponentInternal(r, fillPath);
                    }
                }
            }
            Component c;
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(transform))
                {
                    return null;
                }
                c = transform.ReplaceWith(type);
            }
            else
            {
                c = (Component)Activator.CreateInstance(type, true);
                c._go = this;
                _components.Add(c);
                Engine.Register(c);
            }
            if (fillPath != null)
            {
                var path = new List<Type>(fillPath);
                path.Add(type);
                Serialization.Fill(c, this, path);
            }
            return c;
        }

        internal Component FindComponent(Type type)
        {
            foreach (var c in _components)
            {
                if (type.IsInstanceOfType(c) && !c._destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        // A placeholder asked for a concrete component it lacks adds it, filled.
        internal Component FindOrAddComponent(Type type)
        {
            var c = FindComponent(type);
            if (c == null && _placeholder && !_destroyed && typeof(Component).IsAssignableFrom(type) && Serialization.CanCreateComponent(type))
            {
                Engine.HoldActivation++;
                try
                {
                    c = AddComponentInternal(type, new List<Type>());
                }
                finally
                {
                    Engine.HoldActivation--;
                }
                Engine.UpdateActivation(this);
            }
            return c;
        }

        /// <summary>
        /// When no live component of the type is found and this object is a placeholder, this stub
        /// adds the missing component (with those it requires) and fills it, so the call returns
        /// one, whereas Unity returns null.
        /// </summary>
        public T GetComponent<T>()
        {
            return (T)(object)FindOrAddComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return FindOrAddComponent(type);
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in _components)
            {
                if (c is T && !c._destroyed)
                {
                    list.Add((T)(object)c);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            if (all.Length > 0)
            {
                return all[0];
            }
            // With nothing found among the children, a placeholder falls back to GetComponent<T>,
            // which may add the component, whereas Unity returns null here.
            return _placeholder ? GetComponent<T>() : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            // A placeholder holding none of a project type gets one new child per concrete
            // subclass, sorted by full name, where Unity would return an empty array.
            if (list.Count == 0 && _placeholder && !_destroyed && !Serialization.IsEngineType(typeof(T)))
            {
                AddEachKind(typeof(T), list);
            }
            return list.ToArray();
        }

        // A placeholder asked for the project's components of a kind it holds none of: the missing scene held
        // one of each concrete kind, each on a child named after its type (filled; fields of a type held
        // above refer to that component).
        private void AddEachKind<T>(Type type, List<T> list)
        {
            var above = new List<Type>();
            for (var t = transform; !ReferenceEquals(t, null); t = t._parent)
            {
                foreach (var c in t._go._components)
                {
                    if (!Serialization.IsEngineType(c.GetType()))
                    {
                        above.Add(c.GetType());
                    }
                }
            }
            var kinds = new List<Type>(Array.FindAll(type.Assembly.GetTypes(), k => type.IsAssignableFrom(k) && typeof(Component).IsAssignableFrom(k) && Serialization.CanCreateComponent(k)));
            kinds.Sort((a, b) => string.CompareOrdinal(a.FullName, b.FullName));
            foreach (var kind in kinds)
            {
                Engine.HoldActivation++;
                try
                {
                    list.Add((T)(object)Serialization.NewPlaceholderChild(kind.Name, this).AddComponentInternal(kind, above));
                }
                finally
                {
                    Engine.HoldActivation--;
                }
            }
            Engine.UpdateActivation(this);
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            list.AddRange(go.GetComponents<T>());
            foreach (var child in go.transform._children.ToArray())
            {
                Collect(child._go, includeInactive, list);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; !ReferenceEquals(t, null); t = t._parent)
            {
                if (t._go.activeInHierarchy)
                {
                    var c = t._go.FindComponent(typeof(T));
                    if (c != null)
                    {
                        return (T)(object)c;
                    }
                }
            }
            return default(T);
        }
    }
}
