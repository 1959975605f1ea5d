/*
 * Start spawns the prefab on the layer and moves it to the screen point, keeping the controller's
 * own z. It then plays the effect once with Destroy as the completion callback, so the spawned
 * object removes itself. Because of the _destroyed flag, a Start that comes after Destroy, such as
 * one from a late prefab load, does nothing.
 */
using Lorderix.SpriteStudio;
using UnityEngine;

namespace Lorderix.StoryEmotionAnimations
{
    /// <summary>
    /// One playing emotion effect; Destroy removes it, whether it is playing, finished or not yet started.
    /// </summary>
    public class Handler
    {
        Controller _controller;
        bool _destroyed = false;

        internal void Start(SpriteStudioLayer layer, GameObject prefab, string effectName, Vector3 screenPos)
        {
            if (_destroyed || !layer)
            {
                return;
            }

            _controller = layer.Create(prefab);
            var world = layer.Camera.ScreenToWorldPoint(screenPos);
            // Only x and y come from the converted screen point; the z the prefab spawned with is
            // kept.
            _controller.transform.position = new Vector3(world.x, world.y, _controller.transform.position.z);

            var player = new AnimationPlayer();
            player.EnqueueScene(new QuestAnimations.Scene(effectName));
            _controller.StartCoroutine(player.PlayCoroutine(_controller, Destroy));
        }

        public void Destroy()
        {
            _destroyed = true;
            if (_controller)
            {
                Object.Destroy(_controller.gameObject);
            }
            _controller = null;
        }
    }
}
