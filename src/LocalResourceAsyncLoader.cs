/*
 * Loads a Resources asset asynchronously in a coroutine and then passes the loaded asset to a
 * callback.
 */
using System;
using System.Collections;
using GameKit;
using UnityEngine;

namespace Lorderix
{
	public class LocalResourceAsyncLoader
	{
		class LoadTask<T> where T : UnityEngine.Object
		{
			public string Path;
			public T loadedResouce;

			public IEnumerator Routine()
			{
				ResourceRequest req = Resources.LoadAsync<T>(Path);
				yield return req;
				// The as-cast gives null when no asset is found or it is not a T, so completion
				// can receive null.
				loadedResouce = req.asset as T;
			}
		}

		public static void Load<T>(string prefabPath, Action<T> completion) where T : UnityEngine.Object
		{
			var task = new LoadTask<T>();
			task.Path = prefabPath;
			AsyncTaskRunner.RunMainThreadCoroutine(task.Routine(), () => { completion(task.loadedResouce); });
		}
	}
}
