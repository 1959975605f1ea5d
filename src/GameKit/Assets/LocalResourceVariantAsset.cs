/*
 * Loads an asset from Unity's Resources folder by its path, either at once with Resources.Load or
 * in steps with Resources.LoadAsync run as a main-thread coroutine. The path also serves as the
 * asset code and as the only entry written by ToDictionary. Named sub-objects are not supported,
 * it never reports itself as an asset bundle, and CreateClient returns the type's default value
 * instead of a download client.
 */
namespace GameKit.Assets
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	public sealed class LocalResourceVariantAsset : VariantAsset
	{
		/// <summary>
		/// The private constructor leaves CreateLocalResource as the only way to build an instance,
		/// so LocalPath is set exactly once.
		/// </summary>
		private LocalResourceVariantAsset()
		{
		}

		public string LocalPath { get; private set; }

		public static LocalResourceVariantAsset CreateLocalResource(string localPath)
		{
			var source = new LocalResourceVariantAsset() { LocalPath = localPath };
			return source;
		}

		public override string AssetCode
		{
			get
			{
				return this.LocalPath;
			}
		}

		protected override UnityEngine.Object GetMainAsset(Type T, out string assetName)
		{
			// Resources loads by path alone, so there is no separate asset name to report.
			assetName = string.Empty;

			return Resources.Load(this.LocalPath, T);
		}

		protected override AsyncTask GetMainAssetAsync(Type T, Action<string, UnityEngine.Object> completion)
		{
			ResourceRequest request = Resources.LoadAsync(this.LocalPath, T);
			
			// The completion runs once the coroutine from RunInternal ends, and receives an empty
			// name and request.asset; that asset is null when nothing at LocalPath matches type T.
			return AsyncTaskRunner.RunMainThreadCoroutine(this.RunInternal(request), () =>
			{
				completion?.Invoke(string.Empty, request.asset);
			});
		}

		protected override AsyncTask GetObjectAsync(Type T, string name, Action<UnityEngine.Object> completion)
		{
			// Whatever name is asked for, the chain hands null to completion.
			return ActionChainManager.Create()
                                .Wait(0)
                                .Add(() =>
                                {
                                    completion.Invoke(null);
                                })
                                .Execute();
		}

		public override bool IsAssetBundle
		{
			get
			{
				return false;
			}
		}

		public override Dictionary<string, object> ToDictionary()
		{
			return new Dictionary<string, object>() { { ValueKey.LocalPath, this.LocalPath } };
		}

		public override DownloadClient CreateClient()
		{
			return default(DownloadClient);
		}

		private sealed class ValueKey
		{
			public static readonly string LocalPath = "local_path";
		}
	}
}
