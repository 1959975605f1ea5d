/*
 * Carries the choices and prompt text for an action selection step. Every selection key and value
 * is converted to a string, so a numeric value like 2 becomes "2".
 */
using System.Collections.Generic;
using System.Linq;

namespace Lorderix.Structures.Quests
{
	public class BeforeSelectAction : Structure
	{
		static class ValueKey
		{
			public const string Selections = "selections";
			public const string Message = "message";
		}

		public BeforeSelectAction() {

		}

		public Dictionary<string, string> Selections { get; private set; }
		public string Message { get; private set; }

		protected override void DoInitialize(Dictionary<string, object> dictionary) {
			Selections = dictionary.GetValue<Dictionary<string, object>>(ValueKey.Selections).ToDictionary(a => System.Convert.ToString(a.Key), a => System.Convert.ToString(a.Value));
			Message = dictionary.GetValue<string>(ValueKey.Message);
		}
	}
}
