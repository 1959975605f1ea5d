/*
 * Singleton that loads Live2D motion, expression, pose and physics data from text assets through
 * the GameKit AssetManager. Motions, expressions and poses cache their raw bytes or text by asset
 * path, so a repeat request parses the cached data, calls completion synchronously and returns
 * null instead of a task. Physics is fetched on every call. Each call parses a new object rather
 * than sharing one, and Release empties the caches.
 */
using System;
using live2d.framework;
using System.Collections.Generic;
using GameKit;

namespace Lorderix.Live2d
{
    public sealed class Live2dLoader : GameKit.SingletonInstance<Live2dLoader>
    {
        private Dictionary<string, byte[]> _motionBuffers = new Dictionary<string, byte[]>();
        private Dictionary<string, string> _expressionStrings = new Dictionary<string, string>();
        private Dictionary<string, string> _poseStrings = new Dictionary<string, string>();

        /// <summary>
        /// The motion name is resolved to an asset path, which is the cache key; callers must treat
        /// a null return as already completed.
        /// </summary>
        public GameKit.AsyncTask LoadMotionAsync(string motionName, Action<live2d.AMotion> completion)
        {
            var path = AssetDictionary.GetLive2dMotionFilePath(motionName);
            byte[] buffer;
            if (_motionBuffers.TryGetValue(path, out buffer))
            {
                var motion = live2d.Live2DMotion.loadMotion(buffer);
                completion(motion);
                return null;
            }

            var manager = GameKit.SingletonInstance<GameKit.AssetManager>.SharedInstance;
            var asset = manager.GetAsset(path);
            return asset.GetMainAssetAsync<UnityEngine.TextAsset>((text) =>
                {
                    live2d.AMotion motion = null;
                    // A missing asset caches nothing and passes null to completion, so a later
                    // call tries the load again.
                    if (text != null)
                    {
                        _motionBuffers[path] = text.bytes;
                        motion = live2d.Live2DMotion.loadMotion(text.bytes);
                    }
                    completion(motion);
                });
        }

        public GameKit.AsyncTask LoadExpressionAsync(string expressionName, Action<live2d.AMotion> completion)
        {
            var path = AssetDictionary.GetLive2dExpressionFilePath(expressionName);
            string jsonString = null;
            if (_expressionStrings.TryGetValue(path, out jsonString))
            {
                L2DExpressionMotion motion = L2DExpressionMotion.loadJson(jsonString);
                completion(motion);
                return null;
            }

            var manager = GameKit.SingletonInstance<GameKit.AssetManager>.SharedInstance;
            var asset = manager.GetAsset(path);
            return asset.GetMainAssetAsync<UnityEngine.TextAsset>(_text =>
                {
                    live2d.AMotion motion = null;
                    // Uses the UnityEngine.Object bool conversion, false for null and destroyed
                    // objects, whereas the motion callback compares with null.
                    if (_text)
                    {
                        _expressionStrings[path] = _text.text;
                        motion = L2DExpressionMotion.loadJson(_text.text);
                    }
                    completion(motion);
                });
        }

        /// <summary>
        /// Takes the asset path directly, unlike the motion and expression loaders, which resolve
        /// names through AssetDictionary.
        /// </summary>
        public GameKit.AsyncTask LoadPoseAsync(string path, Action<live2d.framework.L2DPose> completion)
        {
            string jsonString = null;
            if (_poseStrings.TryGetValue(path, out jsonString))
            {
                var pose = L2DPose.load(jsonString);
                completion(pose);
                return null;
            }

            var manager = GameKit.SingletonInstance<GameKit.AssetManager>.SharedInstance;
            var asset = manager.GetAsset(path);
            return asset.GetMainAssetAsync<UnityEngine.TextAsset>(_text =>
                {
                    live2d.framework.L2DPose pose = null;
                    if (_text)
                    {
                        _poseStrings[path] = _text.text;
                        pose = L2DPose.load(_text.text);
                    }
                    completion(pose);
                });
        }

        /// <summary>
        /// Nothing is cached here, so every call loads and parses the asset again.
        /// </summary>
        public GameKit.AsyncTask LoadPhysicsAsync(string path, Action<live2d.framework.L2DPhysics> completion)
        {
            var manager = GameKit.SingletonInstance<GameKit.AssetManager>.SharedInstance;
            var asset = manager.GetAsset(path);
            return asset.GetMainAssetAsync<UnityEngine.TextAsset>(_text =>
                {
                    live2d.framework.L2DPhysics physics = null;
                    if (_text)
                    {
                        physics = L2DPhysics.load(_text.text);
                    }
                    completion(physics);
                });
        }

        public void Release()
        {
            _motionBuffers.Clear();
            _expressionStrings.Clear();
            _poseStrings.Clear();
        }
    }
}
