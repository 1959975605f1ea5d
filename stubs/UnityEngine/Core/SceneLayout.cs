// Stand-in of what the saved scenes and prefabs held beyond their fields' types (not Unity's API): the host names,
// by the type that declares a field and the field's name, the views saved hidden, the fields that refer to one
// object another component holds, views that sit in another field's view, badge texts in a child of their own,
// views built beside their holder, slot counts, the subclass an abstract field type gets, and prefab contents the code
// needs but never asks for by type; the serialization stand-in reads it when it fills fields.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class SceneLayout
    {
        private static readonly HashSet<string> HiddenFields = new HashSet<string>();
        private static readonly HashSet<string> BadgeFields = new HashSet<string>();
        private static readonly HashSet<string> BesideFields = new HashSet<string>();
        private static readonly Dictionary<string, string> UnderFields = new Dictionary<string, string>();
        private static readonly Dictionary<string, int> Counts = new Dictionary<string, int>();
        private static readonly Dictionary<string, Type> SharedHolders = new Dictionary<string, Type>();
        private static readonly Dictionary<string, Func<GameObject, object>> Contents = new Dictionary<string, Func<GameObject, object>>();
        private static readonly Dictionary<Type, Type> Subclasses = new Dictionary<Type, Type>();

        private static string Key(Type holder, string field)
        {
            return holder.FullName + "." + field;
        }

        /// <summary>Views that the code shows itself: saved hidden.</summary>
        public static void Hidden(Type holder, params string[] fields)
        {
            Array.ForEach(fields, f => HiddenFields.Add(Key(holder, f)));
        }

        /// <summary>A Text or Image whose parent the code shows or hides (a badge): it sits in a child of its own.</summary>
        public static void Badge(Type holder, params string[] fields)
        {
            Array.ForEach(fields, f => BadgeFields.Add(Key(holder, f)));
        }

        /// <summary>A view that the code shows while hiding its holder's view: built beside the holder.</summary>
        public static void Beside(Type holder, params string[] fields)
        {
            Array.ForEach(fields, f => BesideFields.Add(Key(holder, f)));
        }

        /// <summary>A view that sits in the view of the holder's other field, shown and hidden with it.</summary>
        public static void Under(Type holder, string field, string parentField)
        {
            UnderFields[Key(holder, field)] = parentField;
        }

        /// <summary>An array of slots with a count other than five.</summary>
        public static void Count(Type holder, string field, int count)
        {
            Counts[Key(holder, field)] = count;
        }

        /// <summary>The field of that name in each user type refers to the one object the owner (a component above them) holds.</summary>
        public static void Shared(Type owner, string field, params Type[] users)
        {
            Array.ForEach(users, u => SharedHolders[Key(u, field)] = owner);
        }

        /// <summary>What the field holds (a prefab, a list of prefabs, a view made under the field's owner, given), made when the field is filled.</summary>
        public static void Holds(Type holder, string field, Func<GameObject, object> content)
        {
            Contents[Key(holder, field)] = content;
        }

        /// <summary>The subclass that every field of that abstract type gets.</summary>
        public static void Subclass(Type abstractType, Type subclass)
        {
            Subclasses[abstractType] = subclass;
        }

        /// <summary>A prefab (an asset in no scene; Instantiate copies it) holding those components, filled.</summary>
        public static GameObject Prefab(string name, params Type[] components)
        {
            var prefab = Serialization.NewPlaceholder(name);
            Engine.HoldActivation++;
            try
            {
                Array.ForEach(components, c => prefab.AddComponentInternal(c, new List<Type>()));
            }
            finally
            {
                Engine.HoldActivation--;
            }
            return prefab;
        }

        internal static Func<GameObject, object> ContentOf(Type holder, FieldInfo f)
        {
            Func<GameObject, object> content;
            return Contents.TryGetValue(Key(holder, f.Name), out content) ? content : null;
        }

        internal static Type SubclassOf(Type abstractType)
        {
            Type subclass;
            return Subclasses.TryGetValue(abstractType, out subclass) ? subclass : null;
        }

        internal static int CountOf(Type holder, FieldInfo f)
        {
            int count;
            return Counts.TryGetValue(Key(holder, f.Name), out count) ? count : 5;
        }

        internal static bool IsUnder(Type holder, FieldInfo f)
        {
            return UnderFields.ContainsKey(Key(holder, f.Name));
        }

        internal static bool IsHidden(Type holder, FieldInfo f)
        {
            return HiddenFields.Contains(Key(holder, f.Name));
        }

        internal static Type SharedOwner(Type holder, FieldInfo f)
        {
            Type owner;
            return SharedHolders.TryGetValue(Key(holder, f.Name), out owner) ? owner : null;
        }

        // The object under which the field's new child is made.
        internal static GameObject Parent(Type holder, FieldInfo f, GameObject owner, object target)
        {
            if (owner == null)
            {
                return null;
            }
            var place = owner;
            string parentField;
            if (UnderFields.TryGetValue(Key(holder, f.Name), out parentField))
            {
                var parent = holder.GetField(parentField, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
                place = parent as GameObject ?? (parent as Component)?.gameObject ?? owner;
            }
            else if (BesideFields.Contains(Key(holder, f.Name)) && !ReferenceEquals(owner.transform._parent, null))
            {
                place = owner.transform._parent._go;
            }
            // A badge sits in a child of its own, in the place the field's view is.
            return BadgeFields.Contains(Key(holder, f.Name)) ? Serialization.NewPlaceholderChild(f.Name + "Badge", place) : place;
        }
    }
}
