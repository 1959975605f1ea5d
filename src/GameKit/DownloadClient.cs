/*
 * Base for download clients started through LoadNonRx with a completion callback and timeout.
 */
using System;
using UnityEngine;

namespace GameKit
{
	public abstract class DownloadClient : ClientBase
	{
		public abstract void LoadNonRx(Action<DownloadClient> completion, float timeoutInterval);
	}
}
