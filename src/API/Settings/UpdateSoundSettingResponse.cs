/*
 * Response to a sound setting update; it carries no fields to read.
 */
using System.Collections.Generic;
using Lorderix;

namespace Lorderix.API.Settings
{
	public sealed class UpdateSoundSettingResponse : ServerResponse
	{
		public UpdateSoundSettingResponse ()
		{
		}
		
		protected override void AfterInitialize (Dictionary<string, object> dictionary)
		{
		}
	}
}
