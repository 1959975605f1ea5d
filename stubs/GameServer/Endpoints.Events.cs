// Stand-in of the game's server: the event endpoints (top, rankings, score rewards, limited cards), computed
// from State (master.events.json: events, chapters, score and ranking rewards, other users' points;
// player.events.json: the player's points and the score rewards received).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public sealed partial class Server
    {
        /// <summary>The running event, else the latest one whose reward period has not ended; null when none.</summary>
        Dictionary<string, object> CurrentEvent()
        {
            var now = DateTime.Now;
            var events = State.MasterRows("events").Where(e => State.Date(e["began_at"]) <= now).OrderByDescending(e => State.Date(e["began_at"])).ToList();
            return events.FirstOrDefault(e => now < State.Date(e["ended_at"]))
                ?? events.FirstOrDefault(e => now < State.Date(e["reward_ended_at"]));
        }

        List<Dictionary<string, object>> EventChapters(Dictionary<string, object> ev)
        {
            return State.MasterRows("event_chapters").Where(c => State.Int(c["event_id"]) == State.Int(ev["id"])).OrderBy(c => State.Int(c["id"])).ToList();
        }

        Dictionary<string, object> ActiveChapter(Dictionary<string, object> ev)
        {
            return EventChapters(ev).FirstOrDefault(c => Active(c, DateTime.Now));
        }

        /// <summary>
        /// The ranking of the first half (the first chapter's points) or the final one (all chapters' points):
        /// user id, point and rank (1 + the number of users with more points), best first.
        /// </summary>
        List<Dictionary<string, object>> EventRanking(Dictionary<string, object> ev, bool firstHalf)
        {
            var chapters = EventChapters(ev);
            var chapterIds = (firstHalf ? chapters.Take(1) : chapters).Select(c => State.Int(c["id"])).ToList();
            var points = State.MasterRows("event_points").Concat(State.PlayerRows("event_points"))
                .Where(p => chapterIds.Contains(State.Int(p["chapter_id"])))
                .GroupBy(p => (string)p["user_id"])
                .Select(g => new { User = g.Key, Point = g.Sum(p => State.Int(p["point"])) })
                .Where(u => u.Point > 0)
                .OrderByDescending(u => u.Point).ThenBy(u => u.User, StringComparer.Ordinal)
                .ToList();
            return points.Select(u => new Dictionary<string, object>
            {
                { "user_id", u.User }, { "point", u.Point }, { "rank", 1 + points.Count(o => o.Point > u.Point) },
            }).ToList();
        }

        static int RankOf(List<Dictionary<string, object>> ranking, string userId)
        {
            var row = ranking.FirstOrDefault(r => (string)r["user_id"] == userId);
            return row == null ? 0 : State.Int(row["rank"]);
        }

        /// <summary>Ranking rewards of the first half (first chapter) or the final ranking (last chapter), best tier first.</summary>
        List<Dictionary<string, object>> RankingRewards(Dictionary<string, object> ev, bool firstHalf)
        {
            var chapters = EventChapters(ev);
            var chapterId = State.Int((firstHalf ? chapters.First() : chapters.Last())["id"]);
            return State.MasterRows("event_chapter_ranking_rewards").Where(r => State.Int(r["chapter_id"]) == chapterId)
                .OrderBy(r => State.Int(r["max_rank"])).ToList();
        }

        /// <summary>The score of the lowest-placed user still inside a tier (rank ≤ max_rank); 0 when nobody is.</summary>
        static int BorderScore(List<Dictionary<string, object>> ranking, int maxRank)
        {
            var inside = ranking.LastOrDefault(r => State.Int(r["rank"]) <= maxRank);
            return inside == null ? 0 : State.Int(inside["point"]);
        }

        List<object> RewardContents(Dictionary<string, object> reward)
        {
            return ((List<object>)reward["content_maps"]).Select(c => (object)ViewContent((Dictionary<string, object>)c)).ToList();
        }

        List<Dictionary<string, object>> ScoreRewards(Dictionary<string, object> ev)
        {
            return State.MasterRows("event_achieved_score_rewards").Where(r => State.Int(r["event_id"]) == State.Int(ev["id"]))
                .OrderBy(r => State.Int(r["score_pt"])).ToList();
        }

        /// <summary>Every milestone of the score rewards up to a score (a repeating one counts each step): score → reward.</summary>
        List<KeyValuePair<int, Dictionary<string, object>>> Milestones(Dictionary<string, object> ev, int upTo)
        {
            var list = new List<KeyValuePair<int, Dictionary<string, object>>>();
            foreach (var reward in ScoreRewards(ev))
            {
                var interval = State.Int(reward["repeat_interval_score_pt"]);
                for (var pt = State.Int(reward["score_pt"]); pt <= upTo; pt += interval)
                {
                    list.Add(new KeyValuePair<int, Dictionary<string, object>>(pt, reward));
                    if (interval <= 0)
                    {
                        break;
                    }
                }
            }
            return list.OrderBy(m => m.Key).ToList();
        }

        List<int> ReceivedScoreRewards()
        {
            return ((List<object>)State.Player["received_event_score_rewards"]).Select(State.Int).ToList();
        }

        int PlayerEventScore(Dictionary<string, object> ev)
        {
            var row = EventRanking(ev, false).FirstOrDefault(r => (string)r["user_id"] == TalkPlayerId);
            return row == null ? 0 : State.Int(row["point"]);
        }

        /// <summary>An event stage's clear: the stage's event_pt go to the player's points of its event's running chapter.</summary>
        void AddEventPoints(Dictionary<string, object> stage)
        {
            var ev = State.MasterRows("events").FirstOrDefault(e => State.Int(e["story_chapter_id"]) == State.Int(stage["event_chapter_id"]));
            var chapter = ev == null ? null : ActiveChapter(ev);
            if (chapter == null)
            {
                return;
            }
            var row = State.PlayerRows("event_points").FirstOrDefault(p => State.Int(p["chapter_id"]) == State.Int(chapter["id"]));
            if (row == null)
            {
                row = new Dictionary<string, object> { { "user_id", TalkPlayerId }, { "chapter_id", chapter["id"] }, { "point", 0 } };
                State.AddPlayerRow("event_points", row);
            }
            row["point"] = State.Int(row["point"]) + State.Int(stage["event_pt"]);
        }

        [Route("event/tops")]
        Dictionary<string, object> EventTop(Request request)
        {
            var ev = CurrentEvent();
            if (ev == null)
            {
                return Error("no event is being held");
            }
            var now = DateTime.Now;
            var chapters = EventChapters(ev);
            var chapter = ActiveChapter(ev);
            var firstHalf = chapters.First();
            var inFirstHalf = chapter != null && State.Int(chapter["id"]) == State.Int(firstHalf["id"]);
            var score = PlayerEventScore(ev);
            var final = EventRanking(ev, false);
            var rank = RankOf(final, TalkPlayerId);

            // The next tier above the player in the ranking now counted, and the points to reach its border.
            var current = EventRanking(ev, inFirstHalf);
            var currentRank = RankOf(current, TalkPlayerId);
            var nextTier = RankingRewards(ev, inFirstHalf).Where(r => currentRank == 0 || State.Int(r["max_rank"]) < currentRank)
                .OrderByDescending(r => State.Int(r["max_rank"])).FirstOrDefault();
            var currentScore = currentRank == 0 ? 0 : State.Int(current.First(r => (string)r["user_id"] == TalkPlayerId)["point"]);

            var reply = new Dictionary<string, object>
            {
                { "event", ev },
                { "chapter", chapter },
                { "first_half_chapter", firstHalf },
                { "event_score", score },
                { "event_rank", rank },
                { "next_ranking_reward_rank", nextTier == null ? 0 : nextTier["max_rank"] },
                { "remaining_score_pt_to_next_ranking_reward", nextTier == null ? 0 : Math.Max(0, BorderScore(current, State.Int(nextTier["max_rank"])) + 1 - currentScore) },
                { "event_ended", now >= State.Date(ev["ended_at"]) },
                { "event_reward_receipt_ended", now >= State.Date(ev["reward_ended_at"]) },
                { "active_raid_mission_exists", HasActiveRaidMission() },
                { "limted_story_unlocked_unread_count", State.MasterRows("stories").Count(s => State.Int(s["chapter_id"]) == State.Int(ev["story_chapter_id"]) && StoryStatus(s) == StoryUnlockedAndUnread) },
                { "story_chapter_name", ev["story_chapter_name"] },
            };

            // The nearest milestone above the score: a reward's own score, or a repeating one's next step.
            var next = ScoreRewards(ev).Select(r =>
            {
                var start = State.Int(r["score_pt"]);
                var interval = State.Int(r["repeat_interval_score_pt"]);
                var pt = score < start ? start : interval > 0 ? start + ((score - start) / interval + 1) * interval : 0;
                return new KeyValuePair<int, Dictionary<string, object>>(pt, r);
            }).Where(m => m.Key > 0).OrderBy(m => m.Key).ToList();
            if (next.Count > 0)
            {
                reply["next_achieved_score_reward"] = next[0].Value;
                reply["next_achieved_score_reward_content"] = ViewContent((Dictionary<string, object>)next[0].Value["content_map"]);
                reply["remaining_score_pt_to_next_achieved_score_reward"] = next[0].Key - score;
            }
            var received = ReceivedScoreRewards();
            reply["unreceived_achieved_score_reward_count"] = Milestones(ev, score).Count(m => !received.Contains(m.Key));

            // Once a ranking has closed, its final rank and the reward of the tier reached.
            foreach (var closed in new[] { true, false })
            {
                var closedChapter = closed ? firstHalf : chapters.Last();
                var closedRank = RankOf(EventRanking(ev, closed), TalkPlayerId);
                if (now < State.Date(closedChapter["ended_at"]) || closedRank == 0)
                {
                    continue;
                }
                var prefix = closed ? "final_first_half_" : "final_";
                reply[prefix + "rank"] = closedRank;
                var tier = RankingRewards(ev, closed).FirstOrDefault(r => closedRank <= State.Int(r["max_rank"]));
                if (tier != null)
                {
                    reply[prefix + "ranking_reward"] = tier;
                    reply[prefix + "ranking_reward_view_contents"] = RewardContents(tier);
                }
            }
            return reply;
        }

        [Route("event/achieved_score_rewards")]
        Dictionary<string, object> EventScoreRewards(Request request)
        {
            var ev = CurrentEvent();
            if (ev == null)
            {
                return Error("no event is being held");
            }
            var rewards = ScoreRewards(ev);
            return new Dictionary<string, object>
            {
                { "event_score", PlayerEventScore(ev) },
                { "event_rank", RankOf(EventRanking(ev, false), TalkPlayerId) },
                { "achieved_score_rewards", rewards },
                { "reward_id_view_content_maps", rewards.ToDictionary(r => r["id"].ToString(), r => (object)new List<object> { ViewContent((Dictionary<string, object>)r["content_map"]) }) },
                { "user_achieved_scores", ReceivedScoreRewards().Cast<object>().ToList() },
            };
        }

        /// <summary>A milestone reached and not yet received: its content goes to the present box.</summary>
        [Route("event/achieved_score_rewards/get_reward")]
        Dictionary<string, object> EventScoreRewardGet(Request request)
        {
            var ev = CurrentEvent();
            if (ev == null || DateTime.Now >= State.Date(ev["reward_ended_at"]))
            {
                return Error("the event's rewards can no longer be received");
            }
            var scorePt = IntParam(request, "score_pt") ?? 0;
            var milestone = Milestones(ev, PlayerEventScore(ev)).FirstOrDefault(m => m.Key == scorePt);
            if (milestone.Value == null)
            {
                return Error(scorePt + "pt has not been reached");
            }
            if (ReceivedScoreRewards().Contains(scorePt))
            {
                return Error("the reward for " + scorePt + "pt has already been received");
            }
            ((List<object>)State.Player["received_event_score_rewards"]).Add(scorePt);
            State.AddPlayerRow("user_presents", new Dictionary<string, object>
            {
                { "user_id", State.User["id"] },
                { "id", "present-" + Guid.NewGuid().ToString("N") },
                { "content_map", new Dictionary<string, object>((Dictionary<string, object>)milestone.Value["content_map"]) },
                { "message", "イベントポイント報酬（" + scorePt + "pt）" },
                { "updated_at", State.Now() },
            });
            return new Dictionary<string, object>();
        }

        [Route("event/rankings")]
        Dictionary<string, object> EventRankings(Request request)
        {
            var ev = CurrentEvent();
            if (ev == null)
            {
                return Error("no event is being held");
            }
            return new Dictionary<string, object>
            {
                { "event", ev },
                { "chapter", ActiveChapter(ev) },
                { "first_half_chapter", EventChapters(ev).First() },
                { "user_count_per_page", ev["user_count_per_page"] },
                { "user_count_per_tab", ev["user_count_per_tab"] },
            };
        }

        Dictionary<string, object> RankingPage(List<Dictionary<string, object>> ranking, int perPage, int page)
        {
            var rows = ranking.Skip((page - 1) * perPage).Take(perPage).ToList();
            return new Dictionary<string, object>
            {
                { "score_rankings", rows },
                { "view_users", rows.Select(r => (object)ViewUserOf((string)r["user_id"])).ToList() },
                { "ranking_user_count", ranking.Count },
            };
        }

        [Route("event/rankings/get_ranking")]
        Dictionary<string, object> EventRankingPage(Request request)
        {
            var ev = CurrentEvent();
            var page = IntParam(request, "page") ?? 1;
            if (ev == null || page < 1)
            {
                return Error("no such ranking page");
            }
            return RankingPage(EventRanking(ev, BoolParam(request, "first_half")), State.Int(ev["user_count_per_page"]), page);
        }

        /// <summary>The page holding the player (the first page when unranked) and the player's place on it (1 top, 0 bottom).</summary>
        [Route("event/rankings/get_ranking_around_self")]
        Dictionary<string, object> EventRankingAroundSelf(Request request)
        {
            var ev = CurrentEvent();
            if (ev == null)
            {
                return Error("no event is being held");
            }
            var ranking = EventRanking(ev, BoolParam(request, "first_half"));
            var perPage = State.Int(ev["user_count_per_page"]);
            var index = ranking.FindIndex(r => (string)r["user_id"] == TalkPlayerId);
            var page = index < 0 ? 1 : index / perPage + 1;
            var reply = RankingPage(ranking, perPage, page);
            var onPage = ((List<Dictionary<string, object>>)reply["score_rankings"]).Count;
            reply["ranking_page"] = page;
            reply["self_ranking_position"] = index < 0 || onPage < 2 ? 1f : 1f - (float)(index % perPage) / (onPage - 1);
            return reply;
        }

        [Route("event/rankings/get_ranking_rewards")]
        Dictionary<string, object> EventRankingRewards(Request request)
        {
            var ev = CurrentEvent();
            if (ev == null)
            {
                return Error("no event is being held");
            }
            var firstHalf = BoolParam(request, "first_half");
            var rewards = RankingRewards(ev, firstHalf);
            var ranking = EventRanking(ev, firstHalf);
            return new Dictionary<string, object>
            {
                { "ranking_rewards", rewards },
                { "view_content_maps", rewards.ToDictionary(r => r["id"].ToString(), r => (object)RewardContents(r)) },
                { "border_score_map", rewards.ToDictionary(r => r["id"].ToString(), r => (object)BorderScore(ranking, State.Int(r["max_rank"]))) },
            };
        }

        [Route("event/limited_cards")]
        Dictionary<string, object> EventLimitedCards(Request request)
        {
            var ev = CurrentEvent();
            if (ev == null)
            {
                return Error("no event is being held");
            }
            var cards = ((List<object>)ev["limited_card_ids"]).Select(id => FindById(State.MasterRows("cards"), "id", State.Int(id))).ToList();
            Func<Func<Dictionary<string, object>, object>, Dictionary<string, object>> byCard =
                value => cards.ToDictionary(c => c["id"].ToString(), value);
            return new Dictionary<string, object>
            {
                { "cards", cards.Select(c => (object)new Dictionary<string, object>
                    {
                        { "card", c },
                        { "min_at", c["at_init_level"] }, { "min_df", c["df_init_level"] },
                        { "min_total", State.Int(c["at_init_level"]) + State.Int(c["df_init_level"]) },
                        { "max_at_without_advantage", c["at_max2_level"] }, { "max_df_without_advantage", c["df_max2_level"] },
                        { "max_total_without_advantage", State.Int(c["at_max2_level"]) + State.Int(c["df_max2_level"]) },
                    }).ToList() },
                { "card_id_skill_name_map", byCard(c => c["skill_name"]) },
                { "card_id_skill_description_map", byCard(c => c["skill_comment"]) },
                { "card_id_synchronize_skill_name_map", byCard(c => "") },
                { "card_id_character_name_map", byCard(c => FindById(State.MasterRows("characters"), "id", State.Int(c["character_id"]))["name"]) },
            };
        }
    }
}
