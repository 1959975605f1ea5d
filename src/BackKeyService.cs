/*
 * Handles the Escape key, which Unity reports for Android's back button, by running the topmost
 * usable back-key bind in the current scene, or going back a scene when none qualifies. Execute
 * ranks binds by their parent GraphicRaycaster's camera depth, then its sort-order priority, then
 * the bind's position in the order computed for each root canvas. The current scene comes from the
 * last sub controller, or from the root controller when there is none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameKit;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Lorderix
{
    public sealed class BackKeyService : Service<BackKeyService>
    {
        public void Create()
        {
            
        }

        private void Update()
        {
            // The back key is ignored before a user is loaded and during the tutorial.
            if (UserService.SharedInstance.User == null || UserService.SharedInstance.User.GameStatus.IsTutorial())
            {
                return;
            }

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Execute();
            }
        }
        
        public void Execute()
        {
            
                var targetScene = CurrentSceneController.gameObject.scene;
                
                Dictionary<Transform, int> orders = new Dictionary<Transform, int>();
                // Only root canvases in the controller's scene are walked; each one's transforms
                // get indices from 0 in the list that HierarchyUtil fills.
                var rootCanvases = FindObjectsOfType<Canvas>().Where(a => a.gameObject.scene == targetScene).Where(a => a.isRootCanvas);
                foreach (var rootCanvas in rootCanvases)
                {
                    var sorted = new List<Transform>();
                    HierarchyUtil.ComputeOrderedTransforms(rootCanvas.transform, ref sorted);
                    for (var i = 0; i < sorted.Count; i++)
                    {
                        orders.Add(sorted[i], i);
                    }
                }

                var backKeyBindParents = new Dictionary<IBackKeyBind, GraphicRaycaster>();
                foreach (var backKeyBind in BackKeyBind.Instances)
                {
                    if (backKeyBind.gameObject.scene == targetScene)
                    {
                        // The nearest GraphicRaycaster up the hierarchy supplies the camera depth
                        // and sort priority used in ranking.
                        backKeyBindParents.Add(backKeyBind, backKeyBind.GetComponentInParent<GraphicRaycaster>());
                    }
                }

                // 条件として、sceneが一致する＆Canvas要素が表示されている＆Cameraもしくは描画順が優先されている
                var executableBack = BackKeyBind.Instances
                    .Where(a => a && a.IsActive())
                    .Where(a => a.gameObject.scene == targetScene)
                    .Select(a => (IBackKeyBind)a)
                    .OrderByDescending(a => backKeyBindParents[a].eventCamera.depth)
                    .ThenBy(a => backKeyBindParents[a].sortOrderPriority)
                    .ThenBy(a => orders[a.transform])
                    ;
                
                // When no bind qualifies, the back action falls to the current scene controller.
                if (executableBack.Count() > 0)
                {
                    executableBack.First().Execute();
                }
                else
                {
                    BackScene();
                }
        }

        private static void BackScene()
        {
            CurrentSceneController.OnClickedBackButton();
        }
        
        private static AppSceneController CurrentSceneController
            => (AppSceneController) (SceneControllerActivator.SharedInstance.SubControllers.LastOrDefault() ??
                                     SceneControllerActivator.SharedInstance.CurrentRootController);
    }
}
