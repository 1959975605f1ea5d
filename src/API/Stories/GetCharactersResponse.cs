/*
 * Reads the list of characters from the "characters" entry.
 */
using System.Collections.Generic;
using Lorderix;

namespace Lorderix.API.Stories
{
	public sealed class GetCharactersResponse : ServerResponse
	{
		#region Value Keys
		private static class ValueKey
		{
			public const string Characters = "characters";
		}
		#endregion
		
		public GetCharactersResponse ()
		{
		}
		
		public List<Character> Characters { get; private set; }
		
		protected override void AfterInitialize (Dictionary<string, object> dictionary)
		{
			// Converted with Entity.ConvertToList with no presence check.
			Characters = Entity.ConvertToList<Character>(dictionary.GetValue(ValueKey.Characters));
		}
	}
}
