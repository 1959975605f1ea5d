/*
 * Reads the chapter tags and a map from tag ID to chapters, and joins them into a map from each
 * tag object to its chapter list.
 */
using System.Collections.Generic;
using System.Linq;
using Lorderix;

namespace Lorderix.API.Stories
{
	public sealed class GetChapterTagsResponse : ServerResponse
	{
		#region Value Keys
		private static class ValueKey
		{
			public const string TagIdAndChaptersMap = "tag_id_and_chapters_map";
			public const string Tags = "tags";
		}
		#endregion
		
		public GetChapterTagsResponse ()
		{
		}
		
		public Dictionary<ChapterTag, List<Chapter>> TagAndChaptersMap { get; private set; }
		
		protected override void AfterInitialize (Dictionary<string, object> dictionary)
		{
			var tags = Entity.ConvertToList<ChapterTag>(dictionary.GetValue(ValueKey.Tags));
			var tagIdAndChaptersMap = dictionary.GetValue<Dictionary<string, object>>(ValueKey.TagIdAndChaptersMap);
			
			// Each map key such as "4" is converted to int and matched with First to a tag of that
			// Id; First throws when no tag matches, so every key needs a tag.
			TagAndChaptersMap = tagIdAndChaptersMap.ToDictionary(_ => tags.First(tag => tag.Id == System.Convert.ToInt32(_.Key)), _ => Entity.ConvertToList<Chapter>(_.Value));
		}
	}
}
