/*
 * Reads an achievement's progress and its id, taken from the google_play_id key, out of a
 * dictionary, then reports them through the shared GameSocial instance. Initialize has to run
 * before Report, because Report sends whatever the properties hold at that moment.
 */
using System;
using System.Collections.Generic;
using GameKit;

namespace Lorderix.SocialGameService
{
    public sealed class Achievement : Entity
    {
		#region Constants, Enums

		static class ValueKey
		{
		    public const string Progress = "progress";
		    public const string GooglePlayId = "google_play_id";
		    public const string GameCenterId = "game_center_id";
		}

		#endregion
		
		#region Properties

		public double Progress { get; private set; }

		public string AchievementId { get; private set; }

		#endregion
		
		#region Methods

		public override void Initialize (Dictionary<string, object> dictionary)
		{
		    // Progress is read as a double and passed unchanged to ReportAchievement.
		    Progress = dictionary.GetValue<double> (ValueKey.Progress);
		    AchievementId = dictionary.GetValue<string> (ValueKey.GooglePlayId);
		}

		public void Report ()
		{
		    SingletonInstance<GameSocial>.SharedInstance.ReportAchievement (AchievementId, Progress);
		}

		#endregion
    }
}
