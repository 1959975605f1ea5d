/*
 * Handle returned for a queued load; it exposes its client's progress and is the key that
 * LoadProcessManager.Stop matches.
 */
using System;
using UnityEngine;

namespace GameKit
{
    public class LoadRequest
    {
        private DownloadClient _client;

        public LoadRequest(DownloadClient client)
        {
            _client = client;
        }

        public float Progress
        {
            get { return _client.Progress; }
        }
    }

}
