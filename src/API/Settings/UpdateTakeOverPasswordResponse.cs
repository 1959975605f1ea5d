/*
 * Response to a take-over password update; AfterInitialize reads nothing from the payload.
 */
using System.Collections.Generic;
using Lorderix;

namespace Lorderix.API.Settings
{
	public sealed class UpdateTakeOverPasswordResponse : ServerResponse
	{
		public UpdateTakeOverPasswordResponse ()
		{
		}
		
		protected override void AfterInitialize (Dictionary<string, object> dictionary)
		{
		}
	}
}
