/*
 * Sends a server request and routes the parsed response to one of three optional callbacks. Load
 * builds an HTTP client for the request URL and picks GET or POST from the request. When the reply
 * arrives, the response object is built from the client and classified by NetworkErrorHandler. The
 * matching callback then receives it.
 */
using System;

using UnityEngine;

using GameKit;

using Lorderix.API;

namespace Lorderix
{
    public class ServerCommunicator
    {
        public static void Load<T>( ServerRequest request, System.Action<T> onSuccess, System.Action<T> onFailed = null, System.Action<T> onInterrupted = null ) where T : ServerResponse, new()
        {
            var rest = new GKHttpClient( request.URL );

            // Runs when the HTTP call returns and turns the raw client into a typed response
            // before classifying it.
            Action<GKHttpClient> process = ( _rest ) =>
            {
                var _res    = request.CreateResponseAndInitialize<T>( _rest );

                // サーバーサイドからのメッセージで処理分岐
                var result  = new NetworkErrorHandler().Handle( _res );
                // Failue and any unlisted result both go to onFailed. Each callback is optional,
                // and a null one is skipped.
                switch ( result )
                {
                    case NetworkErrorHandler.Result.Success:
                        onSuccess?.Invoke( _res );
                        break;

                    case NetworkErrorHandler.Result.Failue:
                        onFailed?.Invoke( _res );
                        break;

                    case NetworkErrorHandler.Result.Interrupt:
                        onInterrupted?.Invoke( _res );
                        break;

                    default:
                        onFailed?.Invoke( _res );
                        break;
                }
            };

            // A method type other than GET or POST sends nothing, and no callback is ever called.
            switch ( request.MethodType )
            {
                case MethodType.GET:
                    rest.GETNonRx( request.QueryDictionary, process, 30f );
                    break;
                case MethodType.POST:
                    rest.POSTNonRx( request.QueryDictionary, process, 30f );
                    break;
            }
        }
    }
}
