/*
 * Exposes a single UserModification that AfterInitialize converts from the user_modification key.
 * No other key is read.
 */
using System.Collections.Generic;

namespace Lorderix.API.Cards
{
	public sealed class ConsumeCardExpPtResponse : ServerResponse
	{
		public ConsumeCardExpPtResponse() { }

		public UserModification UserModification { get; private set; }

		protected override void AfterInitialize(Dictionary<string, object> dictionary)
		{
			this.UserModification = ConvertTo<UserModification>(dictionary.GetValue(ValueKey.UserModification));
		}

		private static class ValueKey
		{
			public const string UserModification = "user_modification";
		}
	}
}
