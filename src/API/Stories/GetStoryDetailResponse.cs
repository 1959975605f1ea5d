/*
 * Reads the detail of one story: the story itself, its chapter, its actresses, the writer name and
 * the characters in it. Each property is converted independently from its own key, with no
 * presence checks or cross-links between them.
 */
using System.Collections.Generic;
using Lorderix;

namespace Lorderix.API.Stories
{
	public sealed class GetStoryDetailResponse : ServerResponse
	{
		#region Value Keys
		private static class ValueKey
		{
			public const string Story = "story";
			public const string Chapter = "chapter";
			public const string Actresses = "actresses";
			public const string WriterName = "writer_name";
			public const string Characters = "characters";
		}
		#endregion
		
		public GetStoryDetailResponse ()
		{
		}

		public Story Story { get; private set; }
		public Chapter Chapter { get; private set;}
		public List<StoryActress> Actresses { get; private set; }
		public string WriterName { get; private set; }
		public List<Character> Characters { get; private set; }
		
		protected override void AfterInitialize (Dictionary<string, object> dictionary)
		{
			// Entity.ConvertTo and ConvertToList do the typed conversion; this method only routes
			// each key to its property.
			Story = Entity.ConvertTo<Story>(dictionary.GetValue(ValueKey.Story));
			Chapter = Entity.ConvertTo<Chapter>(dictionary.GetValue(ValueKey.Chapter));
			Actresses = Entity.ConvertToList<StoryActress>(dictionary.GetValue(ValueKey.Actresses));
			WriterName = dictionary.GetValue<string>(ValueKey.WriterName);
			Characters = Entity.ConvertToList<Character>(dictionary.GetValue(ValueKey.Characters));
		}
	}
}
