/*
 * Shows a message with one button per selection for a BeforeSelectAction structure, then sends the
 * chosen selection id to the server and ends the event with the response.
 */
using System.Linq;
using Lorderix.API.Quests;
using static Lorderix.Scripts.Commands.Talk;
using Lorderix.Structures.Quests;
using UnityEngine;

namespace Lorderix.Quests
{
    /// <summary>
    /// 選択ビュー
    /// </summary>
    public class SelectActionView : QuestEventView
    {
        #region members

        #region fields
        [SerializeField] TalkWindow _talkText;
        [SerializeField] SelectionWindow[] _selectionWindowViews;
        #endregion

        #region properties
        #endregion

        #endregion

        #region instance methods

        protected override bool TryShow(UserQuestSession session, Structures.Quests.Structure structure)
        {
            var rQuestExecute = structure as BeforeSelectAction;
            if (rQuestExecute != null)
            {
                Show(session, rQuestExecute);
                return true;
            }
            return false;
        }

        void Show(UserQuestSession session, BeforeSelectAction structure)
        {
            gameObject.SetActive(true);

            // Every window is hidden first, so windows filled by an earlier show with more
            // selections do not stay visible.
            foreach (var selectionWindowView in _selectionWindowViews)
            {
                selectionWindowView.gameObject.SetActive(false);
            }

            // Sets an empty speaker name, the default balloon and no slide animation.
            _talkText.Set(string.Empty, structure.Message, BalloonType.Default, SlideAnimationType.None);

            // Windows are filled in the order the selections enumerate, so there must be at least
            // as many windows as selections. Because item is declared inside the loop, each
            // button's lambda sends its own selection key.
            for (var i = 0; i < structure.Selections.Count; i++)
            {
                var item = structure.Selections.ElementAt(i);
                _selectionWindowViews[i].gameObject.SetActive(true);
                _selectionWindowViews[i].Set(item.Value, () =>
                {
                    OnClickedItem(item.Key);
                });
            }
        }

        /// <summary>
        /// 選択肢が選ばれたときの処理
        /// </summary>
        /// <param name="selectionId"></param>
        void OnClickedItem(string selectionId)
        {
            var request = UpdateSessionRequest.CreateForSelectAction(selectionId);
            AppSceneController.CommunicateServer<UpdateSessionResponse>(request, (response) =>
            {
                // The talk window is hidden only after the server responds, just before the
                // callback.
                _talkText.gameObject.SetActive(false);
                Callback(response);
            });
        }

        #endregion
    }
}
