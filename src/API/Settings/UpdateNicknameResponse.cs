/*
 * Response to a nickname update; AfterInitialize reads nothing from the payload.
 */
using System.Collections.Generic;
using Lorderix;

namespace Lorderix.API.Settings
{
	public sealed class UpdateNicknameResponse : ServerResponse
	{
		public UpdateNicknameResponse ()
		{
		}
		
		protected override void AfterInitialize (Dictionary<string, object> dictionary)
		{
		}
	}
}
