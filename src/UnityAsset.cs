/*
 * An entity holding an asset code. The Asset property resolves it through AssetManager on each
 * read instead of storing the asset.
 */
using System.Collections.Generic;
using GameKit;

namespace Lorderix
{
	public sealed class UnityAsset : Entity
	{
		public Asset Asset { get { return AssetManager.SharedInstance.GetAsset(Code); } }

		public string Code { get; private set; }

		public override void Initialize (Dictionary<string, object> dictionary)
		{
			Code = dictionary.GetValue<string>(ValueKey.Code);
		}

		private class ValueKey
		{
			public static readonly string Code = "code";
		}
	}
}
