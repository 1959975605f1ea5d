/*
 * Holds the result of choosing a quest location: a message and the QuestLocation entity. The
 * entity is fetched from the shared EntityCache by the received integer id instead of being built
 * from the dictionary.
 */
using System.Collections.Generic;
using GameKit;

namespace Lorderix.Structures.Quests
{
	public class AfterSelectLocation : Structure
	{
		private static class ValueKey
		{
			public const string Message = "message";
			public const string LocationId = "location_id";
		}

		public AfterSelectLocation() {

		}

		public string Message { get; private set; }
		public QuestLocation Location { get; private set; }

		protected override void DoInitialize(Dictionary<string, object> dictionary) {
			Message = dictionary.GetValue<string>(ValueKey.Message);
			Location = SingletonInstance<EntityCache>.SharedInstance.Get<QuestLocation>(dictionary.GetValue<int>(ValueKey.LocationId));
		}
	}
}
