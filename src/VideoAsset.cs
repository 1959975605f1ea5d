/*
 * Describes a video asset by its url and an integer version, each read directly from its own key
 * with no nested conversion.
 */
using System.Collections.Generic;

namespace Lorderix
{
	/// <summary>
	/// ビデオアセット
	/// </summary>
	public sealed class VideoAsset : Entity
	{
		static class ValueKey
		{
			public const string Url = "url";
			public const string Version = "version";
		}

		/// <summary>
		/// Url を取得します。
		/// </summary>
		public string Url { get; private set; }

		/// <summary>
		/// Version を取得します。
		/// </summary>
		public int Version { get; private set; }

		public override void Initialize(Dictionary<string, object> dictionary) {
			Url = dictionary.GetValue<string>(ValueKey.Url);
			Version = dictionary.GetValue<int>(ValueKey.Version);
		}
	}
}
