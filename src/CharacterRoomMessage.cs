/*
 * Room message entity whose motion timeline is built from TimeMotionMapBase after deserialization.
 * It serves voice and initial motion to code working with ICharacterMessage, and is cachable
 * through ICachableEntity.
 */
using System;

namespace Lorderix
{
	using System.Collections.Generic;
	using GameKit;

	public class CharacterRoomMessage : CharacterRoomMessageBase, ICachableEntity, ICharacterMessage
	{
		public Dictionary<float, string> MotionMap{get; private set;}
		#region Deserialize
		protected override void AfterInitialize(Dictionary<string, object> dictionary)
		{
			base.AfterInitialize(dictionary);
			this.MotionMap = TimeMotionMapBase.ConvertToDictionary<float,string>();
		}
		#endregion // Deserialize
	
		public bool VoiceExists{
			get{
				return string.IsNullOrEmpty(this.VoiceAssetCode) == false;
			}
		}

		public Asset VoiceAsset{
			// Unlike the dress entity, this loads VoiceAssetCode without checking VoiceExists
			// first.
			get{ return AssetManager.SharedInstance.GetAsset( this.VoiceAssetCode);}
		}

		public string InitialMotion{
			get{
				string ret;
				// Needs AfterInitialize to have set MotionMap; without a 0 key the result is null.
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
