/*
 * Holds the authorization address from the server and opens it through Application.OpenURL when
 * asked; unlike the take-over variant, the address is also publicly readable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lorderix.API.Twitter
{
    public sealed class StartAuthorizationResponse : ServerResponse
    {
        private static class ValueKey
        {
            public const string AuthorizeURL = "authorize_url";
        }

        public StartAuthorizationResponse() : base() { }

        public string AuthorizeURL { get; private set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            // The object overload of Convert.ToString is used here, so a value that is not a
            // string is turned into its text form.
            this.AuthorizeURL = Convert.ToString(dictionary.GetValue(ValueKey.AuthorizeURL));
        }

        public void OpenAuthorizeURL()
        {
            Application.OpenURL(this.AuthorizeURL);
        }
    }
}
