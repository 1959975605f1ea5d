/*
 * Reads the story period types and pairs each one with its status counts, using the period type
 * list to drive the map.
 */
using System.Collections.Generic;
using System.Linq;
using Lorderix;

namespace Lorderix.API.Stories
{
	public sealed class GetPeriodTypesResponse : ServerResponse
	{
		#region Value Keys
		private static class ValueKey
		{
			public const string PeriodTypes = "period_types";
			public const string StatusCountMap = "status_count_map";
		}
		#endregion
		
		public GetPeriodTypesResponse ()
		{
		}
		
		public Dictionary<StoryPeriodType, StoryIndices.StatusCountMap> PeriodTypesStatusCountMap { get; private set; }
		
		protected override void AfterInitialize (Dictionary<string, object> dictionary)
		{
			var stories = Entity.ConvertToList<StoryPeriodType>(dictionary.GetValue(ValueKey.PeriodTypes));
			var periodTypeStatusCounts = dictionary.GetValue<Dictionary<string,object>>(ValueKey.StatusCountMap);
			
			// Each period type's Id is used as a string key into the counts, e.g. Id 5 reads "5",
			// and the nested dictionary it returns builds its StatusCountMap.
			PeriodTypesStatusCountMap = stories.ToDictionary(a=>a, a=>new StoryIndices.StatusCountMap(periodTypeStatusCounts.GetValue<Dictionary<string,object>>(a.Id.ToString())));
		}
	}
}
