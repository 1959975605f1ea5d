/*
 * Base for each API request: subclasses give a path and HTTP method and fill parameters in their
 * constructors; the base exposes the full URL, the parameter dictionary and a typed response
 * builder.
 */
using System.Collections.Generic;
using GameKit;

namespace Lorderix.API
{
    public abstract class ServerRequest
    {
        public abstract string RequestPath { get; }
        public abstract MethodType MethodType { get; }

        /// <summary>
        /// Recomputed on each read, so paths that depend on game state follow it.
        /// </summary>
        public string URL { get { return UrlUtil.Combine(AppConfig.APIBaseURL, RequestPath); } }
        
        public Dictionary<string, object> QueryDictionary
        {
            get
            {
                if (_requestParameter == null)
                {
                    return null;
                }
                return _requestParameter.Parameter;
            }
        }

        private RequestParameter _requestParameter = new RequestParameter();
        
        protected RequestParameter RequestParameter
        {
            get
            {
                return _requestParameter;
            }
            set
            {
                _requestParameter = value;
            }
        }

        /// <summary>
        /// Builds a T and initializes it from the client's response body and status code.
        /// </summary>
        public T CreateResponseAndInitialize<T>(GKHttpClient client) where T : ServerResponse, new()
        {
            var response = new T();
            response.Initialize(client.Response, client.StatusCode);
            return response;
        }
    }
}
