/*
 * A story period record that Initialize builds from a dictionary, reading its integer id and its
 * name from the "id" and "name" keys.
 */
using System.Collections.Generic;
using GameKit;

namespace Lorderix
{
	public sealed class StoryPeriodType : Entity
	{
		public int Id { get; private set; }

		public string Name { get; private set; }

		public override void Initialize (Dictionary<string, object> dictionary)
		{
			Id = dictionary.GetValue<int>(ValueKey.Id);
			Name = dictionary.GetValue<string>(ValueKey.Name);
		}

		private class ValueKey
		{
			public static readonly string Id = "id";
			public static readonly string Name = "name";
		}
	}
}
