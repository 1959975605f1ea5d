/*
 * Sends GET and POST requests at normal priority, stores the response text in Response and calls
 * completion from each RunNonRx callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameKit
{
	public sealed class HttpClient : ClientBase
	{
		public override ClientPriority Priority
		{
			get { return ClientPriority.Normal; }
		}

        public string Response { get; private set; }

		public void GETNonRx(string url, Dictionary<string, string> queryDictionary, Action<HttpClient> completion, float timeoutInterval)
		{
            // A null dictionary counts as empty; the query is appended to the URL.
            var queryDic = (queryDictionary == null) ? new Dictionary<string, string>() : queryDictionary;
            var query = WWWUtil.CreateQuery(queryDic);
            RunNonRx(new WWW(WWWUtil.ConnectUrlAndQuery(url, query)), (www) =>
			{
				// When the callback receives null, Response keeps its earlier value.
				if (www != null) Response = www.text;
                completion(this);
			}, timeoutInterval);
		}

		public void POSTNonRx(string url, WWWForm form, Action<HttpClient> completion, float timeoutInterval)
		{
            var www = new WWW(url, form);
			RunNonRx(www, (WWW) =>
			{
				if (WWW != null) Response = WWW.text;
                completion(this);
			}, timeoutInterval);
		}
	}
}
