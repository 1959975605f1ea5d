/*
 * Resolves the scene name for a controller type. It reads a public static SceneName property
 * through reflection, searching the class hierarchy, and falls back to the type's own name when
 * the value is null or empty.
 */
using System;
using UnityEngine;
using System.Reflection;

namespace GameKit {
    public class SceneController : Controller {

        /// <summary>
        ///     <para>@ja シーン名</para>
        ///     <para>@en Scene name</para>
        /// </summary>
        public static string SceneName {
            get {
                return null;
            }
        }

        public static string GetSceneName (Type type)
        {
            return prefabNameDefinedType (type);
        }

        static string prefabNameDefinedType(Type type) {
            string SceneName = null;
            PropertyInfo pi = type.GetProperty (    		
                "SceneName",                               
                BindingFlags.Static |
                BindingFlags.Public |
                BindingFlags.FlattenHierarchy );    
            // The base property returns null, so a subclass that declares no SceneName of its own,
            // such as one named TitleController, resolves to "TitleController".
            SceneName = (string) pi.GetValue(null, null);
            if (string.IsNullOrEmpty(SceneName)) {
                Debug.Log ("sceneNameProperty is null");
                // プロパティがオーバーライドされてない時は、クラスの名前が Scene名
                SceneName = type.Name;
            }
            return SceneName;
        }
    }
}
