/*
 * Reads the chapter list and, separately, a per-chapter status count map keyed by chapter ID.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Lorderix;

namespace Lorderix.API.Stories
{
	public sealed class GetChaptersResponse : ServerResponse
	{
		#region Value Keys
		private static class ValueKey
		{
			public const string Chapters = "chapters";
			public const string StatusCountMap = "status_count_map";
		}
		#endregion
		
		public GetChaptersResponse ()
		{
		}

		public List<Chapter> Chapters { get; private set; }
		public Dictionary<int, StoryIndices.StatusCountMap> ChaptersStatusCountMap { get; private set; }
		
		protected override void AfterInitialize (Dictionary<string, object> dictionary)
		{
			Chapters = Entity.ConvertToList<Chapter>(dictionary.GetValue(ValueKey.Chapters));
			var statusCountMap = dictionary.GetValue<Dictionary<string,object>>(ValueKey.StatusCountMap);
			// Keys are numeric strings, e.g. "3" becomes chapter ID 3, and each value must be a
			// nested dictionary, since the cast throws otherwise.
			ChaptersStatusCountMap = statusCountMap.ToDictionary(a => Convert.ToInt32(a.Key), a => new StoryIndices.StatusCountMap((Dictionary<string,object>)a.Value));
		}
	}
}
