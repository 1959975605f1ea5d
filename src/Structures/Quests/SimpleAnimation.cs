/*
 * Keeps the received dictionary object itself, unparsed, for effects that need no typed fields.
 */
using System.Collections.Generic;

namespace Lorderix.Structures.Quests
{
	public class SimpleAnimation : Structure
	{
		public SimpleAnimation() {

		}

		public Dictionary<string, object> Dictionary { get; private set; }

		protected override void DoInitialize(Dictionary<string, object> dictionary) {
			Dictionary = dictionary;
		}
	}
}
