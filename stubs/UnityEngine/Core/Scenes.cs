// Stand-in of UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode): scenes are built by the builders the host registers.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    internal sealed class SceneData
    {
        internal readonly string name;
        internal readonly List<GameObject> roots = new List<GameObject>();
        internal bool isLoaded;

        internal SceneData(string name)
        {
            this.name = name;
        }
    }

    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        internal readonly SceneData _data;

        internal Scene(SceneData data)
        {
            _data = data;
        }

        public string name
        {
            get { return _data == null ? null : _data.name; }
        }

        public bool isLoaded
        {
            get { return _data != null && _data.isLoaded; }
        }

        public GameObject[] GetRootGameObjects()
        {
            return _data == null ? new GameObject[0] : _data.roots.ToArray();
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return ReferenceEquals(a._data, b._data);
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Scene && this == (Scene)other;
        }

        public override int GetHashCode()
        {
            return _data == null ? 0 : System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(_data);
        }
    }

    public static class SceneManager
    {
        // The loaded scenes, in load order (for the host's listing).
        public static int sceneCount
        {
            get { return Engine.Scenes.Count; }
        }

        public static Scene GetSceneAt(int index)
        {
            return new Scene(Engine.Scenes[index]);
        }

        public static Scene GetActiveScene()
        {
            return new Scene(Engine.Active);
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded || !Engine.Scenes.Contains(scene._data))
            {
                return false;
            }
            Engine.Active = scene._data;
            return true;
        }

        public static Scene GetSceneByName(string name)
        {
            foreach (var s in Engine.Scenes)
            {
                if (s.name == name)
                {
                    return new Scene(s);
                }
            }
            return new Scene(null);
        }

        // For the host: builds the scene at once (Unity would finish it at the next frame).
        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            var data = Begin(sceneName);
            if (data != null)
            {
                Finish(data, mode);
            }
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var data = Begin(sceneName);
            if (data == null)
            {
                return null;
            }
            var op = new AsyncOperation();
            Engine.PendingLoads.Add(() =>
            {
                if (Engine.Scenes.Contains(data))
                {
                    Finish(data, mode);
                }
                op.Complete();
            });
            return op;
        }

        private static SceneData Begin(string sceneName)
        {
            if (sceneName == null || !Engine.Builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var data = new SceneData(sceneName);
            Engine.Scenes.Add(data);
            return data;
        }

        private static void Finish(SceneData data, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var other in Engine.Scenes.ToArray())
                {
                    if (other != data)
                    {
                        Unload(other);
                    }
                }
            }
            var previous = Engine.Building;
            Engine.Building = data;
            Engine.HoldActivation++;
            try
            {
                Engine.Builders[data.name]();
            }
            catch (System.Exception e)
            {
                Engine.LogException(e);
            }
            finally
            {
                Engine.HoldActivation--;
                Engine.Building = previous;
            }
            data.isLoaded = true;
            if (mode == LoadSceneMode.Single || Engine.Active == null)
            {
                Engine.Active = data;
            }
            foreach (var root in data.roots.ToArray())
            {
                Engine.UpdateActivation(root);
            }
        }

        /// <summary>
        /// Unloading the only loaded scene is allowed in this stub: it leaves Engine.Active null,
        /// so GetActiveScene then gives a scene with no data. Unity refuses to unload the last
        /// loaded scene.
        /// </summary>
        public static bool UnloadScene(string sceneName)
        {
            foreach (var s in Engine.Scenes)
            {
                if (s.name == sceneName && s.isLoaded)
                {
                    Unload(s);
                    return true;
                }
            }
            return false;
        }

        private static void Unload(SceneData scene)
        {
            Engine.Scenes.Remove(scene);
            foreach (var root in scene.roots.ToArray())
            {
                Engine.DestroyNow(root);
            }
            scene.isLoaded = false;
            if (Engine.Active == scene)
            {
                Engine.Active = null;
                foreach (var s in Engine.Scenes)
                {
                    if (s.isLoaded)
                    {
                        Engine.Active = s;
                        break;
                    }
                }
            }
        }
    }
}
