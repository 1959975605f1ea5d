/*
 * Reads the Twitter screen name returned by the server into a single string property.
 */
using System.Collections.Generic;
using Lorderix;

namespace Lorderix.API.Settings
{
	public sealed class GetTwitterScreenNameResponse : ServerResponse
	{
		#region Value Keys
		private static class ValueKey
		{
			public const string TwitterScreenName = "twitter_screen_name";
		}
		#endregion

		public GetTwitterScreenNameResponse ()
		{
		}
		
		public string TwitterScreenName { get; private set; } 
		
		protected override void AfterInitialize (Dictionary<string, object> dictionary)
		{
			// Assigned from GetValue<string> with no presence check.
			TwitterScreenName = dictionary.GetValue<string>(ValueKey.TwitterScreenName);
		}
	}
}
