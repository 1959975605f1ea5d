/*
 * Downloads the raw bytes at a URL at below-normal priority.
 */
using System;
using System.Net;
using UnityEngine;

namespace GameKit
{
	public sealed class BynaryClient : DownloadClient
	{
		public override ClientPriority Priority
		{
			get { return ClientPriority.BelowNormal; }
		}

		public BynaryClient(string url)
		{
			this.Url = url;
		}

		public string Url { get; private set; }
		public byte[] Response { get; private set; }

		public override void LoadNonRx(Action<DownloadClient> completion, float timeoutInterval)
		{
			RunNonRx(new WWW(this.Url), (www) =>
			{
				switch (StatusCode ?? HttpStatusCode.Continue)
				{
					case HttpStatusCode.OK:
						// The body bytes are kept in Response.
						this.Response = www.bytes;
						completion(this);
                        break;
					// Any other status, or none, hands completion null instead of the client.
					default: completion(null); break;
				}
			}, timeoutInterval);
		}
	}
}
