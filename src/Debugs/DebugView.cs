/*
 * Debug menu wired to UI buttons. Closing hides this panel's own GameObject, and the sample
 * buttons replace the current controller through AppApplication.SwitchController with no
 * parameter. One button wipes PlayerPrefs, and the reset and tutorial-skip buttons send server
 * requests. Both server calls follow one pattern: build a request, send it through
 * AppSceneController.CommunicateServer expecting EmptyResponse, and show a small OK dialog only
 * from the response callback, so nothing appears until the server answers.
 */
using UnityEngine;
using UnityEngine.UI;
using Lorderix;

using Lorderix.API;
using Lorderix.API.Debug;

namespace Lorderix.Debugs
{
    public class DebugView : MonoBehaviour
    {

        public void OnClickCloseButton()
        {
            gameObject.SetActive(false);
        }

        public void OnClickLive2DButton()
        {
            AppApplication.SwitchController<Live2dSampleController>(null);
        }

        public void OnClickCardImageButton()
        {
            AppApplication.SwitchController<CardSampleController>(null);
        }

        public void OnClickStoryButton()
        {
            AppApplication.SwitchController<StorySampleController>(null);
        }
        public void OnClickCharacterImageButton()
        {
            AppApplication.SwitchController<CharacterImageSampleController>(null);
        }
        public void OnClickBackgroundImageButton()
        {
            AppApplication.SwitchController<BackgroundImageSampleController>(null);
        }
        public void OnClickMissionAnimationButton()
        {
            AppApplication.SwitchController<MissionAnimationSampleController>(null);
        }
        public void OnClickQuestEventButton()
        {
            AppApplication.SwitchController<QuestEventSampleController>(null);
        }
        public void OnClickClearLocalStrageButton()
        {
            // Removes every PlayerPrefs key and value stored for the app, not only debug ones.
            PlayerPrefs.DeleteAll();
        }
        public void OnClickResetButton()
        {
            var request = new ResetRequest();

            AppSceneController.CommunicateServer<EmptyResponse>(request, response =>
            {
                ModalDialog.ShowOK("完了", "リセットしました", null, ModalDialog.SizeType.S);
            });

        }
        public void OnClickTutorialSkipButton()
        {
            var request = new Lorderix.API.Debug.SkipRequest();

            AppSceneController.CommunicateServer<EmptyResponse>(request, response =>
            {
                ModalDialog.ShowOK("完了", "チュートリアル終了しました", null, ModalDialog.SizeType.S);
            });
        }
    }
}
