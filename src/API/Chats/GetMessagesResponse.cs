/*
 * Reads the chat responses as ViewChatResponse objects and records the Response.Id of the final
 * list entry as LastResponseId.
 */
using System.Collections.Generic;
using System.Linq;
using Lorderix.Structures;

namespace Lorderix.API.Chats
{
	public class GetMessagesResponse : ServerResponse
	{
		public GetMessagesResponse() { }

		public List<ViewChatResponse> Responses { get; private set; }

		public string LastResponseId { get; private set; }

		protected override void AfterInitialize(Dictionary<string, object> dictionary)
		{
			this.Responses = ConvertToList<ViewChatResponse>(dictionary.GetValue(ValueKey.Responses));

			// With an empty list, LastResponseId stays null, because Last would otherwise throw.
			if (this.Responses.Count > 0)
			{
				this.LastResponseId = this.Responses.Last().Response.Id;
			}
		}

		private class ValueKey
		{
			public const string Responses = "responses";
		}
	}
}
