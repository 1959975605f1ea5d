/*
 * Plays the card evolution animation for one or more cards, one after another. A parameter comes
 * either from GenerateParameter (a single card looked up by id) or from TryGenerateParameter
 * (every diff whose card evolved just now). onWillAppear reads it, queues four scenes per card,
 * starts the asset loads and reports completion only after all of them finish. onAppear builds a
 * SpriteStudio controller from the loaded prefab, plays the queue and removes this controller at
 * the end. The finish callback then runs once from OnDisappear, or straight away when there are no
 * cards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Lorderix.SpriteStudio;
using GameKit;
using Lorderix.CardEvolutionAnimations;

namespace Lorderix
{
    /// <summary>
    /// カード進化アニメーション
    /// </summary>
    public class CardEvolutionAnimationController : AppSceneSubController
    {
        [SerializeField]
        SpriteStudioLayer _spriteStudioLayer;

        public static string SceneName { get { return "CardEvolutionAnimation"; } }

        /// <summary>
        /// Shared by onWillAppear, which queues the scenes, onAppear, which plays them, and
        /// OnClickedScreen, which forwards taps to it.
        /// </summary>
        AnimationPlayer _animationPlayer = new AnimationPlayer();
        GameObject _prefab;
        /// <summary>
        /// Invoked at most once through OnDisappear, which clears it afterwards; the empty-cards
        /// path in onWillAppear invokes it directly instead.
        /// </summary>
        Action _onFinished;

        public static ControllerParameter GenerateParameter(int cardId, bool special, Action onFinished)
        {
            return new ControllerParameter { 
                { "cards", new List<Card> { EntityCache.SharedInstance.Get<Card>(cardId) } }, 
                { "specials", new List<bool> { special } },
                { "on_finished", onFinished },
            };
        }

        /// <summary>進化演出に必要なControllerParameterを生成する</summary>
        /// <param name="diffs">合成または強化によって得られた全ての差分</param>
        /// <param name="onFinished">進化演出終了時のコールバック</param>
        /// <param name="parameter">生成したControllerParameterの格納先</param>
        public static bool TryGenerateParameter(List<Lorderix.UserModifications.CardDiff> diffs, Action onFinished, out ControllerParameter parameter)
        {
            // cards and specials are filled together, so the same index refers to the same diff in
            // both lists.
            var cards    = new List<Card>();
            var specials = new List<bool>();
            foreach (var diff in diffs) {
                // Only diffs that evolved now are kept; for example, diffs [A evolved, B not, C
                // evolved] give cards [A, C] and specials [A.Special, C.Special].
                if (diff.EvolvedNow) {
                    cards   .Add(diff.Card);
                    specials.Add(diff.UserCard.Special);
                }
            } 
            // parameter is assigned even when false is returned, so callers always get a usable
            // value.
            parameter = new ControllerParameter {
                { "cards", cards },
                { "specials", specials },
                { "on_finished", onFinished },
            };
            return cards.Count > 0; // 進化したカードが一枚でもあれば true
        }

        #region AppSceneSubController

        protected override void onWillAppear (ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
        {
            if(controllerParameter == null) {
                // A null parameter falls back to card id 1000, not special, with no finish
                // callback.
                controllerParameter = GenerateParameter(1000, false, null);
            }
            var cards      = controllerParameter.GetList<Card>("cards");
            var specials   = controllerParameter.GetList<bool>("specials");
            _onFinished    = controllerParameter.GetValue<Action>("on_finished", null);

            // With no cards, the transition is cancelled and the finish callback fires at once;
            // nothing is queued or loaded.
            if (cards.Count == 0)
            {
                completion(ControllerTransitionStatus.Canceled);
                if (_onFinished != null) _onFinished();
                return;
            }

            List<AsyncTask> asyncTasks = new List<AsyncTask>();
            
            // 入力値が渡された順にアニメーションをキューに入れる
            for (int i = 0; i < cards.Count; i++)
            {
                Card card = cards[i];
                // specials is read with the same index, so it must be at least as long as cards.
                bool special = specials[i];
                // Scene1 and Scene3 append their own loading tasks to asyncTasks through the ref
                // argument; Scene2 and Scene3Loop add none.
                _animationPlayer.EnqueueScene (new Lorderix.CardEvolutionAnimations.Scene1 (card.Id, special, ref asyncTasks));
                _animationPlayer.EnqueueScene (new Lorderix.CardEvolutionAnimations.Scene2 ());
                _animationPlayer.EnqueueScene (new Lorderix.CardEvolutionAnimations.Scene3 (card, ref asyncTasks));
                _animationPlayer.EnqueueScene(new Lorderix.CardEvolutionAnimations.Scene3Loop());
            }

            // The shared scene prefab loads alongside the per-scene tasks, and _prefab is set only
            // when its task completes.
            asyncTasks.Add(SpriteStudioUtil.GetAssetBundlePrefabAsync("card_evolution_animation", "scene", (GameObject prefab) =>
            {
                _prefab = prefab;
            }));

            // Completion is reported only after every task in asyncTasks has finished, so onAppear
            // can rely on _prefab being set.
            AsyncTaskRunner.RunMainThreadCoroutine(SpriteStudioUtil.WaitLoadingCoroutine(asyncTasks), () =>
            {
                completion(ControllerTransitionStatus.Completed);
            });
        }

        protected override void onAppear ()
        {
            Lorderix.SpriteStudio.Controller ssController = _spriteStudioLayer.Create(_prefab);

            // Once the whole queue has played, the controller removes itself, which leads to
            // OnDisappear and the finish callback.
            StartCoroutine(_animationPlayer.PlayCoroutine(ssController, () => {
                AppApplication.RemoveController(this);
            }));
        }

        public void OnClickedScreen()
        {
            if (_animationPlayer != null)
            {
                _animationPlayer.Click();
            }
        }

        public override void OnDisappear ()
        {
            // Clearing the field after the call keeps a second disappearance from firing the
            // callback again.
            if (_onFinished != null) {
                _onFinished();
                _onFinished = null;
            }
        }

        #endregion
    }
}
