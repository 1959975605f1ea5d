/*
 * Playable room voice entity that always reports a voice. It resolves that voice either from a
 * full "web:" code or from a per-character voice path, and parses its motion timeline after
 * deserialization. It is cachable and readable as an ICharacterMessage.
 */
using System;


namespace Lorderix
{
	using System.Collections.Generic;
	using GameKit;

	public class CharacterRoomPlayableVoice : CharacterRoomsPlayableVoiceBase, ICachableEntity, ICharacterMessage
	{
		public Dictionary<float, string> MotionMap{get; private set;}

		public new string UnlockConditionText{
			get {
				return base.UnlockConditionText.SlashToNewLine();
			}
		}

		#region Deserialize
		protected override void AfterInitialize(Dictionary<string, object> dictionary)
		{
			base.AfterInitialize(dictionary);
			this.MotionMap = MotionMapBase.ConvertToDictionary<float,string>();
		}
		#endregion // Deserialize	

		public bool VoiceExists{
			get{
				return true;
			}
		}

		public Asset VoiceAsset{
			get{
				// A name starting with "web:" is already a full code. Any other name becomes a
				// character voice path, e.g. CharacterId 3 and "hi" give
				// "web:voice/character/3/hi.wav".
				if(FileName.StartsWith("web:")) return AssetManager.SharedInstance.GetAsset(FileName);
				return Character.GetVoiceAsset(CharacterId, FileName);

			}
		}

		public string InitialMotion{
			get{
				string ret;
				// Same as the other room entities: null without a 0 key, and it needs
				// AfterInitialize to have built MotionMap.
				this.MotionMap.TryGetValue(0f,out ret);
				return ret;
			}
		}

		int ICachableEntity.Id {
			get { return this.Id; }
		}
		DateTime ICachableEntity.UpdatedAt {
			get { return this.UpdatedAt; }
		}
		string ICharacterMessage.Text {
			get { return this.Text; }
		}
	}
}
