/*
 * Sets the labels of three inquiry buttons, for coin, app and other mail forms, from each form's
 * Button text.
 */
using UnityEngine;
using UnityEngine.UI;
using Lorderix.API;
using Lorderix.API.Inquiry;

namespace Lorderix
{
    public class MailpageView : MonoBehaviour
    {
        #region serialized
        [SerializeField]
        Button _coinButton;

        [SerializeField]
        Button _appButton;

        [SerializeField]
        Button _otherButton;

        [SerializeField]
        Text _coinText;

        [SerializeField]
        Text _appText;

        [SerializeField]
        Text _otherText;
        #endregion serialized

        /// <summary>
        /// Each of the three forms is read directly, so none may be null. Only texts are set here;
        /// no click handlers are attached.
        /// </summary>
        public void Initialize(GetMailTextResponse.MailForm coinMailForm, GetMailTextResponse.MailForm appMailForm, GetMailTextResponse.MailForm otherMailForm) {
			_coinText.text = coinMailForm.Button;
			_appText.text = appMailForm.Button ;
			_otherText.text = otherMailForm.Button ;
		}
    }
}
