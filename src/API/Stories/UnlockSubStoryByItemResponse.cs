/*
 * Holds the result of unlocking a sub-story with an item: a user modification and the unlock user
 * item, each converted from its own key.
 */
using System.Collections.Generic;
using Lorderix.StoryIndices;

namespace Lorderix.API.Stories
{
    public sealed class UnlockSubStoryByItemResponse : ServerResponse
    {
        private static class ValueKey
        {
            public const string UserModification = "user_modification";
            public const string UnlockSubStoryUserItem = "unlock_sub_story_user_item";
        }

        public UnlockSubStoryByItemResponse() : base() { }

        /// <summary>
        /// The new modifier hides the base member of the same name, so code holding this object as
        /// a ServerResponse reads the base value, not the one set below.
        /// </summary>
        new public UserModification UserModification { get; private set; }
        public UserItem UnlockSubStoryUserItem { get; private set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            this.UserModification = Entity.ConvertTo<UserModification>(dictionary.GetValue(ValueKey.UserModification));
            this.UnlockSubStoryUserItem = Entity.ConvertTo<UserItem>(dictionary.GetValue(ValueKey.UnlockSubStoryUserItem));
        }
    }
}
