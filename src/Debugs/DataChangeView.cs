/*
 * Sends a debug grant request built from eight input fields and confirms with an OK dialog once
 * the server replies. The field texts go into DataAddRequest unparsed, so an empty field arrives
 * as an empty string.
 */
using UnityEngine;
using UnityEngine.UI;
using Lorderix.API.Debug;
using Lorderix.API;

namespace Lorderix.Debugs
{
    public class DataChangeView : MonoBehaviour
    {
        [SerializeField]
        InputField _storyId;

        [SerializeField]
        InputField _daiaAmount;

        [SerializeField]
        InputField _impressionPt;

        [SerializeField]
        InputField _cardExpPt;

        [SerializeField]
        InputField _gachaPt;

        [SerializeField]
        InputField _gachaId;

        [SerializeField]
        InputField _itemId;

        [SerializeField]
        InputField _cardId;

        public void OnClickSubmitButton()
        {
            // Argument order must match the DataAddRequest constructor; every argument is a plain
            // string, so a swapped pair would still compile.
            var request = new DataAddRequest(_storyId.text, _daiaAmount.text, _impressionPt.text, _cardExpPt.text, _gachaPt.text, _gachaId.text, _itemId.text, _cardId.text);

            AppSceneController.CommunicateServer<EmptyResponse>(request, response =>
            {
                ModalDialog.ShowOK("完了", "付与しました", null, ModalDialog.SizeType.S);
            });
        }
    }
}
