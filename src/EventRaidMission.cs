/*
 * Raid mission entity whose win and lose messages are read from DisplayMessageMapBase by the keys
 * "win" and "lose".
 */
namespace Lorderix
{
	public class EventRaidMission : EventRaidMissionBase
	{
		public string DisplayWinMessage{
			get {
				return DisplayMessageMapBase["win"].ToString();
			}
		}

		public string DisplayLoseMessage{
			get {
				return DisplayMessageMapBase["lose"].ToString();
			}
		}
	}
}
