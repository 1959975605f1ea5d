// Stand-in of the game's server: the story endpoints (index lists with read-state counts, story detail,
// reading a script, unlocking a sub story with the ticket item), from master.stories.json / player.stories.json.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public sealed partial class Server
    {
        // StoryIndices.Status as the client casts it.
        const int StoryLocked = 0;
        const int StoryUnlockedAndUnread = 1;
        const int StoryRead = 2;

        /// <summary>Read if the player read it, unread if unlocked (at start or later), otherwise locked.</summary>
        int StoryStatus(Dictionary<string, object> story)
        {
            var id = State.Int(story["id"]);
            if (((List<object>)State.Player["read_story_ids"]).Select(State.Int).Contains(id))
            {
                return StoryRead;
            }
            return ((List<object>)State.Player["unlocked_story_ids"]).Select(State.Int).Contains(id) ? StoryUnlockedAndUnread : StoryLocked;
        }

        /// <summary>A StatusCountMap: {"&lt;status&gt;": count} over the stories.</summary>
        Dictionary<string, object> StatusCounts(IEnumerable<Dictionary<string, object>> stories)
        {
            return stories.GroupBy(StoryStatus).ToDictionary(g => g.Key.ToString(), g => (object)g.Count());
        }

        Dictionary<string, object> StatusMap(IEnumerable<Dictionary<string, object>> stories)
        {
            return stories.ToDictionary(s => s["id"].ToString(), s => (object)StoryStatus(s));
        }

        IEnumerable<Dictionary<string, object>> StoriesOfType(int typeId)
        {
            return State.MasterRows("stories").Where(s => State.Int(s["type_id"]) == typeId);
        }

        /// <summary>The ticket that unlocks sub stories, and the player's stock of it, added to a reply.</summary>
        Dictionary<string, object> WithUnlockItem(Dictionary<string, object> reply)
        {
            reply["unlock_sub_story_item"] = State.Master["story_unlock_item"];
            reply["unlock_sub_story_user_item"] = State.Player["story_unlock_user_item"];
            return reply;
        }

        [Route("stories/top")]
        Dictionary<string, object> StoryTop(Request request)
        {
            // TopCategory Main and Sub are StoryType Main and Sub.
            var counts = new Dictionary<string, object>();
            foreach (var type in new[] { 1, 2 })
            {
                counts[type.ToString()] = StatusCounts(StoriesOfType(type));
            }
            return WithUnlockItem(new Dictionary<string, object> { { "status_count_map", counts } });
        }

        [Route("stories/get_period_types")]
        Dictionary<string, object> StoryPeriodTypes(Request request)
        {
            var stories = StoriesOfType(IntParam(request, "type_id") ?? 0).ToList();
            var periods = State.MasterRows("story_period_types");
            return new Dictionary<string, object>
            {
                { "period_types", periods },
                { "status_count_map", periods.ToDictionary(p => p["id"].ToString(), p => (object)StatusCounts(stories.Where(s => s["period_type_id"].Equals(p["id"])))) },
            };
        }

        [Route("stories/get_chapters")]
        Dictionary<string, object> StoryChapters(Request request)
        {
            var stories = StoriesOfType(IntParam(request, "type_id") ?? 0)
                .Where(s => State.Int(s["period_type_id"]) == (IntParam(request, "period_type_id") ?? 0))
                .ToList();
            var chapters = State.MasterRows("story_chapters").Where(c => stories.Any(s => s["chapter_id"].Equals(c["id"]))).ToList();
            return new Dictionary<string, object>
            {
                { "chapters", chapters },
                { "status_count_map", chapters.ToDictionary(c => c["id"].ToString(), c => (object)StatusCounts(stories.Where(s => s["chapter_id"].Equals(c["id"])))) },
            };
        }

        [Route("stories/get_chapter_stories")]
        Dictionary<string, object> StoryChapterStories(Request request)
        {
            var stories = State.MasterRows("stories").Where(s => State.Int(s["chapter_id"]) == (IntParam(request, "chapter_id") ?? 0)).ToList();
            return WithUnlockItem(new Dictionary<string, object> { { "stories", stories }, { "status_map", StatusMap(stories) } });
        }

        /// <summary>The tags the chapter carries, each with all the chapters that carry it.</summary>
        [Route("stories/get_chapter_tags")]
        Dictionary<string, object> StoryChapterTags(Request request)
        {
            var chapterId = IntParam(request, "chapter_id") ?? 0;
            var tags = State.MasterRows("story_chapter_tags")
                .Where(t => ((List<object>)t["chapter_ids"]).Select(State.Int).Contains(chapterId))
                .ToList();
            var chapters = State.MasterRows("story_chapters");
            return new Dictionary<string, object>
            {
                { "tags", tags },
                { "tag_id_and_chapters_map", tags.ToDictionary(t => t["id"].ToString(), t => (object)((List<object>)t["chapter_ids"]).Select(id => (object)FindById(chapters, "id", State.Int(id))).ToList()) },
            };
        }

        [Route("stories/get_characters")]
        Dictionary<string, object> StoryCharacters(Request request)
        {
            var year = IntParam(request, "year_type_id") ?? 0;
            var characters = State.MasterRows("characters").Where(c => year == 0 || State.Int(c["year_type_id"]) == year).ToList();
            return new Dictionary<string, object> { { "characters", characters } };
        }

        IEnumerable<Dictionary<string, object>> StoriesOfCharacter(Request request)
        {
            return State.MasterRows("stories").Where(s => State.Int(s["character_id"]) == (IntParam(request, "character_id") ?? 0));
        }

        [Route("stories/get_character_story_types")]
        Dictionary<string, object> StoryCharacterStoryTypes(Request request)
        {
            var stories = StoriesOfCharacter(request).ToList();
            // StoryType Main, Sub, Love, Other.
            var counts = new[] { 1, 2, 3, 4 }.ToDictionary(t => t.ToString(), t => (object)StatusCounts(stories.Where(s => State.Int(s["type_id"]) == t)));
            return WithUnlockItem(new Dictionary<string, object> { { "status_count_map", counts } });
        }

        [Route("stories/get_character_stories")]
        Dictionary<string, object> StoryCharacterStories(Request request)
        {
            var stories = StoriesOfCharacter(request).Where(s => State.Int(s["type_id"]) == (IntParam(request, "story_type_id") ?? 0)).ToList();
            return WithUnlockItem(new Dictionary<string, object> { { "stories", stories }, { "status_map", StatusMap(stories) } });
        }

        string WriterName(Dictionary<string, object> story)
        {
            var writer = FindById(State.MasterRows("story_writers"), "id", State.Int(story["writer_id"]));
            return writer == null ? "" : (string)writer["name"];
        }

        [Route("stories/get_story_detail")]
        Dictionary<string, object> StoryDetail(Request request)
        {
            var story = FindById(State.MasterRows("stories"), "id", IntParam(request, "story_id") ?? 0);
            if (story == null)
            {
                return Error("no story " + IntParam(request, "story_id"));
            }
            var actresses = State.MasterRows("story_actresses").Where(a => a["story_id"].Equals(story["id"])).OrderBy(a => State.Int(a["priority"])).ToList();
            return new Dictionary<string, object>
            {
                { "story", story },
                { "chapter", FindById(State.MasterRows("story_chapters"), "id", State.Int(story["chapter_id"])) },
                { "actresses", actresses },
                { "writer_name", WriterName(story) },
                { "characters", State.MasterRows("characters").Where(c => actresses.Any(a => a["character_id"].Equals(c["id"]))).ToList() },
            };
        }

        /// <summary>
        /// Hands out the story's script (JSON text) and marks the story read. The first read gives the
        /// story's reward (credit or items) and, if the story says so, unlocks the next story of its chapter.
        /// </summary>
        [Route("stories/read_script")]
        Dictionary<string, object> ReadStoryScript(Request request)
        {
            var story = FindById(State.MasterRows("stories"), "id", IntParam(request, "story_id") ?? 0);
            if (story == null || StoryStatus(story) == StoryLocked)
            {
                return Error("story " + IntParam(request, "story_id") + " is not unlocked");
            }
            var script = FindById(State.MasterRows("story_scripts"), "story_id", State.Int(story["id"]));
            List<object> viewContents = null;
            if (StoryStatus(story) == StoryUnlockedAndUnread)
            {
                ((List<object>)State.Player["read_story_ids"]).Add(story["id"]);
                viewContents = ((List<object>)story["content_maps"]).Select(c => (object)GiveContent((Dictionary<string, object>)c)).ToList();
                if ((bool)story["unlock_next_story"])
                {
                    var next = State.MasterRows("stories")
                        .Where(s => s["chapter_id"].Equals(story["chapter_id"]) && State.Int(s["order_num"]) > State.Int(story["order_num"]))
                        .OrderBy(s => State.Int(s["order_num"]))
                        .FirstOrDefault();
                    if (next != null && StoryStatus(next) == StoryLocked)
                    {
                        ((List<object>)State.Player["unlocked_story_ids"]).Add(next["id"]);
                    }
                }
            }
            return new Dictionary<string, object>
            {
                { "script", script == null ? "" : System.Text.Json.JsonSerializer.Serialize(script["commands"], new System.Text.Json.JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }) },
                { "view_contents", viewContents },
                { "writer_name", WriterName(story) },
            };
        }

        /// <summary>Adds a content_map {type: item|credit, id, amount} to the player; its ViewContent.</summary>
        Dictionary<string, object> GiveContent(Dictionary<string, object> content)
        {
            var amount = State.Int(content["amount"]);
            if ((string)content["type"] == "item")
            {
                var userItem = FindById(State.PlayerRows("user_items"), "item_id", State.Int(content["id"]));
                if (userItem == null)
                {
                    userItem = new Dictionary<string, object>
                    {
                        { "user_id", State.User["id"] }, { "item_id", State.Int(content["id"]) }, { "amount", 0 }, { "used_amount", 0 },
                        { "expire_at", null }, { "created_at", State.Now() }, { "updated_at", State.Now() },
                    };
                    State.AddPlayerRow("user_items", userItem);
                }
                userItem["amount"] = State.Int(userItem["amount"]) + amount;
                userItem["updated_at"] = State.Now();
            }
            else
            {
                State.Player["credit"] = State.Int(State.Player["credit"]) + amount;
            }
            return ViewContent(content);
        }

        [Route("stories/get_unlock_sub_story_item")]
        Dictionary<string, object> StoryUnlockItem(Request request)
        {
            return WithUnlockItem(new Dictionary<string, object>());
        }

        /// <summary>One ticket unlocks a locked story that takes tickets, once their start time has come.</summary>
        [Route("stories/unlock_sub_story_by_item")]
        Dictionary<string, object> UnlockStoryByItem(Request request)
        {
            var story = FindById(State.MasterRows("stories"), "id", IntParam(request, "story_id") ?? 0);
            var item = (Dictionary<string, object>)State.Master["story_unlock_item"];
            var userItem = (Dictionary<string, object>)State.Player["story_unlock_user_item"];
            if (story == null || StoryStatus(story) != StoryLocked || !(bool)story["usable_substory_ticket"]
                || State.Date(story["usable_substory_ticket_began_at"]) > DateTime.Now)
            {
                return Error("story " + IntParam(request, "story_id") + " cannot be unlocked with a ticket");
            }
            if (IntParam(request, "item_id") != State.Int(item["id"]) || State.Int(userItem["amount"]) < 1)
            {
                return Error(item["name"] + "が足りません");
            }
            userItem["amount"] = State.Int(userItem["amount"]) - 1;
            userItem["used_amount"] = State.Int(userItem["used_amount"]) + 1;
            userItem["updated_at"] = State.Now();
            ((List<object>)State.Player["unlocked_story_ids"]).Add(story["id"]);
            var exp = State.Int(State.User["exp"]);
            return WithUnlockItem(new Dictionary<string, object>
            {
                {
                    "user_modification", new Dictionary<string, object>
                    {
                        { "card_diffs", new List<object>() },
                        { "character_diffs", new List<object>() },
                        { "unlocked_stories", new List<object> { story } },
                        { "previous_user_level", State.User["level"] },
                        { "previous_user_total_exp", exp },
                        { "current_user_total_exp", exp },
                    }
                },
            });
        }
    }
}
