/*
 * A success flag and a message read from a dictionary. Convert.ToBoolean gives false for a null
 * value, and Convert.ToString gives an empty string.
 */
using System;
using System.Collections.Generic;
using GameKit;

namespace Lorderix
{
    public sealed class TweetResult : Entity
    {
        public bool Succeeded{ get; private set; }
        public string Message{ get; private set; }

        public override void Initialize(Dictionary<string, object> json)
        {
            Succeeded = Convert.ToBoolean(json.GetValue( ValueKey.Succeeded ) );
            Message = Convert.ToString(json.GetValue( ValueKey.Message ) );
        }

    	private static class ValueKey
    	{
            public const string Succeeded = "succeeded";
            public const string Message = "message";
    	}
    }
}
