/*
 * Shows a pause panel that lists quest tasks with cleared markers and current parameter values,
 * and offers retire, go-to-my-page and resume actions. Show does nothing during the tutorial,
 * fills the task rows only on its first call and reuses them after that. Retiring asks for
 * confirmation in a yes/no dialog, sends a retire request to the server and switches to
 * MypageController once the response arrives. Resume only hides the panel.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Lorderix.API.Quests;
using Lorderix.Structures;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Quests
{
    public class SuspensionView : MonoBehaviour
    {
        [SerializeField] private Text[] _taskTexts;
        [SerializeField] private Image[] _clearedTaskImages;
        [SerializeField] private Text _reputation;
        [SerializeField] private Text _guts;
        [SerializeField] private Text _tension;

        private bool _initialized;

        public void Show(List<ViewQuestTask> tasks)
        {
            if (UserService.SharedInstance.User.GameStatus.IsTutorial())
            {
                return;
            }
            // Task rows are filled once, so later calls show them unchanged even if a task has
            // been cleared since.
            if (_initialized == false)
            {
                // Pairs each task with its index; more tasks than text or image slots throws an
                // index error.
                foreach (var e in tasks.Select((v, i) => new { v, i }))
                {
                    _clearedTaskImages[e.i].gameObject.SetActive(e.v.Cleared);
                    _taskTexts[e.i].text = e.v.Description;
                }    
            }
            gameObject.SetActive(true);
            _initialized = true;
        }

        public void SetParameter(int reputation, float guts, float tension)
        {
            _reputation.text = reputation.ToString();
            // Guts is shown offset by 50, e.g. 80 displays as "30%".
            _guts.text = (guts - 50f).ToString() + "%";
            _tension.text = tension.ToString();
        }

        public void OnClickedRetireButton()
        {
            var builder = new StringBuilder();
            builder.AppendLine("獲得アイテムや報酬は手に入りません。");
            builder.Append("本当にリタイアしますか？");
            ModalDialog.ShowYesNo("確認", builder.ToString(),
                yes =>
                {
                    // Answering no closes the dialog without sending a request.
                    if (yes)
                    {
                        var request = new RetireSessionRequest();
                        AppSceneController.CommunicateServer<RetireSessionResponse>(request,
                            response => { AppApplication.SwitchController<MypageController>(); });
                    }
                }, ModalDialog.SizeType.S);
        }

        public void OnClickedMypageButton()
        {
            AppApplication.SwitchController<MypageController>();
        }

        public void OnClickedRestartButton()
        {
            // Hiding the panel resumes play; _initialized stays true, so the next Show does not
            // refill the tasks.
            gameObject.SetActive(false);
        }
    }
}
