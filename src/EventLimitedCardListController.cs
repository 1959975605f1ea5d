/*
 * Requests the event's limited-card list from the server while the screen is about to appear,
 * shows the response in the view, and only then reports the transition as completed. completion is
 * handed to the request helper as well as being called in the success callback.
 */
using System;
using UnityEngine;
using GameKit;
using Lorderix.API.Event.LimitedCards;
using Lorderix.EventLimitedCardLists;

namespace Lorderix
{
    /// <summary>
    /// 限定カード一覧画面のコントローラ
    /// </summary>
    public class EventLimitedCardListController : AppSceneSubController
    {
        [SerializeField]
        EventLimitedCardListView _eventLimitedCardListView;

        public static string SceneName { get { return "EventLimitedCardList"; } }

        protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
        {
            var request = new IndexRequest();
            CommunicateServerOnWillAppear<IndexResponse>(request, (response) =>
            {
                _eventLimitedCardListView.Show(response);
                completion(ControllerTransitionStatus.Completed);
            }, completion);
        }
    }
}
