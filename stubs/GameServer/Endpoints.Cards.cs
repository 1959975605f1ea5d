// Stand-in of the game's server: the card screens' endpoints (owned cards, album, card detail and training,
// decks, card exchange), computed from State and the request's parameters.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public sealed partial class Server
    {
        /// <summary>master.cards.json card_rules: save/take-out limits, exp per level, deck counts, usage ranks, exchange costs and bonus.</summary>
        Dictionary<string, object> CardRules { get { return (Dictionary<string, object>)State.Master["card_rules"]; } }

        int CardRule(string key)
        {
            return State.Int(CardRules[key]);
        }

        Dictionary<string, object> CardMaster(int cardId)
        {
            return FindById(State.MasterRows("cards"), "id", cardId);
        }

        /// <summary>The player's party cards (user_cards) and the cards saved to the album (stored_user_cards).</summary>
        List<Dictionary<string, object>> PartyCards()
        {
            return State.PlayerRows("user_cards");
        }

        List<Dictionary<string, object>> StoredCards()
        {
            return State.PlayerRows("stored_user_cards");
        }

        static List<int> CardIdsParam(Request request, string key)
        {
            object value;
            request.Params.TryGetValue(key + "[]", out value);
            return value == null ? new List<int>() : ((List<object>)value)
                .Where(id => id != null && id.ToString() != "")
                .Select(State.Int).ToList();
        }

        List<int> AllDeckCardIds()
        {
            return State.PlayerRows("user_decks").SelectMany(deck => ((List<object>)deck["card_ids"]).Select(State.Int)).Distinct().ToList();
        }

        // ---- card values ----

        /// <summary>The level a card of this rarity reaches before any limit break.</summary>
        int CardBaseMaxLevel(Dictionary<string, object> userCard)
        {
            return CardRule("base_max_level") + CardRule("max_level_per_rare") * State.Int(userCard["rare_type_id"]);
        }

        /// <summary>Each extra copy breaks the limit once, as does each limit-break item used, up to the rule's max breaks.</summary>
        int CardLimitBrokenCount(Dictionary<string, object> userCard)
        {
            object byItem;
            userCard.TryGetValue("item_limit_break_count", out byItem);
            return Math.Min(CardRule("max_limit_break_count"), Math.Max(0, State.Int(userCard["count"]) - 1) + State.Int(byItem));
        }

        static bool CardEvolved(Dictionary<string, object> userCard)
        {
            object evolved;
            return userCard.TryGetValue("evolved", out evolved) && evolved is bool && (bool)evolved;
        }

        /// <summary>
        /// A power grows evenly from its init-level value at level 1 to its max1 value at the rarity's base max
        /// level (and on past it after limit breaks); an evolved card adds the max2 − max1 step.
        /// </summary>
        int CardPower(Dictionary<string, object> userCard, string kind)
        {
            var init = State.Int(userCard[kind + "_init_level"]);
            var max1 = State.Int(userCard[kind + "_max1_level"]);
            var max2 = State.Int(userCard[kind + "_max2_level"]);
            var baseMax = Math.Max(2, CardBaseMaxLevel(userCard));
            var power = init + (max1 - init) * (State.Int(userCard["level"]) - 1) / (baseMax - 1);
            return CardEvolved(userCard) ? power + max2 - max1 : power;
        }

        /// <summary>ViewCardBattle (ViewCard + ViewCardAdvantage + card); advantaged cards gain the rule's percent.</summary>
        Dictionary<string, object> CardViewBattle(Dictionary<string, object> userCard, bool advantaged = false)
        {
            var at = CardPower(userCard, "at");
            var df = CardPower(userCard, "df");
            var rate = advantaged ? 100 + CardRule("advantage_percent") : 100;
            return new Dictionary<string, object>
            {
                { "user_card", userCard },
                { "base_offense_power", at }, { "base_defense_power", df }, { "base_total_power", at + df },
                { "evolved", CardEvolved(userCard) }, { "limit_broken_count", CardLimitBrokenCount(userCard) },
                { "offense_power", at * rate / 100 }, { "defense_power", df * rate / 100 }, { "total_power", (at + df) * rate / 100 },
                { "advantaging", advantaged },
                { "card", CardMaster(State.Int(userCard["card_id"])) },
            };
        }

        /// <summary>The total card exp with which a card leaves a level for the next (as the quest results count it).</summary>
        int CardExpToLeave(int level)
        {
            return CardRule("exp_per_level_squared") * level * level;
        }

        /// <summary>
        /// Adds exp to a card, whose exp is the exp within its level (as the client reads it): the level rises while the
        /// total reaches the level's end, up to the card's current max level, where exp stops; returns the exp taken.
        /// </summary>
        int CardAddExp(Dictionary<string, object> userCard, int exp)
        {
            var level = State.Int(userCard["level"]);
            var maxLevel = State.Int(userCard["current_max_level"]);
            var start = CardExpToLeave(level - 1) + State.Int(userCard["exp"]);
            var total = Math.Min(start + exp, CardExpToLeave(maxLevel - 1));
            while (level < maxLevel && total >= CardExpToLeave(level))
            {
                level++;
            }
            userCard["level"] = level;
            userCard["exp"] = total - CardExpToLeave(level - 1);
            return total - start;
        }

        Dictionary<string, object> CardUserAlbum(int cardId)
        {
            return FindById(State.PlayerRows("user_albums"), "card_id", cardId);
        }

        /// <summary>The album records every card the player has had; a card seen again keeps its best state.</summary>
        void CardRecordAlbum(Dictionary<string, object> userCard)
        {
            var cardId = State.Int(userCard["card_id"]);
            var album = CardUserAlbum(cardId);
            if (album == null)
            {
                album = new Dictionary<string, object>
                {
                    { "user_id", State.User["id"] }, { "card_id", cardId }, { "evolved", false }, { "special", false },
                    { "evolved_and_special", false }, { "usage_pt_max", false }, { "created_at", State.Now() },
                };
                State.AddPlayerRow("user_albums", album);
            }
            album["evolved"] = (bool)album["evolved"] || CardEvolved(userCard);
            album["special"] = (bool)album["special"] || (bool)userCard["special"];
            album["evolved_and_special"] = (bool)album["evolved_and_special"] || (CardEvolved(userCard) && (bool)userCard["special"]);
            album["usage_pt_max"] = (bool)album["usage_pt_max"] || State.Int(userCard["usage_pt"]) >= CardRule("usage_pt_per_rank") * CardRule("max_usage_rank");
            album["updated_at"] = State.Now();
        }

        Dictionary<string, object> CardViewMaster(Dictionary<string, object> card)
        {
            var at = State.Int(card["at_init_level"]);
            var df = State.Int(card["df_init_level"]);
            var maxAt = State.Int(card["at_max2_level"]);
            var maxDf = State.Int(card["df_max2_level"]);
            return new Dictionary<string, object>
            {
                { "card", card }, { "min_at", at }, { "min_df", df }, { "min_total", at + df },
                { "max_at_without_advantage", maxAt }, { "max_df_without_advantage", maxDf }, { "max_total_without_advantage", maxAt + maxDf },
            };
        }

        /// <summary>get_card_properties (and limit_break_by_item): the album entry, the owned card if in the party, skills and growth.</summary>
        Dictionary<string, object> CardProperties(int cardId)
        {
            var card = CardMaster(cardId);
            var album = CardUserAlbum(cardId);
            if (card == null || album == null)
            {
                return Error("card " + cardId + " is not in the player's album");
            }
            var userCard = FindById(PartyCards(), "card_id", cardId);
            var viewAlbum = new Dictionary<string, object>
            {
                { "user_album", album },
                { "view_card_master", CardViewMaster(card) },
                { "character", FindById(State.MasterRows("characters"), "id", State.Int(card["character_id"])) },
                { "view_card", userCard == null ? null : CardViewBattle(userCard) },
            };
            object abilityIds;
            ((Dictionary<string, object>)State.Master["card_ability_ids"]).TryGetValue(cardId.ToString(), out abilityIds);
            var abilities = State.MasterRows("card_abilities")
                .Where(a => abilityIds != null && ((List<object>)abilityIds).Select(State.Int).Contains(State.Int(a["id"])))
                .Cast<object>().ToList();
            var skill = FindById(State.MasterRows("card_skills"), "id", State.Int(card["skill_id"]))
                ?? new Dictionary<string, object> { { "id", 0 }, { "description", "" } };
            var reply = new Dictionary<string, object>
            {
                { "view_album", viewAlbum },
                { "abilities", abilities },
                { "skill", skill },
                { "synchronize_skill", FindById(State.MasterRows("synchronize_skills"), "card_id", cardId) },
            };
            if (userCard != null)
            {
                var perRank = CardRule("usage_pt_per_rank");
                var maxRank = CardRule("max_usage_rank");
                var usagePt = State.Int(userCard["usage_pt"]);
                var rank = Math.Min(maxRank, usagePt / perRank);
                reply["usage_rank"] = rank;
                reply["max_usage_rank"] = maxRank;
                reply["usage_pt_in_current_rank"] = rank == maxRank ? 0 : usagePt % perRank;
                reply["required_usage_pt_to_next_rank"] = rank == maxRank ? 0 : perRank;
                var level = State.Int(userCard["level"]);
                var maxLevel = State.Int(userCard["current_max_level"]);
                var costs = new Dictionary<string, object>();
                for (var next = level + 1; next <= maxLevel; next++)
                {
                    costs[next.ToString()] = CardExpToLeave(next - 1) - CardExpToLeave(level - 1) - State.Int(userCard["exp"]);
                }
                reply["level_required_exp_map"] = costs;
                reply["required_exp_to_next_level"] = level < maxLevel ? CardExpToLeave(level) - CardExpToLeave(level - 1) : 0;
            }
            return reply;
        }

        /// <summary>A CardDiff between a card's state before (a copy of its row) and now.</summary>
        Dictionary<string, object> CardDiff(Dictionary<string, object> before, Dictionary<string, object> userCard, string type)
        {
            return new Dictionary<string, object>
            {
                { "user_card", userCard }, { "card", CardMaster(State.Int(userCard["card_id"])) }, { "type", type },
                { "previous_level", before["level"] }, { "previous_exp", before["exp"] }, { "previous_max_level", before["current_max_level"] },
                { "previous_at", CardPower(before, "at") }, { "previous_df", CardPower(before, "df") },
                { "previous_evolved", CardEvolved(before) }, { "previous_special", before["special"] },
                { "previous_amount", before["count"] }, { "previous_limit_broken_count", CardLimitBrokenCount(before) },
                { "new_at", CardPower(userCard, "at") }, { "new_df", CardPower(userCard, "df") },
                { "new_evolved", CardEvolved(userCard) }, { "new_amount", userCard["count"] },
                { "new_limit_broken_count", CardLimitBrokenCount(userCard) },
            };
        }

        Dictionary<string, object> CardUserModification(List<object> cardDiffs)
        {
            var exp = State.Int(State.User["exp"]);
            return new Dictionary<string, object>
            {
                { "card_diffs", cardDiffs }, { "character_diffs", new List<object>() }, { "unlocked_stories", new List<object>() },
                { "previous_user_level", State.User["level"] }, { "previous_user_total_exp", exp }, { "current_user_total_exp", exp },
            };
        }

        // ---- owned cards and album ----

        [Route("cards")]
        Dictionary<string, object> CardIndex(Request request)
        {
            return new Dictionary<string, object>
            {
                { "cards", PartyCards().Select(c => (object)CardViewBattle(c)).ToList() },
                { "all_deck_card_ids", AllDeckCardIds().Cast<object>().ToList() },
                { "max_save_card_count", CardRule("max_save_card_count") },
            };
        }

        /// <summary>Moves party cards into the album's storage; cards in a deck stay.</summary>
        [Route("cards/unjoin_party")]
        Dictionary<string, object> UnjoinParty(Request request)
        {
            var ids = CardIdsParam(request, "card_ids");
            var deckIds = AllDeckCardIds();
            if (ids.Count == 0 || ids.Count > CardRule("max_save_card_count"))
            {
                return Error("select 1 to " + CardRule("max_save_card_count") + " cards");
            }
            if (ids.Any(deckIds.Contains))
            {
                return Error("a card in a deck cannot be saved to the album");
            }
            var rows = ids.Select(id => FindById(PartyCards(), "card_id", id)).ToList();
            if (rows.Any(row => row == null))
            {
                return Error("a selected card is not in the party");
            }
            foreach (var row in rows)
            {
                ((List<object>)State.Player["user_cards"]).Remove(row);
                State.AddPlayerRow("stored_user_cards", row);
            }
            return new Dictionary<string, object>();
        }

        /// <summary>Takes stored cards out of the album back into the party.</summary>
        [Route("cards/join_party")]
        Dictionary<string, object> JoinParty(Request request)
        {
            var ids = CardIdsParam(request, "card_ids");
            if (ids.Count == 0 || ids.Count > CardRule("max_take_out_card_count"))
            {
                return Error("select 1 to " + CardRule("max_take_out_card_count") + " cards");
            }
            var rows = ids.Select(id => FindById(StoredCards(), "card_id", id)).ToList();
            if (rows.Any(row => row == null))
            {
                return Error("a selected card is not stored in the album");
            }
            foreach (var row in rows)
            {
                ((List<object>)State.Player["stored_user_cards"]).Remove(row);
                State.AddPlayerRow("user_cards", row);
            }
            return new Dictionary<string, object>();
        }

        [Route("albums/get_characters")]
        Dictionary<string, object> AlbumCharacters(Request request)
        {
            var characterIds = State.PlayerRows("user_albums").Select(a => State.Int(CardMaster(State.Int(a["card_id"]))["character_id"])).ToList();
            return new Dictionary<string, object>
            {
                { "characters", State.MasterRows("characters").Where(c => characterIds.Contains(State.Int(c["id"]))).Cast<object>().ToList() },
            };
        }

        [Route("albums/get_albums_by_character_id")]
        Dictionary<string, object> AlbumsByCharacter(Request request)
        {
            var characterId = IntParam(request, "character_id") ?? 0;
            Func<Dictionary<string, object>, bool> ofCharacter = row => State.Int(CardMaster(State.Int(row["card_id"]))["character_id"]) == characterId;
            var party = PartyCards().Where(ofCharacter).Select(c => (object)State.Int(c["card_id"])).ToList();
            var albums = State.PlayerRows("user_albums").Where(ofCharacter).ToList();
            return new Dictionary<string, object>
            {
                { "party_card_ids", party },
                { "user_card_ids", party.Concat(StoredCards().Where(ofCharacter).Select(c => (object)State.Int(c["card_id"]))).ToList() },
                { "card_id_rare_type_id_map", State.MasterRows("cards").Where(c => State.Int(c["character_id"]) == characterId).ToDictionary(c => c["id"].ToString(), c => c["rare_type_id"]) },
                { "albums", albums.Cast<object>().ToList() },
                { "max_take_out_card_count", CardRule("max_take_out_card_count") },
            };
        }

        // ---- card detail, training ----

        [Route("cards/get_card_properties")]
        Dictionary<string, object> GetCardProperties(Request request)
        {
            return CardProperties(IntParam(request, "card_id") ?? 0);
        }

        [Route("cards/get_voices")]
        Dictionary<string, object> GetCardVoices(Request request)
        {
            var card = CardMaster(IntParam(request, "card_id") ?? 0);
            if (card == null)
            {
                return Error("no such card");
            }
            var voices = State.MasterRows("character_room_playable_voices").Where(v => State.Int(v["character_id"]) == State.Int(card["character_id"])).ToList();
            var userCharacter = FindById(State.PlayerRows("user_characters"), "character_id", State.Int(card["character_id"]));
            // Love-level voices (condition type 1) open at their level, as in the character room.
            return new Dictionary<string, object>
            {
                { "voices", voices.Cast<object>().ToList() },
                { "voice_id_status_map", voices.ToDictionary(v => v["id"].ToString(), v =>
                    (object)(State.Int(v["condition_type_id"]) == 1 && (userCharacter == null || LoveLevel(userCharacter) < State.Int(v["condition_value"])) ? 0 : 1)) },
            };
        }

        /// <summary>
        /// Spends card exp pt as exp of a party card: its level rises while the total exp covers the next level, up
        /// to the card's current max level (exp past it is not spent); reaching the max level evolves the card.
        /// </summary>
        [Route("cards/consume_card_exp_pt")]
        [Route("tutorials/consume_card_exp_pt")]
        Dictionary<string, object> ConsumeCardExpPt(Request request)
        {
            var userCard = FindById(PartyCards(), "card_id", IntParam(request, "card_id") ?? 0);
            var exp = IntParam(request, "exp") ?? 0;
            if (userCard == null)
            {
                return Error("the card is not in the party");
            }
            if (exp <= 0 || exp > State.Int(State.User["card_exp_pt"]))
            {
                return Error("not enough card exp pt");
            }
            var maxLevel = State.Int(userCard["current_max_level"]);
            if (State.Int(userCard["level"]) >= maxLevel)
            {
                return Error("the card is at its max level");
            }
            var before = new Dictionary<string, object>(userCard);
            var spent = CardAddExp(userCard, exp);
            if (State.Int(userCard["level"]) == maxLevel)
            {
                userCard["evolved"] = true;
            }
            userCard["updated_at"] = State.Now();
            State.User["card_exp_pt"] = State.Int(State.User["card_exp_pt"]) - spent;
            CardRecordAlbum(userCard);
            return new Dictionary<string, object> { { "user_modification", CardUserModification(new List<object> { CardDiff(before, userCard, "training") }) } };
        }

        // ---- decks ----

        /// <summary>A deck the player has not saved yet holds the first party cards, one per slot (the deck screen shows a card in every slot).</summary>
        Dictionary<string, object> CardUserDeck(int deckId)
        {
            return FindById(State.PlayerRows("user_decks"), "deck_id", deckId) ?? new Dictionary<string, object>
            {
                { "user_id", State.User["id"] }, { "deck_id", deckId }, { "name", "デッキ" + deckId },
                { "card_ids", PartyCards().Take(CardRule("slot_count")).Select(c => c["card_id"]).ToList() },
                { "created_at", State.Now() }, { "updated_at", State.Now() },
            };
        }

        /// <summary>The leader card's synchronize skill and the characters of the deck it links.</summary>
        Dictionary<string, object> DeckSynchronizeSkill(int leaderCardId)
        {
            return FindById(State.MasterRows("synchronize_skills"), "card_id", leaderCardId);
        }

        Dictionary<string, object> DeckView(Dictionary<string, object> userDeck)
        {
            var cardIds = ((List<object>)userDeck["card_ids"]).Select(State.Int).ToList();
            var skill = cardIds.Count == 0 ? null : DeckSynchronizeSkill(cardIds[0]);
            return new Dictionary<string, object>
            {
                { "user_deck", userDeck },
                { "synchronize_skill_name", skill == null ? "" : skill["name"] },
                { "synchronize_character_ids", skill == null ? new List<object>() : skill["character_ids"] },
                { "view_cards", cardIds.Select(id => (object)CardViewBattle(FindById(PartyCards(), "card_id", id))).ToList() },
            };
        }

        int DeckIdOfPath(Request request)
        {
            return int.Parse(request.Path.Substring("decks/".Length));
        }

        [Route("decks")]
        Dictionary<string, object> DeckIndex(Request request)
        {
            return new Dictionary<string, object>
            {
                { "view_decks", Enumerable.Range(1, CardRule("max_deck_id")).Select(id => (object)DeckView(CardUserDeck(id))).ToList() },
            };
        }

        [Route("decks/1")]
        [Route("decks/2")]
        [Route("decks/3")]
        [Route("decks/4")]
        [Route("decks/5")]
        Dictionary<string, object> DeckShow(Request request)
        {
            var deckId = DeckIdOfPath(request);
            if (deckId > CardRule("max_deck_id"))
            {
                return Error("no deck " + deckId);
            }
            object session;
            State.Player.TryGetValue("user_quest_session", out session);
            var questSession = session as Dictionary<string, object>;
            return new Dictionary<string, object>
            {
                { "view_deck", DeckView(CardUserDeck(deckId)) },
                { "max_name_size", CardRule("max_deck_name_size") },
                { "current_quest_deck_id", questSession == null || (bool)questSession["finished"] ? 0 : State.Int(questSession["deck_id"]) },
                { "max_deck_id", CardRule("max_deck_id") },
                { "slot_count", CardRule("slot_count") },
            };
        }

        /// <summary>Saves a deck's cards in slot order: party cards only, each once, one in every slot (the deck screen shows every slot's card).</summary>
        [Route("decks/update_deck_cards")]
        [Route("tutorials/update_deck_cards")]
        Dictionary<string, object> UpdateDeckCards(Request request)
        {
            var deckId = IntParam(request, "deck_id") ?? 0;
            var ids = CardIdsParam(request, "card_ids");
            if (deckId < 1 || deckId > CardRule("max_deck_id"))
            {
                return Error("no deck " + deckId);
            }
            if (ids.Count != CardRule("slot_count") || ids.Distinct().Count() != ids.Count)
            {
                return Error("a deck holds " + CardRule("slot_count") + " different cards");
            }
            if (ids.Any(id => FindById(PartyCards(), "card_id", id) == null))
            {
                return Error("a card of the deck is not in the party");
            }
            var userDeck = CardUserDeck(deckId);
            if (!State.PlayerRows("user_decks").Contains(userDeck))
            {
                State.AddPlayerRow("user_decks", userDeck);
            }
            userDeck["card_ids"] = ids.Cast<object>().ToList();
            userDeck["updated_at"] = State.Now();
            return new Dictionary<string, object>();
        }

        [Route("decks/update_deck_name")]
        Dictionary<string, object> UpdateDeckName(Request request)
        {
            var deckId = IntParam(request, "deck_id") ?? 0;
            var name = request.Params.ContainsKey("name") ? request.Params["name"] as string : null;
            if (deckId < 1 || deckId > CardRule("max_deck_id"))
            {
                return Error("no deck " + deckId);
            }
            if (string.IsNullOrEmpty(name) || name.Length > CardRule("max_deck_name_size"))
            {
                return Error("a deck name has 1 to " + CardRule("max_deck_name_size") + " characters");
            }
            var userDeck = CardUserDeck(deckId);
            if (!State.PlayerRows("user_decks").Contains(userDeck))
            {
                State.AddPlayerRow("user_decks", userDeck);
            }
            userDeck["name"] = name;
            userDeck["updated_at"] = State.Now();
            return new Dictionary<string, object>();
        }

        [Route("decks/update_favorite")]
        Dictionary<string, object> UpdateFavoriteDeck(Request request)
        {
            var deckId = IntParam(request, "deck_id") ?? 0;
            if (deckId < 1 || deckId > CardRule("max_deck_id"))
            {
                return Error("no deck " + deckId);
            }
            State.User["favorite_deck_id"] = deckId;
            return new Dictionary<string, object>();
        }

        /// <summary>
        /// Today's advantage, turning over daily: a year type (First, Second, Third) and two card abilities;
        /// a card of that year or with one of those abilities is advantaged.
        /// </summary>
        [Route("decks/get_party_cards")]
        Dictionary<string, object> DeckPartyCards(Request request)
        {
            var day = DateTime.Now.DayOfYear;
            var year = day % 3 + 1;
            var abilities = State.MasterRows("card_abilities");
            var advantaged = new[] { abilities[day % abilities.Count], abilities[(day + 1) % abilities.Count] };
            var abilityIds = (Dictionary<string, object>)State.Master["card_ability_ids"];
            Func<Dictionary<string, object>, bool> isAdvantaged = c =>
            {
                object ids;
                abilityIds.TryGetValue(c["card_id"].ToString(), out ids);
                return State.Int(c["year_type_id"]) == year
                    || (ids != null && ((List<object>)ids).Select(State.Int).Any(id => advantaged.Any(a => State.Int(a["id"]) == id)));
            };
            return new Dictionary<string, object>
            {
                { "view_cards", PartyCards().Select(c => (object)CardViewBattle(c, isAdvantaged(c))).ToList() },
                { "advantage_year_type_id", year },
                { "advantage_card_ability_names", advantaged.Select(a => a["name"]).ToList() },
                { "advantage_will_change_time", DateTime.Today.AddDays(1).ToString(State.DateFormat) },
            };
        }

        [Route("decks/get_view_card_battle")]
        Dictionary<string, object> DeckViewCardBattle(Request request)
        {
            var userCard = FindById(PartyCards(), "card_id", IntParam(request, "card_id") ?? 0);
            if (userCard == null)
            {
                return Error("the card is not in the party");
            }
            return new Dictionary<string, object> { { "card", CardViewBattle(userCard) } };
        }

        /// <summary>The strongest party cards by offense (0), defense (1) or total (2) power, one per slot.</summary>
        [Route("decks/get_recommended_deck")]
        Dictionary<string, object> RecommendedDeck(Request request)
        {
            var key = new[] { "base_offense_power", "base_defense_power", "base_total_power" }[IntParam(request, "power_type_id") ?? 2];
            return new Dictionary<string, object>
            {
                { "view_cards", PartyCards().Select(c => CardViewBattle(c)).OrderByDescending(v => State.Int(v[key]))
                    .Take(CardRule("slot_count")).Cast<object>().ToList() },
            };
        }

        [Route("decks/get_synchronize_skill")]
        Dictionary<string, object> DeckGetSynchronizeSkill(Request request)
        {
            var card = CardMaster(IntParam(request, "card_id") ?? 0);
            if (card == null)
            {
                return Error("no such card");
            }
            var skill = DeckSynchronizeSkill(State.Int(card["id"]));
            var ids = skill == null ? new List<int>() : ((List<object>)skill["character_ids"]).Select(State.Int).ToList();
            var characters = State.MasterRows("characters");
            return new Dictionary<string, object>
            {
                { "synchronize_skill_name", skill == null ? "" : skill["name"] },
                { "leader_character_name", FindById(characters, "id", State.Int(card["character_id"]))["name"] },
                { "synchronize_character_ids", ids.Cast<object>().ToList() },
                { "synchronize_character_names", ids.Select(id => FindById(characters, "id", id)["name"]).ToList() },
            };
        }
        // ---- card exchange (mixer gacha) ----

        Dictionary<string, object> MixerCostMap()
        {
            return (Dictionary<string, object>)CardRules["mixer_rare_type_cost_map"];
        }

        /// <summary>The player's exchange progress of a rarity (a row is made the first time).</summary>
        Dictionary<string, object> MixerProgress(int rareTypeId)
        {
            var row = FindById(State.PlayerRows("user_mixer_gachas"), "rare_type_id", rareTypeId);
            if (row == null)
            {
                row = new Dictionary<string, object>
                {
                    { "user_id", State.User["id"] }, { "rare_type_id", rareTypeId }, { "total_amount", 0 }, { "consumed_amount", 0 },
                    { "created_at", State.Now() }, { "updated_at", State.Now() },
                };
                State.AddPlayerRow("user_mixer_gachas", row);
            }
            return row;
        }

        /// <summary>Cards below MR (6) in the party that are in no deck can be handed over.</summary>
        string MixerRefusal(List<int> ids)
        {
            if (ids.Count == 0 || ids.Count > CardRule("max_exchange_card_count") || ids.Distinct().Count() != ids.Count)
            {
                return "select 1 to " + CardRule("max_exchange_card_count") + " different cards";
            }
            var deckIds = AllDeckCardIds();
            if (ids.Any(id => deckIds.Contains(id) || FindById(PartyCards(), "card_id", id) == null || State.Int(CardMaster(id)["rare_type_id"]) >= 6))
            {
                return "a selected card cannot be handed over";
            }
            return null;
        }

        Dictionary<string, object> MixerWillExchange(List<int> ids)
        {
            return MixerCostMap().ToDictionary(cost => cost.Key, cost => (object)ids.Count(id => CardMaster(id)["rare_type_id"].ToString() == cost.Key));
        }

        [Route("mixer_gachas/get_cards")]
        Dictionary<string, object> MixerCards(Request request)
        {
            return new Dictionary<string, object>
            {
                { "view_cards_less_than_mr", PartyCards().Where(c => State.Int(c["rare_type_id"]) < 6).Select(c => (object)CardViewBattle(c)).ToList() },
                { "max_card_count", CardRule("max_card_count") },
                { "deck_card_ids", AllDeckCardIds().Cast<object>().ToList() },
                { "max_exchange_card_count", CardRule("max_exchange_card_count") },
            };
        }

        [Route("mixer_gachas/get_mixer_gachas")]
        Dictionary<string, object> MixerGachas(Request request)
        {
            return new Dictionary<string, object>
            {
                { "mixer_gachas", State.PlayerRows("user_mixer_gachas").Cast<object>().ToList() },
                { "rare_type_cost_map", MixerCostMap() },
            };
        }

        [Route("mixer_gachas/before_exchange_confirm")]
        Dictionary<string, object> MixerBeforeExchange(Request request)
        {
            var ids = CardIdsParam(request, "card_ids");
            var refusal = MixerRefusal(ids);
            if (refusal != null)
            {
                return Error(refusal);
            }
            return new Dictionary<string, object>
            {
                { "mixer_gachas", State.PlayerRows("user_mixer_gachas").Cast<object>().ToList() },
                { "rare_type_cost_map", MixerCostMap() },
                { "rare_type_will_exchange_count_map", MixerWillExchange(ids) },
            };
        }

        /// <summary>
        /// The selected cards leave the party and count toward their rarity's progress; each time a rarity's
        /// progress reaches its cost, that cost is used up and a card of that rarity or higher joins the party.
        /// </summary>
        [Route("mixer_gachas/exchange")]
        Dictionary<string, object> MixerExchange(Request request)
        {
            var ids = CardIdsParam(request, "card_ids");
            var refusal = MixerRefusal(ids);
            if (refusal != null)
            {
                return Error(refusal);
            }
            var will = MixerWillExchange(ids);
            foreach (var id in ids)
            {
                ((List<object>)State.Player["user_cards"]).Remove(FindById(PartyCards(), "card_id", id));
            }
            var cards = new List<object>();
            var newIds = new List<object>();
            var diffs = new List<object>();
            foreach (var cost in MixerCostMap())
            {
                var progress = MixerProgress(int.Parse(cost.Key));
                progress["total_amount"] = State.Int(progress["total_amount"]) + State.Int(will[cost.Key]);
                progress["updated_at"] = State.Now();
                var pool = State.MasterRows("cards").Where(c => State.Int(c["rare_type_id"]) >= int.Parse(cost.Key)).ToList();
                while (pool.Count > 0 && State.Int(progress["total_amount"]) - State.Int(progress["consumed_amount"]) >= State.Int(cost.Value))
                {
                    progress["consumed_amount"] = State.Int(progress["consumed_amount"]) + State.Int(cost.Value);
                    var card = pool[_mixerRandom.Next(pool.Count)];
                    var cardId = State.Int(card["id"]);
                    if (FindById(State.PlayerRows("user_albums"), "card_id", cardId) == null)
                    {
                        newIds.Add(cardId);
                    }
                    cards.Add(card);
                    diffs.Add(GiveCard(card, 1, "mixer_gacha"));
                }
            }
            // an exchange that gives cards gives the rule's bonus contents too
            var bonuses = cards.Count == 0 ? new List<object>()
                : ((List<object>)CardRules["mixer_additional_content_maps"]).Select(c => (object)GiveContent((Dictionary<string, object>)c)).ToList();
            return new Dictionary<string, object>
            {
                { "gacha_result", new Dictionary<string, object>
                    {
                        { "cards", cards }, { "new_card_ids", newIds }, { "album_card_ids", new List<object>() }, { "time_range", "1" },
                        { "specials", cards.Select(c => (object)false).ToList() }, { "additional_contents", bonuses },
                        { "voice_assets", cards.Select(c => (object)null).ToList() },
                    }
                },
                { "user_modification", CardUserModification(diffs) },
            };
        }

        readonly Random _mixerRandom = new Random();

        /// <summary>A card joins the party at level 1, or an owned one (in the party or the album) gains copies (each past the first a limit break); its CardDiff.</summary>
        Dictionary<string, object> GiveCard(Dictionary<string, object> card, int amount, string type)
        {
            var userCard = FindById(PartyCards(), "card_id", State.Int(card["id"])) ?? FindById(StoredCards(), "card_id", State.Int(card["id"]));
            if (userCard == null)
            {
                userCard = new Dictionary<string, object>
                {
                    { "user_id", State.User["id"] }, { "card_id", card["id"] }, { "exp", 0 }, { "level", 1 }, { "usage_pt", 0 },
                    { "special", false }, { "count", 0 }, { "created_at", State.Now() },
                };
                foreach (var key in new[] { "character_id", "year_type_id", "rare_type_id", "at_init_level", "at_max1_level", "at_max2_level", "df_init_level", "df_max1_level", "df_max2_level" })
                {
                    userCard[key] = card[key];
                }
                userCard["current_max_level"] = CardBaseMaxLevel(userCard);
                State.AddPlayerRow("user_cards", userCard);
            }
            var before = new Dictionary<string, object>(userCard);
            userCard["count"] = State.Int(userCard["count"]) + amount;
            var breaks = CardLimitBrokenCount(userCard) - CardLimitBrokenCount(before);
            userCard["current_max_level"] = State.Int(userCard["current_max_level"]) + breaks * CardRule("max_level_per_limit_break");
            userCard["updated_at"] = State.Now();
            CardRecordAlbum(userCard);
            return CardDiff(before, userCard, type);
        }
        // ---- limit break by item ----

        /// <summary>The player's limit-break items and how many of each the card can still take (up to the rule's max breaks).</summary>
        [Route("items/get_card_limit_break_items")]
        Dictionary<string, object> CardLimitBreakItems(Request request)
        {
            var userCard = FindById(PartyCards(), "card_id", IntParam(request, "target_card_id") ?? 0);
            if (userCard == null)
            {
                return Error("the card is not in the party");
            }
            var room = Math.Max(0, CardRule("max_limit_break_count") - CardLimitBrokenCount(userCard));
            var userItems = State.PlayerRows("user_items").Where(u => State.Int(u["amount"]) > 0).ToList();
            var items = State.MasterRows("items")
                .Where(i => (string)i["type"] == "card_limit_break" && FindById(userItems, "item_id", State.Int(i["id"])) != null)
                .ToList();
            return new Dictionary<string, object>
            {
                { "items", items },
                { "user_items", userItems.Where(u => items.Any(i => State.Int(i["id"]) == State.Int(u["item_id"]))).ToList() },
                { "item_max_usable_amount_map", items.ToDictionary(i => i["id"].ToString(), i =>
                    (object)Math.Min(State.Int(FindById(userItems, "item_id", State.Int(i["id"]))["amount"]), room / Math.Max(1, State.Int(((Dictionary<string, object>)i["effect_map"])["limit_break"])))) },
            };
        }

        /// <summary>Each item used breaks the card's limit by its effect: the max level rises by the rule's step per break.</summary>
        [Route("cards/limit_break_by_item")]
        Dictionary<string, object> LimitBreakByItem(Request request)
        {
            var cardId = IntParam(request, "card_id") ?? 0;
            var useCount = IntParam(request, "use_count") ?? 0;
            var userCard = FindById(PartyCards(), "card_id", cardId);
            var item = FindById(State.MasterRows("items"), "id", IntParam(request, "item_id") ?? 0);
            var userItem = item == null ? null : FindById(State.PlayerRows("user_items"), "item_id", State.Int(item["id"]));
            if (userCard == null || item == null || (string)item["type"] != "card_limit_break")
            {
                return Error("that item cannot break this card's limit");
            }
            var breaks = useCount * State.Int(((Dictionary<string, object>)item["effect_map"])["limit_break"]);
            if (useCount <= 0 || userItem == null || State.Int(userItem["amount"]) < useCount)
            {
                return Error("not enough items");
            }
            if (CardLimitBrokenCount(userCard) + breaks > CardRule("max_limit_break_count"))
            {
                return Error("the card's limit cannot be broken further");
            }
            userItem["amount"] = State.Int(userItem["amount"]) - useCount;
            userItem["used_amount"] = State.Int(userItem["used_amount"]) + useCount;
            object byItem;
            userCard.TryGetValue("item_limit_break_count", out byItem);
            userCard["item_limit_break_count"] = State.Int(byItem) + breaks;
            userCard["current_max_level"] = State.Int(userCard["current_max_level"]) + breaks * CardRule("max_level_per_limit_break");
            userCard["updated_at"] = State.Now();
            return CardProperties(cardId);
        }
    }
}
