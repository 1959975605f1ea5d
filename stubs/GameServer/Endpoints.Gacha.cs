// Stand-in of the game's server: gachas (list, draw), coin purchase (buyable coins, finish, failed,
// remaining coin) and healing ST/BP with items or credit, from master.gacha.json / player.gacha.json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    public sealed partial class Server
    {
        // GachaCostType as the client casts cost_type_id.
        const int GachaCostCredit = 0;
        const int GachaCostPoint = 3;

        readonly Random _gachaRandom = new Random();

        // ---- Gacha ----

        [Route("gachas")]
        Dictionary<string, object> Gachas(Request request)
        {
            var now = DateTime.Now;
            var gachas = State.MasterRows("gachas").Where(g => (bool)g["enable"] && Active(g, now)).ToList();
            return new Dictionary<string, object> { { "view_gachas", gachas.Select(ViewGacha).ToList() } };
        }

        /// <summary>What the player can pay now: the player's wallet for the gacha's cost type.</summary>
        int GachaWallet(Dictionary<string, object> gacha)
        {
            return State.Int(gacha["cost_type_id"]) == GachaCostPoint ? State.Int(State.User["gacha_pt"]) : State.Int(State.Player["credit"]);
        }

        /// <summary>The cost of a draw count the gacha offers (one draw, or the most at once), or null.</summary>
        static int? GachaCost(Dictionary<string, object> gacha, int count)
        {
            if (count == 1)
            {
                return State.Int(gacha["cost"]);
            }
            if (count > 1 && count == State.Int(gacha["max_multi_executable_count_by_cost"]))
            {
                return State.Int(gacha["total_cost_if_max_count_executing"]);
            }
            return null;
        }

        Dictionary<string, object> GachaTicket(int gachaId)
        {
            return FindById(State.PlayerRows("user_gacha_tickets"), "gacha_id", gachaId);
        }

        /// <summary>
        /// The gacha as the screen shows it: the counts the player can afford now (by cost and by ticket),
        /// a confirm text for every count a button may offer, and how often it was drawn.
        /// </summary>
        Dictionary<string, object> ViewGacha(Dictionary<string, object> gacha)
        {
            var id = State.Int(gacha["id"]);
            var maxByCost = State.Int(gacha["max_multi_executable_count_by_cost"]);
            var counts = new[] { 1, maxByCost }.Where(c => c > 0).Distinct().ToList();
            var wallet = GachaWallet(gacha);
            var costName = State.Int(gacha["cost_type_id"]) == GachaCostPoint ? "ガチャpt" : (string)State.Settings["credit_name"];

            var ticket = GachaTicket(id);
            var tickets = ticket == null ? 0 : State.Int(ticket["amount"]);
            var ticketCounts = new[] { 1, State.Int(gacha["max_multi_executable_count_by_ticket"]) }
                .Where(c => c > 0 && c <= tickets).Distinct().ToList();

            var confirms = new Dictionary<string, object>();
            foreach (var count in counts)
            {
                confirms[count.ToString()] = costName + "を" + GachaCost(gacha, count) + (State.Int(gacha["cost_type_id"]) == GachaCostPoint ? "" : "個") + "使って" + gacha["name"] + "を" + count + "回引きますか？";
            }
            foreach (var count in ticketCounts)
            {
                confirms[count.ToString()] = "チケットを" + count + "枚使って" + gacha["name"] + "を" + count + "回引きますか？";
            }
            var executed = FindById(State.PlayerRows("user_gachas"), "gacha_id", id);
            return new Dictionary<string, object>
            {
                { "gacha", gacha },
                { "ticket_amount", tickets },
                { "executable_counts_by_ticket", ticketCounts },
                { "executable_count_cost_map", counts.Where(c => GachaCost(gacha, c) <= wallet).ToDictionary(c => c.ToString(), c => (object)GachaCost(gacha, c)) },
                { "single_cost", State.Int(gacha["cost"]) },
                { "total_cost_if_max_count", State.Int(gacha["total_cost_if_max_count_executing"]) },
                { "single_button_tip_text", "" },
                { "multi_button_tip_text", "" },
                { "execute_count_confirm_map", confirms },
                { "executed_count", executed == null ? 0 : State.Int(executed["executed_count"]) },
                { "image_asset_code", gacha["image_asset_code"] },
                { "remaining_seconds", 0 },
                { "favorite_character_name", "" },
                { "enabled", (bool)gacha["enable"] },
            };
        }

        const int GachaLineupPageSize = 10;

        /// <summary>The gacha's pool: its cards of one rarity (or all), highest rarity first, in card order.</summary>
        List<Dictionary<string, object>> GachaPool(Dictionary<string, object> gacha, int? rareTypeId)
        {
            var cards = State.MasterRows("cards");
            return ((Dictionary<string, object>)gacha["card_id_rate_map"]).Keys
                .Select(id => FindById(cards, "id", int.Parse(id)))
                .Where(card => rareTypeId == null || State.Int(card["rare_type_id"]) == rareTypeId)
                .OrderByDescending(card => State.Int(card["rare_type_id"])).ThenBy(card => State.Int(card["order_num"]))
                .ToList();
        }

        /// <summary>
        /// A page of the lineup: each card with its parameter range, and whether the gacha picks it up
        /// (the gacha's pickup_card_ids).
        /// </summary>
        Dictionary<string, object> GachaLineupPage(Dictionary<string, object> gacha, int rareTypeId, int page)
        {
            var pool = GachaPool(gacha, rareTypeId);
            var cards = pool.Skip((page - 1) * GachaLineupPageSize).Take(GachaLineupPageSize).ToList();
            var pickups = ((List<object>)gacha["pickup_card_ids"]).Select(State.Int).ToList();
            return new Dictionary<string, object>
            {
                {
                    "cards", cards.Select(card => (object)new Dictionary<string, object>
                    {
                        { "card", card },
                        { "min_at", card["at_init_level"] },
                        { "min_df", card["df_init_level"] },
                        { "min_total", State.Int(card["at_init_level"]) + State.Int(card["df_init_level"]) },
                        { "max_at_without_advantage", card["at_max2_level"] },
                        { "max_df_without_advantage", card["df_max2_level"] },
                        { "max_total_without_advantage", State.Int(card["at_max2_level"]) + State.Int(card["df_max2_level"]) },
                    }).ToList()
                },
                { "card_id_pickedup_map", cards.ToDictionary(card => card["id"].ToString(), card => (object)pickups.Contains(State.Int(card["id"]))) },
                { "last_page_index", Math.Max(1, (pool.Count + GachaLineupPageSize - 1) / GachaLineupPageSize) },
            };
        }

        /// <summary>The lineup's first page (of its highest rarity), with each rarity's share of the rates as a fraction (0.1 for 10%).</summary>
        [Route("gachas/get_ball_cards_index")]
        Dictionary<string, object> GachaLineup(Request request)
        {
            var gacha = FindById(State.MasterRows("gachas"), "id", IntParam(request, "gacha_id") ?? 0);
            if (gacha == null)
            {
                return Error("このガチャは終了しました");
            }
            var rates = (Dictionary<string, object>)gacha["card_id_rate_map"];
            var total = rates.Values.Sum(State.Int);
            var pool = GachaPool(gacha, null);
            var reply = GachaLineupPage(gacha, State.Int(pool.First()["rare_type_id"]), 1);
            reply["rare_probability_map"] = pool.GroupBy(card => State.Int(card["rare_type_id"])).ToDictionary(
                g => g.Key.ToString(), g => (object)((double)g.Sum(card => State.Int(rates[card["id"].ToString()])) / total));
            reply["gacha_name"] = gacha["name"];
            return reply;
        }

        [Route("gachas/get_ball_cards_page")]
        Dictionary<string, object> GachaLineupPageOf(Request request)
        {
            var gacha = FindById(State.MasterRows("gachas"), "id", IntParam(request, "gacha_id") ?? 0);
            if (gacha == null)
            {
                return Error("このガチャは終了しました");
            }
            return GachaLineupPage(gacha, IntParam(request, "rare_type_id") ?? 0, IntParam(request, "page") ?? 1);
        }

        /// <summary>
        /// Draws: the cost (tickets, gacha pt or credit) is charged, each card is picked from the gacha's
        /// pool by its rate and given to the player; a card new to the player unlocks its story; the
        /// gacha's bonus contents are given once per draw while they run.
        /// </summary>
        [Route("gachas/execute")]
        Dictionary<string, object> ExecuteGacha(Request request)
        {
            var now = DateTime.Now;
            var gacha = FindById(State.MasterRows("gachas"), "id", IntParam(request, "gacha_id") ?? 0);
            if (gacha == null || !(bool)gacha["enable"] || !Active(gacha, now))
            {
                return Error("このガチャは終了しました");
            }
            var count = IntParam(request, "execute_count") ?? 0;
            var byTicket = BoolParam(request, "by_ticket");
            var view = ViewGacha(gacha);
            if (byTicket)
            {
                if (!((List<int>)view["executable_counts_by_ticket"]).Contains(count))
                {
                    return Error("チケットが足りません");
                }
                var ticket = GachaTicket(State.Int(gacha["id"]));
                ticket["amount"] = State.Int(ticket["amount"]) - count;
            }
            else
            {
                var cost = GachaCost(gacha, count);
                if (cost == null || cost > GachaWallet(gacha))
                {
                    return Error("ガチャを引くための" + (State.Int(gacha["cost_type_id"]) == GachaCostPoint ? "ガチャpt" : (string)State.Settings["credit_name"]) + "が足りません");
                }
                if (State.Int(gacha["cost_type_id"]) == GachaCostPoint)
                {
                    State.User["gacha_pt"] = State.Int(State.User["gacha_pt"]) - cost.Value;
                }
                else if (State.Int(gacha["cost_type_id"]) == GachaCostCredit)
                {
                    SpendCredit(cost.Value);
                }
            }

            var rates = ((Dictionary<string, object>)gacha["card_id_rate_map"]).ToDictionary(r => int.Parse(r.Key), r => State.Int(r.Value));
            var drawn = Enumerable.Range(0, count).Select(_ => PickByRate(rates)).ToList();
            var owned = State.PlayerRows("user_albums").Select(c => State.Int(c["card_id"])).ToList();
            var newCardIds = drawn.Distinct().Where(id => !owned.Contains(id)).ToList();
            var diffs = drawn.GroupBy(id => id).Select(g => GiveCard(CardMaster(g.Key), g.Count(), "gacha")).ToList();

            var unlockedIds = (List<object>)State.Player["unlocked_story_ids"];
            var unlockedStories = new List<object>();
            foreach (var cardId in newCardIds)
            {
                var story = FindById(State.MasterRows("stories"), "id", State.Int(FindById(State.MasterRows("cards"), "id", cardId)["unlock_story_id"]));
                if (story != null && !unlockedIds.Select(State.Int).Contains(State.Int(story["id"])))
                {
                    unlockedIds.Add(State.Int(story["id"]));
                    unlockedStories.Add(story);
                }
            }

            var bonuses = new List<object>();
            var bonusBegan = State.Date(gacha["additional_contents_began_at"]);
            var bonusEnded = State.Date(gacha["additional_contents_ended_at"]);
            if ((bonusBegan == null || bonusBegan <= now) && (bonusEnded == null || now < bonusEnded))
            {
                foreach (Dictionary<string, object> content in (List<object>)gacha["additional_content_maps"])
                {
                    GiveGachaBonus(content);
                    bonuses.Add(ViewContent(content));
                }
            }

            var executed = FindById(State.PlayerRows("user_gachas"), "gacha_id", State.Int(gacha["id"]));
            if (executed == null)
            {
                executed = new Dictionary<string, object> { { "gacha_id", gacha["id"] }, { "executed_count", 0 } };
                State.AddPlayerRow("user_gachas", executed);
            }
            executed["executed_count"] = State.Int(executed["executed_count"]) + 1;

            var cards = drawn.Select(id => (object)FindById(State.MasterRows("cards"), "id", id)).ToList();
            var exp = State.Int(State.User["exp"]);
            return new Dictionary<string, object>
            {
                {
                    "gacha_result", new Dictionary<string, object>
                    {
                        { "cards", cards },
                        { "new_card_ids", newCardIds },
                        { "album_card_ids", newCardIds },
                        { "time_range", now.Hour >= 5 && now.Hour < 16 ? "morning" : now.Hour >= 16 && now.Hour < 19 ? "evening" : "night" },
                        { "specials", drawn.Select(_ => (object)false).ToList() },
                        { "additional_contents", bonuses },
                        { "voice_assets", drawn.Select(_ => (object)null).ToList() },
                    }
                },
                { "gacha", ViewGacha(gacha) },
                {
                    "user_modification", new Dictionary<string, object>
                    {
                        { "card_diffs", diffs },
                        { "character_diffs", new List<object>() },
                        { "unlocked_stories", unlockedStories },
                        { "previous_user_level", State.User["level"] },
                        { "previous_user_total_exp", exp },
                        { "current_user_total_exp", exp },
                    }
                },
            };
        }

        /// <summary>A bonus content_map {type: item|credit, id, amount} goes to the player's items or credit.</summary>
        void GiveGachaBonus(Dictionary<string, object> content)
        {
            var amount = State.Int(content["amount"]);
            if ((string)content["type"] != "item")
            {
                State.Player["credit"] = State.Int(State.Player["credit"]) + amount;
                return;
            }
            var userItem = FindById(State.PlayerRows("user_items"), "item_id", State.Int(content["id"]));
            if (userItem == null)
            {
                userItem = new Dictionary<string, object> { { "user_id", State.User["id"] }, { "item_id", State.Int(content["id"]) }, { "amount", 0 }, { "used_amount", 0 }, { "expire_at", null }, { "created_at", State.Now() } };
                State.AddPlayerRow("user_items", userItem);
            }
            userItem["amount"] = State.Int(userItem["amount"]) + amount;
            userItem["updated_at"] = State.Now();
        }

        int PickByRate(Dictionary<int, int> rates)
        {
            var roll = _gachaRandom.Next(rates.Values.Sum());
            foreach (var rate in rates)
            {
                if (roll < rate.Value)
                {
                    return rate.Key;
                }
                roll -= rate.Value;
            }
            throw new InvalidOperationException("empty gacha pool");
        }

        /// <summary>Credit is spent free credit first; what is left of the paid part is at most the rest.</summary>
        void SpendCredit(int amount)
        {
            var credit = State.Int(State.Player["credit"]) - amount;
            State.Player["credit"] = credit;
            State.Player["paid_credit"] = Math.Min(State.Int(State.Player["paid_credit"]), credit);
        }

        // ---- Coin purchase ----

        /// <summary>This month's paid total; the age group's monthly limit caps what may still be bought.</summary>
        [Route("purchase/get_buyable_coins")]
        Dictionary<string, object> GetBuyableCoins(Request request)
        {
            var limit = ((Dictionary<string, object>)State.Master["purchase_monthly_limits"])[(string)request.Params["age"]];
            int? remaining = null;
            if (limit != null)
            {
                var month = DateTime.Now.ToString("yyyy-MM");
                var spent = State.PlayerRows("purchase_histories").Where(h => ((string)h["finished_at"]).StartsWith(month)).Sum(h => State.Int(h["price"]));
                remaining = Math.Max(0, State.Int(limit) - spent);
            }
            var coins = State.MasterRows("coins").Where(c => (bool)c["enable"] && (remaining == null || State.Int(c["price"]) <= remaining)).ToList();
            return new Dictionary<string, object>
            {
                { "remaining_purchasable_price", remaining },
                { "user_coin", new Dictionary<string, object> { { "id", 1 }, { "user_id", State.User["id"] }, { "amount", State.Player["credit"] }, { "expired_at", null } } },
                { "coins", coins },
            };
        }

        /// <summary>
        /// A store receipt credits its coin once: the order is recorded, a receipt seen before answers
        /// "already succeeded", an unknown product answers failed.
        /// </summary>
        [Route("purchase/finish")]
        Dictionary<string, object> FinishPurchase(Request request)
        {
            var receipt = JsonDocument.Parse((string)request.Params["receipt"]).RootElement;
            var order = JsonDocument.Parse(receipt.GetProperty("originalJson").GetString()).RootElement;
            var orderId = order.GetProperty("orderId").GetString();
            var coin = State.MasterRows("coins").FirstOrDefault(c => (string)c["identifier"] == order.GetProperty("productId").GetString());
            var history = State.PlayerRows("purchase_histories").FirstOrDefault(h => (string)h["order_id"] == orderId);
            if (history != null)
            {
                return new Dictionary<string, object> { { "state", 2 }, { "purchase_history", history } };
            }
            if (coin == null)
            {
                return new Dictionary<string, object> { { "state", -1 }, { "purchase_history", null } };
            }
            var amount = State.Int(coin["amount"]);
            State.Player["credit"] = State.Int(State.Player["credit"]) + amount;
            State.Player["paid_credit"] = State.Int(State.Player["paid_credit"]) + amount;
            history = new Dictionary<string, object>
            {
                { "id", State.PlayerRows("purchase_histories").Count + 1 },
                { "user_id", State.User["id"] },
                { "content_type_id", 1 },
                { "content_id", coin["id"] },
                { "price", coin["price"] },
                { "order_id", orderId },
                { "status_id", 1 },
                { "amount", amount },
                { "device_type_id", coin["device_type_id"] },
                { "finished_at", State.Now() },
                { "created_at", State.Now() },
                { "updated_at", State.Now() },
            };
            State.AddPlayerRow("purchase_histories", history);
            return new Dictionary<string, object> { { "state", receipt.GetProperty("isRetry").GetBoolean() ? 1 : 0 }, { "purchase_history", history } };
        }

        [Route("purchase/failed")]
        Dictionary<string, object> FailedPurchase(Request request)
        {
            State.AddPlayerRow("purchase_failures", new Dictionary<string, object>(request.Params) { { "created_at", State.Now() } });
            return new Dictionary<string, object>();
        }

        [Route("purchase/get_remaining_coin")]
        Dictionary<string, object> GetRemainingCoin(Request request)
        {
            var paid = State.Int(State.Player["paid_credit"]);
            return new Dictionary<string, object> { { "purchase_coin", paid }, { "not_purchase_coin", State.Int(State.Player["credit"]) - paid } };
        }

        // ---- Healing ST / BP ----

        /// <summary>ST or BP as of now: the stored value plus one per interval since it was stored, up to the cap.</summary>
        int Stamina(string stat)
        {
            var initial = (Dictionary<string, object>)State.Settings["initial_settings"];
            var minutes = State.Int(initial[stat == "st" ? "heal_minutes_per_st" : "heal_minutes_per_bp"]);
            var passed = (DateTime.Now - State.Date(State.User[stat + "_updated_at"]).Value).TotalMinutes;
            return Math.Min(StaminaMax(stat), State.Int(State.User[stat]) + (int)(passed / minutes));
        }

        int StaminaMax(string stat)
        {
            return stat == "st" ? State.Int(State.Player["max_st"]) : State.Int(((Dictionary<string, object>)State.Settings["initial_settings"])["max_bp_count"]);
        }

        void SetStamina(string stat, int value)
        {
            State.User[stat] = Math.Min(StaminaMax(stat), value);
            State.User[stat + "_updated_at"] = State.Now();
        }

        /// <summary>The player's heal items for ST or BP, how many of each would fill up, and the credit offer.</summary>
        [Route("items/get_st_heal_items")]
        [Route("items/get_bp_heal_items")]
        Dictionary<string, object> GetHealItems(Request request)
        {
            var stat = request.Path == "items/get_st_heal_items" ? "st" : "bp";
            var missing = StaminaMax(stat) - Stamina(stat);
            var userItems = State.PlayerRows("user_items").Where(u => State.Int(u["amount"]) > 0).ToList();
            var items = State.MasterRows("items")
                .Where(i => (string)i["type"] == stat + "_heal" && userItems.Any(u => State.Int(u["item_id"]) == State.Int(i["id"])))
                .ToList();
            var heal = (Dictionary<string, object>)State.Master["heal_by_credit"];
            return new Dictionary<string, object>
            {
                { "items", items },
                { "user_items", userItems.Where(u => items.Any(i => State.Int(i["id"]) == State.Int(u["item_id"]))).ToList() },
                {
                    "item_max_usable_amount_map", items.ToDictionary(i => i["id"].ToString(), i =>
                    {
                        var effect = State.Int(((Dictionary<string, object>)i["effect_map"])[stat]);
                        var owned = State.Int(FindById(userItems, "item_id", State.Int(i["id"]))["amount"]);
                        return (object)Math.Min(owned, (missing + effect - 1) / effect);
                    })
                },
                { "usable_credit_amounts", new List<int> { State.Int(heal[stat]) } },
                { "credit_description", heal["description"] },
            };
        }

        [Route("users/heal_by_item")]
        Dictionary<string, object> HealByItem(Request request)
        {
            var item = FindById(State.MasterRows("items"), "id", IntParam(request, "item_id") ?? 0);
            var count = IntParam(request, "use_count") ?? 0;
            var userItem = item == null ? null : FindById(State.PlayerRows("user_items"), "item_id", State.Int(item["id"]));
            var type = item == null ? "" : (string)item["type"];
            if (userItem == null || count < 1 || State.Int(userItem["amount"]) < count || (type != "st_heal" && type != "bp_heal"))
            {
                return Error("アイテムが足りません");
            }
            var stat = type == "st_heal" ? "st" : "bp";
            userItem["amount"] = State.Int(userItem["amount"]) - count;
            userItem["used_amount"] = State.Int(userItem["used_amount"]) + count;
            userItem["updated_at"] = State.Now();
            SetStamina(stat, Stamina(stat) + count * State.Int(((Dictionary<string, object>)item["effect_map"])[stat]));
            return new Dictionary<string, object>();
        }

        [Route("users/heal_st_by_credit")]
        [Route("users/heal_bp_by_credit")]
        Dictionary<string, object> HealByCredit(Request request)
        {
            var stat = request.Path == "users/heal_st_by_credit" ? "st" : "bp";
            var count = IntParam(request, "use_count") ?? 0;
            if (count != State.Int(((Dictionary<string, object>)State.Master["heal_by_credit"])[stat]) || count > State.Int(State.Player["credit"]))
            {
                return Error((string)State.Settings["credit_name"] + "が足りません");
            }
            SpendCredit(count);
            SetStamina(stat, StaminaMax(stat));
            return new Dictionary<string, object>();
        }
    }
}
