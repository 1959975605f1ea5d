/*
 * Holds a character group's id, name and description, plus an image asset whose location is built
 * from the id rather than read from the dictionary. Initialize fills the fields in order and then
 * calls AfterInitialize.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{
	public class CharacterGroupBase : Entity
	{
		public CharacterGroupBase ()
		{
		}

		public int Id { get; private set; }
		public string Name { get; private set; }
        /// <summary>
        /// This property has no dictionary key and is set only in Initialize.
        /// </summary>
        public GameKit.Asset ImageAsset
        {
            get;
            private set;
        }
        public string Description { get; private set; }
		public DateTime CreatedAt { get; private set; }
		public DateTime UpdatedAt { get; private set; }

		public override void Initialize (Dictionary<string, object> dictionary)
		{
			Id = dictionary.GetValue<int> (ValueKey.Id);
			Name = dictionary.GetValue<string> (ValueKey.Name);
            // Needs Id set first. For Id 3, the parts combined are
            // ServerConsts.WebResourceBaseURL, "/images/committee/" and "3.jpg", and the asset
            // manager is asked for that address.
            ImageAsset = GameKit.AssetManager.SharedInstance.GetAsset(
                GameKit.UrlUtil.Combine(new string[] { ServerConsts.WebResourceBaseURL, "/images/committee/", Id.ToString() + ".jpg" }));
			Description = dictionary.GetValue<string> (ValueKey.Description);
			CreatedAt = dictionary.GetValue<DateTime> (ValueKey.CreatedAt);
			UpdatedAt = dictionary.GetValue<DateTime> (ValueKey.UpdatedAt);
			AfterInitialize (dictionary);
		}

		protected virtual void AfterInitialize (Dictionary<string, object> dictionary)
		{
		}

		protected static class ValueKey
		{
			public const string Id = "id";
			public const string Name = "name";
			public const string Description = "description";
			public const string CreatedAt = "created_at";
			public const string UpdatedAt = "updated_at";
		}
	}
}
