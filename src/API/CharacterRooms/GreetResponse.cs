/*
 * Reads a message, whether greeting is currently allowed, the user modification and a countdown.
 * The countdown is turned into an absolute local time.
 */
using System;
using System.Collections.Generic;

namespace Lorderix.API.CharacterRooms
{
	public sealed class GreetResponse : ServerResponse
	{
		public GreetResponse() { }

		public CharacterRoomMessage Message { get; private set; }

		public bool Greetable { get; private set; }

		public DateTime NextGreetableTime { get; private set; }

		public UserModification UserModification { get; private set; }

		protected override void AfterInitialize(Dictionary<string, object> dictionary)
		{
			this.Message = ConvertTo<CharacterRoomMessage>(dictionary.GetValue(ValueKey.Message));
			this.Greetable = dictionary.GetValue<bool>(ValueKey.Greetable);
			// The server sends the seconds remaining, and adding them to DateTime.Now fixes a
			// local time at parse. For example, 90 seconds parsed at time T gives T plus 90
			// seconds. The value is not recomputed later.
			this.NextGreetableTime = DateTime.Now.AddSeconds(dictionary.GetValue<int>(ValueKey.RemainingSecondToGreetable));
			this.UserModification = ConvertTo<UserModification>(dictionary.GetValue(ValueKey.UserModification));
		}

		private static class ValueKey
		{
			public const string UserModification = "user_modification";

			public static readonly string Message = "message";

			public static readonly string Greetable = "greetable";

			public static readonly string RemainingSecondToGreetable = "remaining_second_to_greetable";
		}
	}
}
