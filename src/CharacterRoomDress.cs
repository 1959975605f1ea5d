/*
 * Room dress entity that parses its motion timeline after deserialization and picks a full-size or
 * mini Live2D model by its group type. It also exposes an optional voice and implements
 * ICharacterMessage.
 */
namespace Lorderix
{
	using System.Collections.Generic;
	using GameKit;

	public class CharacterRoomDress : CharacterRoomsDressBase, ICharacterMessage
	{
		/// <summary>
		/// Default is 0 and Mini is 1, matched against GroupTypeId in GetAsset.
		/// </summary>
		public enum GroupType
		{
			Default,
			Mini
		}

		/// <summary>
		/// Built from MotionMapBase in AfterInitialize; the entry at key 0 is read as the initial
		/// motion.
		/// </summary>
		public Dictionary<float, string> MotionMap{get; private set;}
		
		public new string UnlockConditionText{
			get {
				return base.UnlockConditionText.SlashToNewLine();
			}
		}

		public bool VoiceExists{
			get {
				return string.IsNullOrEmpty(this.VoiceAssetCode) == false;
			}
		}

		public Asset VoiceAsset{
			get {
				// No voice code means a null asset rather than a load attempt.
				if (this.VoiceExists)
					return AssetManager.SharedInstance.GetAsset(VoiceAssetCode);

				return null;
			}
		}

		public string InitialMotion{
			get{
				// Before AfterInitialize runs, the result is an empty string; once the map exists,
				// a missing 0 key gives null.
				if(this.MotionMap == null) return string.Empty;
				string ret;
				this.MotionMap.TryGetValue(0f,out ret);
				return ret;
			}
		}

		#region Deserialize
		protected override void AfterInitialize(Dictionary<string, object> dictionary)
		{
			base.AfterInitialize(dictionary);
			// Runs after base initialization, which fills MotionMapBase.
			this.MotionMap = MotionMapBase.ConvertToDictionary<float,string>();
		}
		#endregion // Deserialize
	
		public static Asset GetDefaultImageAsset(string fileName)
		{
			return AssetManager.SharedInstance.GetAsset ("image/dress/default/" + fileName + ".png.unity3d");
		}

		public static Asset GetMiniImageAsset( string fileName) {
			return AssetManager.SharedInstance.GetAsset ("image/dress/mini/" + fileName + ".png.unity3d");
		}

		public Live2dAsset GetAsset(int characterId, string initialMotionName){

			// Group 0 builds a full model and 1 a mini model, both with this dress's DressType as
			// costume; any other id returns null.
			switch((GroupType)this.GroupTypeId){
				case GroupType.Default:
					return Character.CreateDefaultLive2dAsset ((characterId).ToString(), this.DressType, initialMotionName);
				case GroupType.Mini:
					return Character.CreateMiniLive2dAsset ((characterId).ToString(), this.DressType, initialMotionName);
				default:
					return null;
			}
		}

		string ICharacterMessage.Text {
			get { return this.Text; }
		}
	}
}
