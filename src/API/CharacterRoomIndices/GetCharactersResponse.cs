/*
 * Parses the same way as the Albums GetCharactersResponse, but as a separate type in this
 * namespace: the characters key becomes a list of Character.
 */
using System.Collections.Generic;

namespace Lorderix.API.CharacterRoomIndices
{
	public sealed class GetCharactersResponse : ServerResponse
	{
		public GetCharactersResponse() { }

		public List<Character> Characters { get; private set; }

		protected override void AfterInitialize(Dictionary<string, object> dictionary)
		{
			this.Characters = ConvertToList<Character>(dictionary.GetValue(ValueKey.Characters));
		}

		private static class ValueKey
		{
			public const string Characters = "characters";
		}
	}
}
