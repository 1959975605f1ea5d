/*
 * Base for quest event views. The public TryShow offers a structure to the subclass's TryShow, and
 * only when that accepts it are the completion callback and the structure's session status stored.
 * A subclass ends its event by calling Callback, which passes the stored status along with the
 * response.
 */
using System;
using Lorderix.API.Quests;
using Lorderix.Structures.Quests;
using UnityEngine;

namespace Lorderix.Quests
{
    /// <summary>
    /// クエストイベントビューの基底
    /// </summary>
    public abstract class QuestEventView : MonoBehaviour
    {
        #region memebers
        Action<UpdateSessionResponse, ViewSessionStatus> _callback;

        ViewSessionStatus _viewSessionStatus;
        #endregion

        #region interface

        #region propeches
        protected QuestController Controller { get; private set; }
        #endregion

        public void Initialize(QuestController controller)
        {
            Controller = controller;
        }

        /// <summary>
        /// 表示を試行する
        /// </summary>
        /// <returns>成功したらtrue、失敗したらfalse</returns>
        public bool TryShow(UserQuestSession session, Structures.Quests.Structure structure, Action<UpdateSessionResponse, ViewSessionStatus> callback)
        {
            // When the subclass declines, the callback and status stored earlier stay as they
            // were.
            if (TryShow(session, structure))
            {
                _callback = callback;
                _viewSessionStatus = structure.ViewSessionStatus;
                return true;
            }
            return false;
        }
        #endregion

        #region event

        protected void Callback(UpdateSessionResponse response = null)
        {
            // Cleared before the call, so the callback fires at most once per accepted TryShow and
            // may start the next event with a new callback.
            if (_callback != null)
            {
                var callback = _callback;
                _callback = null;
                callback(response, _viewSessionStatus);
            }
        }
        #endregion

        #region abstract methods

        protected abstract bool TryShow(UserQuestSession session, Structures.Quests.Structure structure);
        #endregion
    }
}
