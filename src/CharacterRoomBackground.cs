/*
 * Room background entity whose image asset depends on a time range. For the background with Id 1,
 * that range is recomputed from the local clock on each read. The unlock text has slashes turned
 * into line breaks.
 */
using System;

namespace Lorderix
{
	using System.Collections.Generic;
	using GameKit;

	public class CharacterRoomBackground : CharacterRoomsBackgroundBase, ICachableEntity
	{	
		public new string UnlockConditionText{
			get {
				return base.UnlockConditionText.SlashToNewLine();
			}
		}

		protected override void AfterInitialize (Dictionary<string, object> dictionary)
		{
			base.AfterInitialize (dictionary);
		}

		public Asset Asset{
			get{
				// Reads the overriding TimeRange below, so the Id 1 background changes image with
				// the hour.
				return AssetDictionary.GetWideBackgroundImage (this.BackgroundId, TimeRange);
			}
		}
		public new string TimeRange{
			get{
				var timeRange = base.TimeRange;
				
				// Only Id 1 ignores the stored value: hours 6 to 9 give "1", 10 to 15 give "2",
				// and 16 to 18 give "3". All other hours (19 to 5) give "16". E.g. at 14:30 the
				// range is "2".
				if (Id == 1)
				{
				    switch (DateTime.Now.Hour)
				    {
				        case 6:
				        case 7:
				        case 8:
				        case 9:
				            timeRange = "1";
				            break;
				
				        case 10:
				        case 11:
				        case 12:
				        case 13:
				        case 14:
				        case 15:
				            timeRange = "2";
				            break;
				
				        case 16:
				        case 17:
				        case 18:
				            timeRange = "3";
				            break;
				
				        default:
				            timeRange = "16";
				            break;
				    }
				}

				return timeRange;
			}
		}

		int ICachableEntity.Id {
			get { return this.Id; }
		}
		DateTime ICachableEntity.UpdatedAt {
			get { return this.UpdatedAt; }
		}
	}
}
