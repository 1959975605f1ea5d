/*
 * Parses the ranking screen's index data: the event, the current chapter, the first-half chapter,
 * and the user counts per page and per tab. It then compares the current chapter with the
 * first-half chapter by Id to set IsFirstHalfChapter.
 */
using System.Collections.Generic;

namespace Lorderix.API.Event.Rankings
{
    public sealed class IndexResponse : ServerResponse
    {
        private static class ValueKey
        {
            public const string Event = "event";
            public const string Chapter = "chapter";
            public const string FirstHalfChapter = "first_half_chapter";
            public const string UserCountPerPage = "user_count_per_page";
            public const string UserCountPerTab = "user_count_per_tab";
        }

        public global::Lorderix.Event Event { get; private set; }
        public EventChapter Chapter { get; private set; }
        public EventChapter FirstHalfChapter { get; private set; }
        public int UserCountPerPage { get; private set; }
        public int UserCountPerTab { get; private set; }
        public bool IsFirstHalfChapter { get; private set; }   // 現在のチャプターが 1 章の場合に true

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            Event = Entity.ConvertTo<global::Lorderix.Event>(dictionary.GetValue(ValueKey.Event));
            Chapter = Entity.ConvertTo<EventChapter>(dictionary.GetValue(ValueKey.Chapter));
            FirstHalfChapter = Entity.ConvertTo<EventChapter>(dictionary.GetValue(ValueKey.FirstHalfChapter));
            UserCountPerPage = dictionary.GetValue<int>(ValueKey.UserCountPerPage);
            UserCountPerTab = dictionary.GetValue<int>(ValueKey.UserCountPerTab);

            // Compares Ids rather than references, so two separately converted EventChapter
            // objects for the same chapter still match. Chapter and FirstHalfChapter must both be
            // non-null by this point.
            IsFirstHalfChapter = Chapter.Id == FirstHalfChapter.Id;
        }
    }
}
