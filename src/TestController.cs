/*
 * Wires two buttons when the scene is about to appear: Replace has an empty body and Submit only
 * writes a log line.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GameKit;
using Lorderix.API;
using Lorderix.API.Debug;
using Lorderix.Structures;

namespace Lorderix
{
    public class TestController : AppSceneController
    {
        public static string SceneName { get { return "TestController"; } }
        protected override BgmType BGM { get { return BgmType.None; } }

        [SerializeField]
        Button replaceBtn;
        [SerializeField]
        Button submitBtn;

        public override void OnClickedBackButton()
        {
        }

        protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
        {
            // AddListener keeps any earlier listeners, so each call of this method adds another
            // pair.
            replaceBtn.onClick.AddListener(Replace);
            submitBtn.onClick.AddListener(Submit);
        }

        /// <summary>
        /// These overrides have empty bodies and do not call the base, so the base behaviour for
        /// these steps is not run.
        /// </summary>
        public override void OnDisappear()
        {
        }

        public override void OnCancelWillAppear()
        {
        }

        public void Replace()
        {
        }

        public void Submit()
        {
            Debug.Log("submit()");
        }
    }
}
