using System;
using System.Net;

namespace GameKit {
    /// <summary>
    ///     <para>@ja HTTPクライアント例外</para>
    ///     <para>@en 		HttpClientException</para>
    /// </summary>
    public class HttpClientException : Exception {

        /// <summary>
        ///     <para>@ja リクエスト失敗時のHTTPステータスコード</para>
        ///     <para>@en 		HTTP status code at the time of a request failure</para>
        /// </summary>
        public HttpStatusCode StatusCode {
            get;
            protected set;
        }

        /// <summary>
        /// Carries only the status code; the exception message is left as the base default.
        /// </summary>
        public HttpClientException (HttpStatusCode statusCode) {
            this.StatusCode = statusCode;
        }
    }
}
