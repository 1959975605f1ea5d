/*
 * Shows the event rules view at once and reports the transition as completed without any server
 * request.
 */
using System;
using Lorderix.EventRules;
using UnityEngine;
using GameKit;
using Lorderix.API.Events;

namespace Lorderix
{
    /// <summary>
    /// イベントの注意事項を表示する画面（個別イベントキャラＴＯＰ、イベントシナリオＴＯＰ画面から遷移し、
    /// 限定カード一覧、ボーナススコア条件画面、シナリオマップ1～3、イベントチャレンジＴＯＰを持つ）を管理するコントローラー
    /// </summary>
    public class EventRuleController : AppSceneSubController
    {
        [SerializeField]
        EventRuleView _eventRuleView;

        public static string SceneName { get { return "EventRule"; } }

        protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
        {
            _eventRuleView.Show();
            // completion is null-checked, so this controller tolerates being shown without a
            // transition callback.
            if(completion != null)
                completion(ControllerTransitionStatus.Completed);
        }
    }
}
