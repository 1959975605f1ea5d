/*
 * Describes the risky-event effect: whether it succeeded, and for each of three positions (center,
 * left, right) a character id and a dress, all read as strings from separate keys. The class only
 * holds data. The base Structure.Initialize reads the view session status before DoInitialize
 * fills these seven properties.
 */
using System.Collections.Generic;

namespace Lorderix.Structures.Quests
{
	public class RiskyEventAnimation : Structure
	{
		static class ValueKey
		{
			public const string Succeeded = "succeeded";
			public const string CenterCharacterId = "center_character_id";
			public const string LeftCharacterId = "left_character_id";
			public const string RightCharacterId = "right_character_id";
			public const string CenterCharacterDress = "center_character_dress";
			public const string LeftCharacterDress = "left_character_dress";
			public const string RightCharacterDress = "right_character_dress";
		}

		public RiskyEventAnimation() {

		}

		public bool Succeeded { get; private set; }

		/// <summary>
		/// Character ids are kept as strings here, not ints.
		/// </summary>
		public string CenterCharacterId { get; private set; }
		public string LeftCharacterId { get; private set; }
		public string RightCharacterId { get; private set; }

		/// <summary>
		/// Each dress is read from the key for the same position as its character id.
		/// </summary>
		public string CenterCharacterDress { get; private set; }
		public string LeftCharacterDress { get; private set; }
		public string RightCharacterDress { get; private set; }

		protected override void DoInitialize(Dictionary<string, object> dictionary) {
			Succeeded = dictionary.GetValue<bool>(ValueKey.Succeeded);
			CenterCharacterId = dictionary.GetValue<string>(ValueKey.CenterCharacterId);
			LeftCharacterId = dictionary.GetValue<string>(ValueKey.LeftCharacterId);
			RightCharacterId = dictionary.GetValue<string>(ValueKey.RightCharacterId);
			CenterCharacterDress = dictionary.GetValue<string>(ValueKey.CenterCharacterDress);
			LeftCharacterDress = dictionary.GetValue<string>(ValueKey.LeftCharacterDress);
			RightCharacterDress = dictionary.GetValue<string>(ValueKey.RightCharacterDress);
		}
	}
}
