/*
 * Prepares a risky-event confirmation: selection labels keyed by string and the script commands to
 * run.
 */
using Lorderix.Scripts;
using System.Collections.Generic;
using System.Linq;

namespace Lorderix.Structures.Quests
{
	public class BeforeConfirmRiskyEvent : Structure
    {
		private static class ValueKey
		{
			public const string Selections = "selections";
			public const string Statements = "statements";
		}

		public BeforeConfirmRiskyEvent() {

		}

		public Dictionary<string, string> Selections { get; private set; }
		public List<Command> Commands { get; private set; }

		protected override void DoInitialize(Dictionary<string, object> dictionary) {
			// Both keys and values are turned into strings, so numeric entries survive as text.
			Selections = dictionary.GetValue<Dictionary<string, object>>(ValueKey.Selections).ToDictionary(a => System.Convert.ToString(a.Key), a => System.Convert.ToString(a.Value));
			// Statements that are not dictionaries are skipped, and any for which Command.Create
			// returns null are dropped; the remaining commands keep their original order.
			Commands = dictionary.GetValue<List<object>>(ValueKey.Statements).OfType<Dictionary<string, object>>().Select(a => Command.Create(a)).Where(a => a != null).ToList();
		}
    }
}
