/*
 * Builds mail drafts for inquiries. AfterInitialize reads one address and a text map with three
 * sub-maps, "coin", "app" and "other". Each sub-map holds subject, body and button text and is
 * wrapped in a MailForm that shares the address. A MailForm opens the platform's mail handler
 * through a mailto URL. CreateOfflineMailForm builds a form without server data, using the
 * configured address and a generated body.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

namespace Lorderix.API.Inquiry
{
    public class GetMailTextResponse : ServerResponse
    {
        public MailForm CoinMailForm { get; private set; }
        public MailForm AppMailForm { get; private set; }
        public MailForm OtherMailForm { get; private set; }

        private class ValueKey
        {
            public static readonly string TextMap = "text_map";
            public static readonly string Address = "address";
        }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            // The indexer throws KeyNotFoundException if the address key is missing.
            var mailAddress = System.Convert.ToString(dictionary[ValueKey.Address]);
            var textMap = dictionary.GetValue<Dictionary<string, object>>(ValueKey.TextMap);
            CoinMailForm = new MailForm(mailAddress, textMap.GetValue<Dictionary<string, object>>("coin"));
            AppMailForm = new MailForm(mailAddress, textMap.GetValue<Dictionary<string, object>>("app"));
            OtherMailForm = new MailForm(mailAddress, textMap.GetValue<Dictionary<string, object>>("other"));
        }

        /// <summary>
        /// Holds one mail draft. Subject, body and address stay private and are only used to build
        /// the mailto URL, while Button is exposed for the caption.
        /// </summary>
        public class MailForm
        {
            private string _subject;
            private string _body;
            private string _mailAddress;
            public string Button { get; private set; }

	        /// <summary>
	        /// Used by CreateOfflineMailForm's object initializer, which can set the private fields
	        /// because it runs inside the class.
	        /// </summary>
	        private MailForm()
	        {
	        }

            public MailForm(string mailAddress, Dictionary<string, object> src)
            {
                _mailAddress = mailAddress;
                _subject = src.GetValue<string>("subject");
                _body = src.GetValue<string>("body");
                Button = src.GetValue<string>("button");
            }

            public void OpenUrl()
            {
                // Subject and body are percent-encoded so that spaces, line breaks and '&' cannot
                // break the query; for example "a b" becomes "a%20b". The address is inserted as
                // is.
                Application.OpenURL("mailto:" + _mailAddress + "?subject=" + System.Uri.EscapeDataString(_subject) + "&body=" + System.Uri.EscapeDataString(_body));
            }

            /// <summary>
            /// The body has a placeholder prompt for the inquiry text, the account id from the
            /// account service (created if none exists) and the operating system string.
            /// </summary>
            public static MailForm CreateOfflineMailForm(string buttonText, string subject) {
                return new MailForm {
                    Button = buttonText,
                    _subject = subject,
                    _mailAddress = AppConfig.InquiryMailAddress,
                    _body = new StringBuilder()
                        .Append("お問い合わせ内容:")
                        .AppendLine("<こちらに記載してください>").AppendLine()
	                    .Append("あなたのクライアントID:").AppendLine(GameKit.AccountService.SharedInstance.GetOrCreateAccount())
                        .Append("OS:").AppendLine(SystemInfo.operatingSystem)
	                    .ToString()
                };
            }
        }
    }
}
