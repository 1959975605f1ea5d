// The host's part: what the engine's build settings held, one scene per scene controller, plus "System".
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Player
{
    public static class Scenes
    {
        public const string First = "MainScene";

        /// <summary>Registers a builder for each non-abstract GameKit.SceneController of the game, and "System".</summary>
        public static void Register()
        {
            SceneLayouts.Register();
            var types = typeof(GameKit.SceneController).Assembly.GetTypes()
                .Where(t => !t.IsAbstract && typeof(GameKit.SceneController).IsAssignableFrom(t));
            foreach (var type in types)
            {
                var controllerType = type;
                EngineHost.RegisterScene(GameKit.SceneController.GetSceneName(controllerType), () => AddRoot(controllerType));
            }
            EngineHost.RegisterScene("System", () =>
            {
                new GameObject("EventSystem").AddComponent<EventSystem>();
                AddDebugMenu();
            });
        }

        /// <summary>Opens the first scene with the boot object that the game's first scene held.</summary>
        public static void Open(string sceneName)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
            new GameObject("AppApplication").AddComponent<Lorderix.AppApplication>();
        }

        /// <summary>The System scene's debug prefab: the button, its hidden menu (_view) and the data change form on it.</summary>
        static void AddDebugMenu()
        {
            var button = EngineHost.CreatePlaceholder("DebugButton");
            EngineHost.FillSerializedFields(button.AddComponent<Lorderix.Debugs.DebugButtonView>());
            var view = button.transform.Find("_view").gameObject;
            view.SetActive(false);
            view.AddComponent<Lorderix.Debugs.DebugView>();
            EngineHost.FillSerializedFields(view.AddComponent<Lorderix.Debugs.DataChangeView>());
        }

        static void AddRoot(Type controllerType)
        {
            var root = EngineHost.CreatePlaceholder(controllerType.Name);
            EngineHost.FillSerializedFields(root.AddComponent(controllerType));
        }
    }
}
