/*
 * Wraps a character event's script. The statements list is filtered to dictionary entries, each
 * one is turned into a Command, and null results from Command.Create are discarded while order is
 * kept.
 */
using Lorderix.Scripts;
using System.Collections.Generic;
using System.Linq;

namespace Lorderix.Structures.Quests
{
	/// <summary>
	/// キャラクターイベント
	/// </summary>
	public class CharacterEvent : Structure
	{
		static class ValueKey
		{
			public const string Statements = "statements";
		}

		public CharacterEvent() {

		}

		public List<Command> Commands { get; private set; }

		protected override void DoInitialize(Dictionary<string, object> dictionary) {
			Commands = dictionary.GetValue<List<object>>(ValueKey.Statements).OfType<Dictionary<string, object>>().Select(a => Command.Create(a)).Where(a => a != null).ToList();
		}
	}
}
