/*
 * Reads a voice list and a separate map from voice id to PlayableVoiceStatus. The two collections
 * are not joined here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorderix.CharacterRooms;

namespace Lorderix.API.Cards
{
	public class GetVoicesResponse : ServerResponse
	{
		public GetVoicesResponse() { }

		public List<CharacterRoomPlayableVoice> Voices { get; private set; }

		public Dictionary<int, PlayableVoiceStatus> VoiceStatusMap { get; private set; }

		protected override void AfterInitialize(Dictionary<string, object> dictionary)
		{
			this.Voices = ConvertToList<CharacterRoomPlayableVoice>(dictionary.GetValue(ValueKey.Voices));

			// Convert.ToInt32 parses the string keys and converts any boxed numeric value, so
			// values that arrive as long still map. The enum cast does not validate, so a number
			// with no named member still becomes an enum value.
			this.VoiceStatusMap = dictionary.GetValue<Dictionary<string, object>>(ValueKey.VoiceIdStatusMap)
				.ToDictionary(a => Convert.ToInt32(a.Key), a => (PlayableVoiceStatus)Convert.ToInt32(a.Value));
		}

		private static class ValueKey
		{
			public const string Voices = "voices";

			public const string VoiceIdStatusMap = "voice_id_status_map";
		}
	}
}
