/*
 * Holds a character's profile: the voice actor plus optional class, club and committee
 * memberships, each with an id, a role name and an ordering number. Initialize always reads the
 * id, character id, voice actor and timestamps. It reads each membership field only when its key
 * is present, then calls AfterInitialize. A missing key leaves that property as it was, which on a
 * new object means 0 or null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lorderix
{
	public class CharacterProfileBase : Entity
	{
		public CharacterProfileBase ()
		{
		}

		public int Id { get; private set; }
		public int CharacterId { get; private set; }
		public string VoiceActor { get; private set; }
		public int ClassId { get; private set; }
		public string ClassRoleName { get; private set; }
		public int ClassOrderNum { get; private set; }
		public int ClubId { get; private set; }
		public string ClubRoleName { get; private set; }
		public int ClubOrderNum { get; private set; }
		public int CommitteeId { get; private set; }
		public string CommitteeRoleName { get; private set; }
		public int CommitteeOrderNum { get; private set; }
		public DateTime CreatedAt { get; private set; }
		public DateTime UpdatedAt { get; private set; }

		public override void Initialize (Dictionary<string, object> dictionary)
		{
			Id = dictionary.GetValue<int> (ValueKey.Id);
			CharacterId = dictionary.GetValue<int> (ValueKey.CharacterId);
			// VoiceActor is read with no presence check, like Id and CharacterId.
			VoiceActor = dictionary.GetValue<string> (ValueKey.VoiceActor);

			// ContainsKey guards each optional field. For example, a profile with club keys but no
			// class keys leaves ClassId at 0 and ClassRoleName at null, while the club values are
			// set.
			if ( dictionary.ContainsKey (ValueKey.ClassId) ) {
				ClassId = dictionary.GetValue<int> (ValueKey.ClassId);
			}
			if ( dictionary.ContainsKey (ValueKey.ClassRoleName) ) {
				ClassRoleName = dictionary.GetValue<string> (ValueKey.ClassRoleName);
			}
			if ( dictionary.ContainsKey (ValueKey.ClassOrderNum) ) {
				ClassOrderNum = dictionary.GetValue<int> (ValueKey.ClassOrderNum);
			}
			// An absent key skips the assignment entirely, so calling Initialize again with fewer
			// keys keeps the earlier membership values.
			if ( dictionary.ContainsKey (ValueKey.ClubId) ) {
				ClubId = dictionary.GetValue<int> (ValueKey.ClubId);
			}
			if ( dictionary.ContainsKey (ValueKey.ClubRoleName) ) {
				ClubRoleName = dictionary.GetValue<string> (ValueKey.ClubRoleName);
			}
			if ( dictionary.ContainsKey (ValueKey.ClubOrderNum) ) {
				ClubOrderNum = dictionary.GetValue<int> (ValueKey.ClubOrderNum);
			}
			if ( dictionary.ContainsKey (ValueKey.CommitteeId) ) {
				CommitteeId = dictionary.GetValue<int> (ValueKey.CommitteeId);
			}
			if ( dictionary.ContainsKey (ValueKey.CommitteeRoleName) ) {
				CommitteeRoleName = dictionary.GetValue<string> (ValueKey.CommitteeRoleName);
			}
			if ( dictionary.ContainsKey (ValueKey.CommitteeOrderNum) ) {
				CommitteeOrderNum = dictionary.GetValue<int> (ValueKey.CommitteeOrderNum);
			}


			// The timestamps are read unconditionally, unlike the membership fields above.
			CreatedAt = dictionary.GetValue<DateTime> (ValueKey.CreatedAt);
			UpdatedAt = dictionary.GetValue<DateTime> (ValueKey.UpdatedAt);
			// Runs last, after the optional fields are settled.
			AfterInitialize (dictionary);
		}

		protected virtual void AfterInitialize (Dictionary<string, object> dictionary)
		{
		}

		/// <summary>
		/// Protected key names; the nine membership keys are the ones checked with ContainsKey.
		/// </summary>
		protected static class ValueKey
		{
			public const string Id = "id";
			public const string CharacterId = "character_id";
			public const string VoiceActor = "voice_actor";
			public const string ClassId = "class_id";
			public const string ClassRoleName = "class_role_name";
			public const string ClassOrderNum = "class_order_num";
			public const string ClubId = "club_id";
			public const string ClubRoleName = "club_role_name";
			public const string ClubOrderNum = "club_order_num";
			public const string CommitteeId = "committee_id";
			public const string CommitteeRoleName = "committee_role_name";
			public const string CommitteeOrderNum = "committee_order_num";
			public const string CreatedAt = "created_at";
			public const string UpdatedAt = "updated_at";
		}
	}
}
