/*
 * An entity built from a tweet dictionary. Initialize converts each required field with Convert,
 * and reads the two photo fields only when their keys exist, leaving them null otherwise.
 */
using System;
using System.Collections.Generic;
using GameKit;

namespace Lorderix
{
    /// <summary>
    /// APIドメイン外のエンティティなので注意
    /// </summary>
    public class Tweet : Entity
    {
    	public string Id{ get; private set; }
    	public string Text{ get; private set; }
    	public DateTime CreatedAt{ get; private set; }
    	public string ProfileImageURL{ get; private set; }
    	public string PhotoImageURL{ get; private set; }
    	public string PhotoLinkURL{ get; private set; }
    	public string URL{ get; private set; }

        public override void Initialize(Dictionary<string, object> json)
        {
    		// Convert.ToString turns a null value into an empty string rather than null.
    		Text = Convert.ToString(json.GetValue( ValueKey.Text ) );
            Id = Convert.ToString(json.GetValue( ValueKey.Id ) );
            // Convert.ToDateTime gives DateTime.MinValue for null and parses a string using the
            // current culture, throwing FormatException when it cannot.
            CreatedAt = Convert.ToDateTime(json.GetValue(ValueKey.CreatedAt));
            ProfileImageURL = Convert.ToString(json.GetValue(ValueKey.ProfileImageURL));
            URL = Convert.ToString(json.GetValue(ValueKey.URL));

            // These photo keys are written as literals that match ValueKey.PhotoURL and
            // ValueKey.PhotoLinkURL.
            if(json.ContainsKey("photo_url"))
            {
    			PhotoImageURL = Convert.ToString(json["photo_url"]);
            }
            if(json.ContainsKey("photo_link_url"))
            {
    			PhotoLinkURL = Convert.ToString(json["photo_link_url"]);
            }
        }

    	private static class ValueKey
    	{
            public const string Id = "id";
            public const string Text = "text";
            public const string CreatedAt = "created_at";
            public const string ProfileImageURL = "profile_image_url";
            public const string URL = "url";
            public const string PhotoURL = "photo_url";
            public const string PhotoLinkURL = "photo_link_url";
    	}
    }
}
