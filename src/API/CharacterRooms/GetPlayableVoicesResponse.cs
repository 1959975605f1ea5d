/*
 * Joins a voice list with a status map keyed by voice id as a string, producing a map from each
 * voice object to its PlayableVoiceStatus.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lorderix.API.CharacterRooms
{
	public sealed class GetPlayableVoicesResponse : ServerResponse
	{
		public GetPlayableVoicesResponse() { }

		public Dictionary<CharacterRoomPlayableVoice, Lorderix.CharacterRooms.PlayableVoiceStatus> PlayableVoiceStatuses { get; private set; }

		protected override void AfterInitialize(Dictionary<string, object> dictionary)
		{
			var voices = ConvertToList<CharacterRoomPlayableVoice>(dictionary.GetValue(ValueKey.CharacterPlayableVoices));
			var statuses = dictionary.GetValue<Dictionary<string, object>>(ValueKey.UserPlayableVoiceIdStatusMap);

			// Each voice id is turned into a string to look up its status; for example, Id 12
			// looks up "12". Statuses for ids that are not in the voice list are dropped.
			this.PlayableVoiceStatuses = voices.ToDictionary(a => a, a => (Lorderix.CharacterRooms.PlayableVoiceStatus)statuses.GetValue<int>(Convert.ToString(a.Id)));
		}

		private static class ValueKey
		{
			public static readonly string CharacterPlayableVoices = "playable_voices";

			public static readonly string UserPlayableVoiceIdStatusMap = "user_playable_voice_id_status_map";
		}
	}
}
