using GameKit;
using System.Collections.Generic;

namespace Lorderix
{
	/// <summary>
	/// Class for battle quest mission.
	/// </summary>
	public class BattleQuestMission : Entity, IBattleMission
	{
		/// <summary>
		/// Quest mission entity.
		/// </summary>
		public QuestMission Mission { get; private set; }
		
		/// <summary>
		/// Previous damage.
		/// </summary>
		public int PreviousDamage { get; private set; }

		/// <summary>
		/// Background image.
		/// </summary>
		public Asset BackgroundImage { get; private set; }
		
		/// <summary>
		/// Bgm asset.
		/// </summary>
		public Asset BgmAsset { get; private set; }
		
		/// <summary>
		/// Character name.
		/// </summary>
		public string CharacterName { get; private set; }

		/// <summary>
		/// Class for value keys.
		/// </summary>
		private static class ValueKey
		{
			public const string Mission			= "mission";
			public const string PreviousDamage	= "previous_damage";
			public const string BackgroundId	= "background_id";
			public const string TimeRange		= "time_range";
			public const string BgmAsset		= "bgm_asset";
			public const string CharacterName	= "character_name";
		}

		/// <summary>
		/// Initializes with a dictionary.
		/// </summary>
		/// <param name="dictionary">Dictionary.</param>
		public override void Initialize(Dictionary<string,object> dictionary)
		{
			// Mission must be present, since its background and HP are read later.
			Mission			= ConvertTo<QuestMission>(dictionary.GetValue(ValueKey.Mission));
			PreviousDamage	= dictionary.GetValue<int>(ValueKey.PreviousDamage);
			BackgroundImage = Mission.BackgroundImageAsset;
			if (BackgroundImage == null)
			{
				// Used only when the mission has no background image; the image is picked by
				// background id and time range.
				BackgroundImage = AssetDictionary.GetBackgroundImage(dictionary.GetValue<string>(ValueKey.BackgroundId), dictionary.GetValue<string>(ValueKey.TimeRange));
			}
			BgmAsset			= ConvertTo<UnityAsset>(dictionary.GetValue(ValueKey.BgmAsset)).Asset;
			CharacterName		= dictionary.GetValue<string>(ValueKey.CharacterName);
		}

		/// <summary>
		/// Gets the previous remaining HP.
		/// </summary>
		/// <value>The previous remaining HP.</value>
		public int PreviousRemainingHP
		{
			// Quest HP is the mission's fixed HP minus damage so far; for example Hp 1000 with
			// PreviousDamage 250 gives 750.
			get { return Mission.Hp - PreviousDamage; }
		}
		
		/// <summary>
		/// Gets the max HP.
		/// </summary>
		/// <value>The max HP.</value>
		public int MaxHP
		{
			get { return Mission.Hp; }
		}
	}
}
