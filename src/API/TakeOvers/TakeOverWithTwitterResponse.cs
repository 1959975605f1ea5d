/*
 * Keeps the authorization address returned for a Twitter-based take-over and opens it through
 * Application.OpenURL when OpenAuthorizeURL is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lorderix.API.TakeOvers
{
    public sealed class TakeOverWithTwitterResponse : ServerResponse
    {
        private static class ValueKey
        {
            public const string AuthorizeUrl = "authorize_url";
        }

        public TakeOverWithTwitterResponse() : base() { }

        /// <summary>
        /// The property is private, so OpenAuthorizeURL is the only way callers can use the
        /// address.
        /// </summary>
        private string AuthorizeUrl { get; set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            this.AuthorizeUrl = Convert.ToString(dictionary.GetValue<string>(ValueKey.AuthorizeUrl));
        }

        public void OpenAuthorizeURL()
        {
            Application.OpenURL(this.AuthorizeUrl);
        }
    }
}
