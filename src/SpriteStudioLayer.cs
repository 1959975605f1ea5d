using UnityEngine;

namespace Lorderix
{
    /// <summary>
    /// A camera layer on which SpriteStudio animations are spawned.
    /// </summary>
    public class SpriteStudioLayer : Layer
    {
        [SerializeField]
        private SpriteStudioSpawner _spawner;

        /// <summary>
        /// Spawns the animation prefab on this layer and returns its controller.
        /// </summary>
        public SpriteStudio.Controller Create(GameObject prefab)
        {
            return _spawner.Spawn(prefab);
        }
    }
}
