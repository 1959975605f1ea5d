/*
 * Builds a playable SpriteStudio object from a prefab. A new wrapper object named after the prefab
 * is created under this spawner and given a Controller. An instance of the prefab is placed under
 * the wrapper with its local transform reset. The instance's root component is wired to the
 * controller, and this spawner's object is set as its control object. The spawner's draw manager
 * is used only when the prefab has none.
 */
using UnityEngine;

namespace Lorderix
{
    public class SpriteStudioSpawner : MonoBehaviour
    {
        /// <summary>
        /// Draw manager used as a fallback for prefabs whose root has none set.
        /// </summary>
        [SerializeField]
        Script_SpriteStudio_ManagerDraw _instanceManagerDraw;
        
        public Lorderix.SpriteStudio.Controller Spawn( GameObject prefab )
        {
            var gameObject  = new GameObject( prefab.name );
            {
                // With worldPositionStays false, the wrapper keeps its default local transform
                // relative to the spawner.
                gameObject.transform.SetParent( transform, false );
            }
            
            var spriteStudioController  = gameObject.AddComponent<Lorderix.SpriteStudio.Controller>();

            var obj = (GameObject)GameObject.Instantiate( prefab );
            {
                // Assigning parent keeps the world pose, so the local position, rotation and scale
                // are reset afterwards.
                obj.transform.parent           = spriteStudioController.transform;
                obj.transform.localPosition    = Vector3.zero;
                obj.transform.localEulerAngles = Vector3.zero;
                obj.transform.localScale       = Vector3.one;
            }

            spriteStudioController.Root                      = obj.GetComponent<Script_SpriteStudio_Root>();
            // The control object is the spawner's own object, not the wrapper that holds the
            // Controller.
            spriteStudioController.Root.InstanceGameObjectControl  = this.gameObject;
            // Unity's bool conversion treats an unassigned manager as false, so an existing
            // manager on the prefab is kept.
            if ( ! spriteStudioController.Root.InstanceManagerDraw )
            {
                spriteStudioController.Root.InstanceManagerDraw  = _instanceManagerDraw;
            }

            return spriteStudioController;
        }
    }
}
