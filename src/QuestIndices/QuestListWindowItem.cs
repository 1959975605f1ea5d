/*
 * Shows one quest row: its multi-line name, a click handler that passes the quest back, and at
 * most one of the new, clear and complete badges, chosen by the quest's cleared status.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.QuestIndices
{
    [AddComponentMenu("Scripts/Lorderix.QuestIndices/QuestIndices.QuestListWindowItem")]
    public class QuestListWindowItem : MonoBehaviour
    {
        [SerializeField] private Text _title;
        [SerializeField] private Button _button;
        [SerializeField] private Image _new;
        [SerializeField] private Image _clear;
        [SerializeField] private Image _complete;

        public void Show(Quest quest, System.Action<Quest> onClickedCallback)
        {
            _title.text = quest.MultiLineName;
            // Clearing listeners first means a reused row fires only the latest callback.
            _button.onClick.RemoveAllListeners();
            _button.onClick.AddListener(() => onClickedCallback(quest));
            // Each badge is set separately, so a status other than these three hides all of them.
            _new.gameObject.SetActive(quest.ClearedStatus == QuestStageClearedStatus.New);
            _clear.gameObject.SetActive(quest.ClearedStatus == QuestStageClearedStatus.Clear);
            _complete.gameObject.SetActive(quest.ClearedStatus == QuestStageClearedStatus.Complete);
        }
    }
}
