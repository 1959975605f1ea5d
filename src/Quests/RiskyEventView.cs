/*
 * Plays the risky-event animation for a RiskyEventAnimation structure by handing its outcome,
 * three character ids and three dresses to a sub-controller. It ends the event with a null
 * response when the animation reports completion.
 */
using Lorderix.Structures.Quests;
using UnityEngine;

namespace Lorderix.Quests
{
    /// <summary>
    /// ピンチイベントビュー
    /// </summary>
    public class RiskyEventView : QuestEventView
    {
        #region members

        #region fields

        [SerializeField] SpriteStudioLayer _spriteStudioLayer;

        #endregion

        #region properties

        #endregion
        #endregion

        #region instance methods

        protected override bool TryShow(UserQuestSession session, Structures.Quests.Structure structure)
        {
            // Returns false for any structure that is not a RiskyEventAnimation.
            var rQuestExecute = structure as RiskyEventAnimation;
            if (rQuestExecute != null)
            {
                Show (session, rQuestExecute);
                return true;
            }
            return false;
        }

        void Show(UserQuestSession session, RiskyEventAnimation structure)
        {
            // There is no server call here; the completion lambda reports with a null response.
            var parameter = QuestRiskyEventAnimationController.GenerateParameter(structure.Succeeded, structure.CenterCharacterId, structure.LeftCharacterId, structure.RightCharacterId, structure.CenterCharacterDress, structure.LeftCharacterDress, structure.RightCharacterDress, () =>
            {
                Callback(null);
            });
            AppApplication.AddSubController<QuestRiskyEventAnimationController>(parameter);
        }
        #endregion
    }
}
