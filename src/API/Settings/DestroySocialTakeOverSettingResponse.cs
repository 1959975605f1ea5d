/*
 * Response to destroying a social take-over setting; it carries no fields, so AfterInitialize
 * reads nothing.
 */
using System.Collections.Generic;
using Lorderix;

namespace Lorderix.API.Settings
{
	public class DestroySocialTakeOverSettingResponse : ServerResponse
	{
		public DestroySocialTakeOverSettingResponse ()
		{
		}
		
		protected override void AfterInitialize (Dictionary<string, object> dictionary)
		{
		}
	}
}
