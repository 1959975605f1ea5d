/*
 * Reads a quest-session update from the server's string-keyed dictionary into typed properties for
 * the quest, its stage, tasks, characters, locations, structures, session and turn count.
 * AfterInitialize is the only code that sets these properties, so any property whose key is absent
 * or null stays null, false or zero. Structures are rebuilt from a type name carried in each entry
 * and initialized from that entry. Parsing also overwrites three static limits in ServerConsts, so
 * this response changes values shared by the rest of the client.
 */
using System.Collections.Generic;
using Lorderix.Structures.Quests;
using Lorderix.Structures;
using Lorderix;

namespace Lorderix.API.Quests
{
	public sealed class UpdateSessionResponse : ServerResponse
	{
		#region Value Keys
		/// <summary>
		/// Wire names of the fields read from the response dictionary; each must match the server
		/// key exactly.
		/// </summary>
		private static class ValueKey
		{
			public const string Quest = "quest";
			public const string Stage = "stage";
			public const string Tasks = "tasks";
			public const string Structures = "structures";
			public const string Finished = "finished";
			public const string Session = "session";
			public const string Locations = "locations";
			public const string Characters = "characters";
			public const string RemainingTurnCount = "remaining_turn_count";
			public const string MaxTension = "max_tension";
			public const string MaxStamina = "max_stamina";
			public const string MaxCharacterScore = "max_character_score";
		}
		#endregion
		
		public UpdateSessionResponse ()
		{
		}
		
		public QuestStage QuestStage { get; private set; }
		public List<ViewQuestTask> Tasks { get; private set; } 
		public Quest Quest { get; private set; }
		public List<Structure> Structures { get; private set; }
		public bool Finished { get; private set; }
		public UserQuestSession UserQuestSession { get; private set; }
		public List<Character> Characters { get; private set; }
		public List<QuestLocation> Locations { get; private set; }
		public int RemainigTurnCount { get; private set; }
		public int DisplayRemainigTurnCount { get; private set; }
		
		protected override void AfterInitialize (Dictionary<string, object> dictionary)
		{
			// Quest, stage and tasks are checked for both presence and null, so an absent or null
			// entry leaves the previous property value, which is null on a fresh instance.
			if (dictionary.ContainsKey(ValueKey.Quest)) {
				var v = dictionary.GetValue(ValueKey.Quest);
				if (v != null)
					Quest = Entity.ConvertTo<Quest>(v);
			}
			if (dictionary.ContainsKey(ValueKey.Stage)) {
				var v = dictionary.GetValue(ValueKey.Stage);
				if (v != null)
					QuestStage = Entity.ConvertTo<QuestStage>(v);
			}
			if (dictionary.ContainsKey(ValueKey.Tasks)) {
				var v = dictionary.GetValue(ValueKey.Tasks);
				if (v != null)
					Tasks = Entity.ConvertToList<ViewQuestTask>(v);
			}
			// Characters and locations skip the ContainsKey check and rely only on the null test
			// of what GetValue returns.
			var ch = dictionary.GetValue(ValueKey.Characters);
			if(ch != null)
				Characters = Entity.ConvertToList<Character>(ch);
			var lo = dictionary.GetValue(ValueKey.Locations);
			if(lo != null)
				Locations = Entity.ConvertToList<QuestLocation>(lo);
			
			// A fresh list is made on every call, so Structures is never null after parsing even
			// when no entries are usable.
			Structures = new List<Structure>();
			var structures = dictionary.GetList<Dictionary<string, object>>(ValueKey.Structures);
            foreach (var s in structures)
            {
                if (s == null)
                    continue;
                // Each entry names its concrete class in "type"; an entry is skipped when it is
                // null, the name does not resolve, the type is abstract or it does not derive from
                // Structure.
                var type = s.GetValue<string>("type");
                var structureType = System.Type.GetType(type);
                if (structureType == null || structureType.IsAbstract || !typeof(Structure).IsAssignableFrom(structureType))
                    continue;
                // Activator.CreateInstance needs a public parameterless constructor on the
                // resolved type; the new object then fills itself from the same entry dictionary.
                var structure = (Structure)System.Activator.CreateInstance(structureType);
                structure.Initialize(s);
                Structures.Add(structure);
            }
			
			Finished = dictionary.GetValue<bool>(ValueKey.Finished);
			UserQuestSession = Entity.ConvertTo<UserQuestSession> (dictionary.GetValue (ValueKey.Session));
			
			RemainigTurnCount = dictionary.GetValue<int>(ValueKey.RemainingTurnCount);
			// The displayed count is one more than the server value, e.g. 2 remaining turns gives
			// 3 on screen.
			DisplayRemainigTurnCount = RemainigTurnCount + 1;
			
			// These statics are shared client-wide; the current value is passed as the fallback
			// argument, so a missing key can leave each limit as it was.
			ServerConsts.QuestStaminaMax = dictionary.GetValue<int>(ValueKey.MaxStamina, ServerConsts.QuestStaminaMax);
			ServerConsts.QuestTensionMax = dictionary.GetValue<int>(ValueKey.MaxTension, ServerConsts.QuestTensionMax);
			ServerConsts.QuestCharacterScoreMax = dictionary.GetValue<int>(ValueKey.MaxCharacterScore, ServerConsts.QuestCharacterScoreMax);
		}
	}
}
