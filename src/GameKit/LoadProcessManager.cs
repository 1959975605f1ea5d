/*
 * Queues download tasks for variant assets and runs their clients under connection limits. Tasks
 * for the same asset code share one client, so one download can feed several callbacks. A client
 * starts only while fewer than six are running and its priority tier has room. When a client
 * finishes, every task using it is removed and called back, and the queue is scanned again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DateTime = System.DateTime;

namespace GameKit
{
	public class LoadProcessManager : SingletonInstance<LoadProcessManager>
	{
		const int MaxConnectionCount = 6;
		/// <summary>
		/// A client of priority p may start only while fewer running clients than this cap have a
		/// priority value of at least p's; with the Lowest cap of 3, three such running clients
		/// keep a new Lowest client waiting.
		/// </summary>
		readonly Dictionary<ClientPriority, int> MaxConnectionCountMap = new Dictionary<ClientPriority, int>()
		{
			{ClientPriority.Normal, 6},
			{ClientPriority.BelowNormal, 5},
			{ClientPriority.Lowest, 3},
		};

		class Task
		{
			public GameKit.Assets.VariantAsset asset;
			public LoadRequest request;
			public DownloadClient client;
			public Action<DownloadClient> callback;
			public float timeoutInterval;
		}

		List<DownloadClient> _processingClients = new List<DownloadClient>();
		List<Task> _tasks = new List<Task>();

		public LoadProcessManager() {}

		public LoadRequest Start(GameKit.Assets.VariantAsset asset, Action<DownloadClient> callback, float timeoutInterval)
		{
			var task = new Task();
			task.callback = callback;
			task.asset = asset;
			task.timeoutInterval = timeoutInterval;
			// A task for an asset code that is already queued reuses that task's client instead of
			// creating one.
			var existingTask = this._tasks.Find(a => a.asset.AssetCode == asset.AssetCode);
			if (existingTask != null)
			{
				task.client = existingTask.client;
			}
			else
			{
				task.client = task.asset.CreateClient();
			}
			// Each task gets its own request, but shared tasks report the same client's progress.
			task.request = new LoadRequest(task.client);
			this._tasks.Add(task);
			TryPushProcess();
			return task.request;
		}

		public void Stop(LoadRequest request)
		{
			var task = this._tasks.Find(a => a.request == request);
			if (task != null)
			{
				this._tasks.Remove(task);
				// The client is stopped only when no remaining task still uses it.
				if (!this._tasks.Any(a => a.client == task.client)) // preventing sharing client
				{
					// Only a running client is stopped; a queued one just loses its task, and the
					// queue is rescanned after a zero-second wait.
					if (this._processingClients.Remove(task.client))
					{
						task.client.Stop();
						ActionChainManager.Create().Wait(0.0f).Add(TryPushProcess).Execute();
					}
				}
			}
		}

		public void Clear()
		{
			this._tasks.Clear();
			this._processingClients.Clear();
		}

		void OnCompleted(DownloadClient client)
		{
			this._processingClients.Remove(client);
			// The index advances only when nothing was removed, because RemoveAt shifts the next
			// task into slot i.
			for (var i = 0; i < _tasks.Count; )
			{
				if (_tasks[i].client == client)
				{
					var task = _tasks[i];
					_tasks.RemoveAt(i);
					if (task.callback != null)
					{
						task.callback(client);
					}
					continue;
				}
				++i;
			}
			TryPushProcess();
		}

		int GetIdleConnectionCount(ClientPriority priority)
		{
			var usingConnectionCount = this._processingClients.Where(a => (int)a.Priority >= (int)priority).Count();
			return this.MaxConnectionCountMap[priority] - usingConnectionCount;
		}

		void TryPushProcess()
		{
			// Tasks with the most progress are tried first; tasks sharing a running client are
			// skipped by the Contains check.
			foreach (var task in this._tasks.OrderByDescending(a => a.client.Progress))
			{
				// Global cap of six running clients across all priorities.
				if (this._processingClients.Count >= MaxConnectionCount)
				{
					break;
				}
				if (this._processingClients.Contains(task.client))
				{
					continue;
				}
				if (GetIdleConnectionCount(task.client.Priority) == 0)
				{
					continue;
				}
				this._processingClients.Add(task.client);
				task.client.LoadNonRx(OnCompleted, task.timeoutInterval);
			}
		}
	}
}
