/*
 * Shows the result screen for a card composite or settlement, with an evolution animation played
 * first when needed. onWillAppear only stores the result and the completion callback, then
 * finishes the transition. onAppear passes the result's card diffs to
 * CardEvolutionAnimationController. If any card evolved, that controller is pushed with
 * CompositeResultView as its finish callback, so the result view appears after the animation;
 * otherwise the view is shown directly. Closing the view runs the completion once and removes this
 * controller.
 */
using System;
using UnityEngine;
using GameKit;
using Lorderix.Cards;

namespace Lorderix
{
    /// <summary>
    /// VR演出上で合成/精算の完了画面を表示するコントローラー
    /// </summary>
    public sealed class CardModificationAnimationSubController : AppSceneSubController
    {
        [SerializeField]
        CardModificationView _compositeResultView;

        public static string SceneName { get { return "CardModificationAnimation"; } }

        private UserModification Result { get; set; }
        private Action Completion { get; set; }

        public static ControllerParameter GenerateParameter(UserModification result, Action completion)
        {
            return new ControllerParameter { { "result", result }, { "completion", completion } };
        }

        #region AppSceneSubController

        protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
        {
            Result = controllerParameter.GetValue<UserModification>("result");
            Completion = controllerParameter.GetValue<Action>("completion");
            completion (ControllerTransitionStatus.Completed);
        }

        protected override void onAppear()
        {
            // 獲得されたカードの中に「進化済み」かつ「進化を見ていない」カードが一枚でもあれば、進化演出を挟む
            ControllerParameter parameter;
            // CompositeResultView is the evolution controller's finish callback, so the result
            // view opens only after the animation ends.
            if (CardEvolutionAnimationController.TryGenerateParameter(Result.CardDiffs, CompositeResultView, out parameter))
            {
                AppApplication.AddSubController<CardEvolutionAnimationController>(parameter);
            }
            else
            {
                CompositeResultView();
            }
        }

        private void CompositeResultView()
        {
            _compositeResultView.Show(Result, OnCompletion);
        }

        private void OnCompletion()
        {
            // Clearing Completion after calling it keeps repeated closes from running it twice.
            if (Completion != null)
            {
                Completion();
                Completion = null;
            }
            AppApplication.RemoveController(this);
        }

        public override void OnClickedBackButton()
        {
            // Back is routed through the view's own close handling, which is expected to end in
            // OnCompletion.
            _compositeResultView.OnClickedCloseButton();
        }

        #endregion
    }
}
