using System;
using Lorderix.Live2d;
using UnityEngine;

namespace Lorderix
{
    /// <summary>
    /// The camera layer on which Live2D models are created and placed.
    /// </summary>
    public class Live2dLayer : Layer
    {
        /// <summary>
        /// Creates the model's object under this layer at once; completion runs when the model has loaded.
        /// </summary>
        public Live2dController CreateAsync(Live2dAsset asset, Action completion)
        {
            var obj = new GameObject(asset.AssetCode);
            obj.layer = gameObject.layer;
            obj.transform.SetParent(transform, false);
            // The model's canvas lies in the object's XZ plane (LAppModel.GetBounds); turned so it faces the camera
            // with canvas up along the layer's y.
            obj.transform.localRotation = Quaternion.Euler(-90f, 0f, 0f);
            obj.AddComponent<MeshFilter>();
            var controller = obj.AddComponent<Live2dController>();
            controller.LoadAsync(asset, completion);
            return controller;
        }

        /// <summary>
        /// The world position at normalizedX across the camera's view (0 left, 1 right), y above the layer, on the
        /// layer's plane.
        /// </summary>
        public Vector3 GetPosition(float normalizedX, float y)
        {
            var distance = transform.position.z - Camera.transform.position.z;
            var position = Camera.ViewportToWorldPoint(new Vector3(normalizedX, 0.5f, distance));
            return new Vector3(position.x, transform.position.y + y, transform.position.z);
        }
    }
}
