/*
 * Holds the commands for a special event. They are built from the statements list by keeping only
 * dictionary entries and dropping those for which Command.Create returns null.
 */
using System.Collections.Generic;
using System.Linq;
using Lorderix.Scripts;

namespace Lorderix.Structures.Quests
{
	/// <summary>
	/// 特殊イベント
	/// </summary>
	public class RunScript : Structure
	{
		static class ValueKey
		{
			public const string Statements = "statements";
		}

		public RunScript() {

		}

		public List<Command> Commands { get; private set; }

		protected override void DoInitialize(Dictionary<string, object> dictionary) {
			Commands = dictionary.GetValue<List<object>>(ValueKey.Statements).OfType<Dictionary<string, object>>().Select(a => Command.Create(a)).Where(a => a != null).ToList();
		}
	}
}
