// Stand-in of Unity's serialization: which fields Unity serializes, filling them for placeholders (content no file holds), and Instantiate's copy.
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        // A prefab placeholder (in no scene: an asset; Instantiate copies it into the active scene).
        internal static GameObject Create(string name)
        {
            return Serialization.NewPlaceholder(name);
        }

        // A blank art or sound object (Texture2D, Sprite, AudioClip, Material...), or null for other types.
        internal static Object Blank(Type type, string name)
        {
            if (!Serialization.IsArt(type))
            {
                return null;
            }
            try
            {
                var o = (Object)Activator.CreateInstance(type, true);
                o._name = name;
                return o;
            }
            catch (MissingMethodException)
            {
                return null;
            }
        }
    }

    internal static class Serialization
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static bool IsEngineType(Type t)
        {
            return t.Assembly == typeof(Object).Assembly;
        }

        // public or [SerializeField], not static, const, readonly or [NonSerialized].
        internal static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsLiteral && !f.IsInitOnly && !f.IsNotSerialized
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
        }

        internal static bool IsArt(Type t)
        {
            return typeof(Object).IsAssignableFrom(t) && t != typeof(Object) && !t.IsAbstract
                && !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject)
                && !typeof(ScriptableObject).IsAssignableFrom(t) && !typeof(TextAsset).IsAssignableFrom(t);
        }

        internal static bool CanCreateComponent(Type t)
        {
            return !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters
                && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour);
        }

        private static bool IsSerializableClass(Type t)
        {
            if (!t.IsClass || t.IsAbstract || typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t))
            {
                return false;
            }
            var asm = t.Assembly.GetName().Name;
            if (asm.StartsWith("System") || asm == "mscorlib" || asm == "netstandard")
            {
                return false;
            }
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        // As Unity's deserializer: the parameterless constructor when there is one, else no constructor at all.
        internal static object NewInstance(Type type)
        {
            if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(type, true);
            }
            return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
        }

        internal static GameObject NewPlaceholder(string name)
        {
            var go = GameObject.NewDetached(name);
            go._placeholder = true;
            go.transform.ReplaceWith(typeof(RectTransform));
            return go;
        }

        internal static GameObject NewPlaceholderChild(string name, GameObject parent)
        {
            var go = NewPlaceholder(name);
            go.transform._parent = parent.transform;
            parent.transform._children.Add(go.transform);
            return go;
        }

        // Fills the fields Unity would serialize, declared in the project's types of target's type chain.
        internal static void Fill(object target, GameObject owner, List<Type> path)
        {
            for (var t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                if (IsEngineType(t))
                {
                    continue;
                }
                // A field inside another field's view is filled after that view, wherever it is declared.
                foreach (var f in t.GetFields(Declared).OrderBy(x => SceneLayout.IsUnder(t, x)))
                {
                    if (!IsSerialized(f))
                    {
                        continue;
                    }
                    var current = f.GetValue(target);
                    var sharedOwner = owner == null ? null : SceneLayout.SharedOwner(t, f);
                    var holder = sharedOwner == null ? null : Above(owner, sharedOwner);
                    var content = current == null ? SceneLayout.ContentOf(t, f) : null;
                    var value = holder != null ? current ?? Shared(holder, f.Name)
                        : content != null ? content(owner)
                        : FillValue(f.FieldType, current, f.Name, current == null ? SceneLayout.Parent(t, f, owner, target) : owner, path, SceneLayout.CountOf(t, f));
                    if (!ReferenceEquals(value, current) && holder == null)
                    {
                        HideIfSaved(t, f, value);
                    }
                    if (!ReferenceEquals(value, current))
                    {
                        f.SetValue(target, value);
                    }
                }
            }
        }

        // The one object that the holder (a component above) keeps in its field of that name, made there if not yet.
        private static object Shared(Component holder, string name)
        {
            for (var t = holder.GetType(); t != null && !IsEngineType(t); t = t.BaseType)
            {
                var f = t.GetField(name, Declared);
                if (f != null)
                {
                    var value = f.GetValue(holder);
                    if (value == null)
                    {
                        value = FillValue(f.FieldType, null, name, holder.gameObject, new List<Type> { holder.GetType() });
                        HideIfSaved(t, f, value);
                        f.SetValue(holder, value);
                    }
                    return value;
                }
            }
            return null;
        }

        // A view that the code shows itself starts hidden, as the saved scene held it.
        private static void HideIfSaved(Type holder, FieldInfo f, object value)
        {
            var hidden = value as GameObject ?? (value as Component)?.gameObject;
            if (hidden != null && SceneLayout.IsHidden(holder, f))
            {
                hidden._activeSelf = false;
            }
        }

        private static object FillValue(Type ft, object current, string name, GameObject owner, List<Type> path, int count = 5)
        {
            if (ft == typeof(string))
            {
                return current ?? "";
            }
            if (ft.IsArray)
            {
                // The missing scene held the views' slots (buttons, images, textures) that the code indexes: five of each, as many as a deck has slots, unless the host gives the count.
                var element = ft.GetElementType();
                if (current == null && owner != null && (typeof(Component).IsAssignableFrom(element) || element == typeof(GameObject) || IsArt(element)))
                {
                    var items = Array.CreateInstance(element, count);
                    for (var i = 0; i < items.Length; i++)
                    {
                        items.SetValue(FillValue(element, null, name + i, owner, path), i);
                    }
                    return items;
                }
                return current ?? Array.CreateInstance(element, 0);
            }
            if (IsList(ft))
            {
                // Lists of slots as arrays: the field's initializer (an empty list) is what the saved scene overwrote.
                var element = ft.GetGenericArguments()[0];
                if ((current == null || ((IList)current).Count == 0) && owner != null && count > 0
                    && (typeof(Component).IsAssignableFrom(element) || element == typeof(GameObject) || IsArt(element)))
                {
                    var items = (IList)Activator.CreateInstance(ft);
                    for (var i = 0; i < count; i++)
                    {
                        items.Add(FillValue(element, null, name + i, owner, path));
                    }
                    return items;
                }
                return current ?? Activator.CreateInstance(ft);
            }
            if (current != null && !IsSerializableClass(ft))
            {
                return current;
            }
            if (ft == typeof(GameObject))
            {
                return owner == null ? null : NewPlaceholderChild(name, owner);
            }
            if (typeof(Component).IsAssignableFrom(ft))
            {
                // The missing scene held some concrete subclass of an abstract field type: the host's, else the first by name.
                if (ft.IsAbstract && !IsEngineType(ft))
                {
                    ft = SceneLayout.SubclassOf(ft) ?? ft.Assembly.GetTypes().Where(s => ft.IsAssignableFrom(s) && CanCreateComponent(s))
                        .OrderBy(s => s.FullName, StringComparer.Ordinal).FirstOrDefault() ?? ft;
                }
                if (owner != null && path.Contains(ft))
                {
                    return IsEngineType(ft) ? null : Above(owner, ft);
                }
                if (owner == null || !CanCreateComponent(ft))
                {
                    return null;
                }
                var child = NewPlaceholderChild(name, owner);
                if (typeof(Transform).IsAssignableFrom(ft))
                {
                    return ft.IsInstanceOfType(child.transform) ? child.transform : child.AddComponentInternal(ft, path);
                }
                var component = child.AddComponentInternal(ft, path);
                // The saved image showed its art (e.g. a face the code reads the name of).
                if (component is UI.Image image && image.sprite == null)
                {
                    image.sprite = (Sprite)Placeholders.Blank(typeof(Sprite), name);
                }
                return component;
            }
            if (IsArt(ft))
            {
                return Placeholders.Blank(ft, name);
            }
            if (IsSerializableClass(ft) && !path.Contains(ft))
            {
                var instance = current ?? NewInstance(ft);
                var inner = new List<Type>(path);
                inner.Add(ft);
                Fill(instance, owner, inner);
                return instance;
            }
            return current;
        }

        // A field of a project type that an object above holds refers to that component (the scene's reference); in a
        // view built beside its holder, to the holder beside it; else null.
        private static Component Above(GameObject owner, Type type)
        {
            for (var t = owner.transform; !ReferenceEquals(t, null); t = t._parent)
            {
                var c = t._go.FindComponent(type);
                if (c != null)
                {
                    return c;
                }
            }
            for (var t = owner.transform; !ReferenceEquals(t._parent, null); t = t._parent)
            {
                var c = t._parent._children.Select(s => s._go.FindComponent(type)).FirstOrDefault(s => s != null);
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }

        internal static Object Instantiate(Object original)
        {
            var originalGo = original as GameObject;
            var originalComponent = original as Component;
            if (originalGo == null && originalComponent == null)
            {
                var copy = original.ShallowCopy();
                copy._name = original._name + "(Clone)";
                return copy;
            }
            var root = originalGo ?? originalComponent.gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            Engine.HoldActivation++;
            GameObject clone;
            try
            {
                clone = CloneTree(root, null, map, pairs);
                foreach (var pair in pairs)
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
                clone._name = root._name + "(Clone)";
                Engine.AddRoot(clone, Engine.TargetScene());
            }
            finally
            {
                Engine.HoldActivation--;
            }
            Engine.UpdateActivation(clone);
            return originalGo != null ? (Object)clone : (Object)map[originalComponent];
        }

        private static GameObject CloneTree(GameObject source, GameObject parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = GameObject.NewDetached(source._name);
            go._activeSelf = source._activeSelf;
            go._placeholder = source._placeholder;
            go.layer = source.layer;
            map[source] = go;
            if (source.transform.GetType() != typeof(Transform))
            {
                go.transform.ReplaceWith(source.transform.GetType());
            }
            if (parent != null)
            {
                go.transform._parent = parent.transform;
                parent.transform._children.Add(go.transform);
            }
            foreach (var c in source._components)
            {
                if (c._destroyed)
                {
                    continue;
                }
                Component copy;
                if (c is Transform)
                {
                    copy = go.transform;
                }
                else
                {
                    copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy._go = go;
                    go._components.Add(copy);
                    Engine.Register(copy);
                }
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (var child in source.transform._children)
            {
                CloneTree(child._go, go, map, pairs);
            }
            return go;
        }

        // Unity's copy: serialized fields of the project's types; the engine types' own state (not readonly, not [NonSerialized]).
        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            for (var t = source.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (var f in t.GetFields(Declared))
                {
                    if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsNotSerialized)
                    {
                        continue;
                    }
                    if (!engine && !IsSerialized(f))
                    {
                        continue;
                    }
                    f.SetValue(target, CopyValue(f.GetValue(source), map));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            // A null field stays null in the copy. Unity's copy cannot hold null in a field of a
            // [Serializable] class type, so its clone would get a fresh instance of that class
            // instead.
            if (value == null || value is string || value.GetType().IsValueType || value is Delegate)
            {
                return value;
            }
            object mapped;
            if (map.TryGetValue(value, out mapped))
            {
                return mapped;
            }
            if (value is Object)
            {
                return value;
            }
            var type = value.GetType();
            if (type.IsArray)
            {
                var array = (Array)value;
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (IsList(type))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            if (IsSerializableClass(type) || (IsEngineType(type) && !typeof(Delegate).IsAssignableFrom(type)))
            {
                var copy = NewInstance(type);
                // Mapping the original to its copy here means two fields that share one plain
                // object still share a single copy afterwards. Unity's copy serializes each such
                // field by value, so its clone would get two separate objects.
                map[value] = copy;
                CopyFields(value, copy, map);
                return copy;
            }
            // Any other reference (a dictionary, a set, a value held in an interface-typed field)
            // is handed to the clone as the same object. Unity does not serialize such field
            // types, so its clone would keep whatever the new object's field initializer set.
            return value;
        }
    }
}
