/*
 * Edits components on a Transform or on a child found by path, either by setting a named public
 * property through reflection or by adding a component by type or type name. The async variant
 * resolves the component type from a string. For UnityEngine.Object properties it loads an asset
 * through the asset manager; for other properties it converts the given string to the property's
 * type. In both branches it reports through the completion callback.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace Lorderix
{
    public static class ManipulateUtil
    {
        /// <summary>
        /// Componentを取得し、Value値をセットする
        ///</summary>
        public static void ReplaceProperty(Transform target, string childPath, Type componentType, string propertyName, object resource)
        {
            // タイプは既存のComponet
            if (!string.IsNullOrEmpty(childPath))
            {
                // Find walks a slash-separated path relative to target; a null or empty childPath
                // keeps target itself.
                target = target.Find(childPath);
            }
            
            var component = target.GetComponent(componentType);
            // GetProperty by name matches public properties only.
            var propertyInfo = componentType.GetProperty(propertyName);
            propertyInfo.SetValue(component, resource, null);
        }

        public static void ReplacePropertyAsync(Transform target, string childPath, string componentTypeName, string propertyName, string assetCode, Action completion)
        {
            // タイプは既存のComponet
            if (!string.IsNullOrEmpty(childPath))
            {
                target = target.Find(childPath);
            }
            var type = RefrectionUtil.GetType(componentTypeName);
            var component = target.GetComponent(type);
            var propertyInfo = type.GetProperty(propertyName);
            // Asset-typed properties are filled asynchronously, with assetCode naming the asset to
            // load.
            if (propertyInfo.PropertyType.IsSubclassOf(typeof(UnityEngine.Object)))
            {
                var asset = GameKit.SingletonInstance<GameKit.AssetManager>.SharedInstance.GetAsset(assetCode);
                asset.GetMainAssetAsync(propertyInfo.PropertyType, (UnityEngine.Object resource) =>
                {
                    propertyInfo.SetValue(component, resource, null);
                    completion();
                });
            }
            else
            {
                // Non-asset properties take assetCode itself as the value: "3" becomes 3 for an
                // int property, and "true" becomes true for a bool.
                var converted = Convert.ChangeType(assetCode, propertyInfo.PropertyType);
                propertyInfo.SetValue(component, converted, null);
                // Completion goes through an action chain with a zero wait instead of being called
                // directly here.
                GameKit.ActionChainManager.Create().Wait(0).Add(completion).Execute();
            }
        }

        /// <summary>
        /// Componentを追加します
        /// </summary>
        public static void AttachComponent(Transform target, string childPath, Type componentType)
        {
            if (!string.IsNullOrEmpty(childPath))
            {
                target = target.Find(childPath);
            }
            target.gameObject.AddComponent(componentType);
        }
        
        /// <summary>
        /// Componentを追加します
        /// </summary>
        public static void AttachComponent(Transform target, string childPath, string typeName)
        {
            var type = RefrectionUtil.GetType(typeName);
            AttachComponent(target, childPath, type);
        }
    }
}
