/*
 * Reads a leaderboard score as a long and a board id from the google_play_id key, out of a
 * dictionary. Report then sends that pair through the shared GameSocial instance, so Initialize
 * must run first.
 */
using System.Collections.Generic;
using GameKit;

namespace Lorderix.SocialGameService
{
    public sealed class Leaderboard : Entity
    {
		#region Constants, Enums

		static class ValueKey
		{
		    public const string Score = "score";
		    public const string GooglePlayId = "google_play_id";
		    public const string GameCenterId = "game_center_id";
		}

		#endregion

		#region Properties

		public long Score { get; private set; }

		public string BoardId { get; private set; }

		#endregion

		#region Methods

		public override void Initialize (Dictionary<string, object> dictionary)
		{
		    Score = dictionary.GetValue<long> (ValueKey.Score);
		    BoardId = dictionary.GetValue<string> (ValueKey.GooglePlayId);
		}

		public void Report ()
		{
		    SingletonInstance<GameSocial>.SharedInstance.ReportLeaderboard (BoardId, Score);
		}

		#endregion
    }
}
