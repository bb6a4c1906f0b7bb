// Stand-in for the game's server: the rules its handlers share, and the design tables they read.
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;

public partial class GameServer
{
    #region Handlers' shared steps
    JsonData Login(JsonData request)
    {
        P["seqnum"] = (int)P["seqnum"] + 1;
        P["pushid"] = request.ContainsKey("pushid") ? request["pushid"] : P["pushid"];
        JsonData reply = Reply();
        foreach (string key in P.Keys)
            reply[key] = P[key];
        return reply;
    }

    /// <summary>
    /// Ends the buddy evolutions whose time has passed and returns those buddies.
    /// </summary>
    JsonData FinishEvolutions()
    {
        JsonData done = Array();
        foreach (JsonData buddy in P["buddyList"])
        {
            if ((int)buddy["ev"] == 1 && DateTime.Parse((string)buddy["et"]) <= DateTime.Now)
            {
                buddy["ev"] = 0;
                buddy["el"] = (int)buddy["el"] + 1;
                done.Add(buddy);
            }
        }
        return done;
    }

    /// <summary>
    /// Adds exp and raises the level while the exp reaches the level-up table's need.
    /// </summary>
    void AddExp(int exp)
    {
        P["playerexp"] = (int)P["playerexp"] + exp;
        JsonData level;
        while ((level = Row("PlayerLevelUp", "Level", (int)P["playerlevel"])) != null && Int(level, "NeedExp") > 0 && (int)P["playerexp"] >= Int(level, "NeedExp"))
        {
            P["playerexp"] = (int)P["playerexp"] - Int(level, "NeedExp");
            P["playerlevel"] = (int)P["playerlevel"] + 1;
        }
    }

    /// <summary>
    /// Stores a setting the request sends, and answers with the given fields.
    /// </summary>
    JsonData Keep(string field, JsonData value, params object[] fields)
    {
        P[field] = value;
        return Reply(fields);
    }

    /// <summary>
    /// The progress of the event quest that an event offer (by its uid) is tied to.
    /// </summary>
    JsonData EventQuest(long eventUid)
    {
        JsonData offer = Find(P["questEventInfo"], "UID", eventUid);
        return offer == null ? null : Find(P["eventquestlist"], "q", (int)offer["QuestId"]);
    }

    JsonData Characters()
    {
        return Reply("list", P["characterlist"], "RelayCharacterId", P["RelayCharacterId"]);
    }

    JsonData Treasures()
    {
        return Reply("list", P["treasurelist"]);
    }

    JsonData Inventory()
    {
        return Reply("InvenNumber", P["treasureinvennumber"], "TreasureSlotNumber", P["treasureslotnumber"], "ExtendInvenNumber", P["ExtendNumberOfTreasureInven"], "TreasureExclusiveSlot", P["TreasureExclusiveSlot"]);
    }

    JsonData Extend(string field, int step, JsonData request)
    {
        if (!Pay(Currency(Int(request, "pricetype")), Config("ExtendTreasureInvenPrice")))
            return Error(ERROR_NOT_ENOUGH_PRICE);
        P[field] = (int)P[field] + step;
        P["ExtendNumberOfTreasureInven"] = (int)P["ExtendNumberOfTreasureInven"] + 1;
        return Inventory();
    }

    /// <summary>
    /// Raises field (level or evolve) of the owned character or treasure the request names.
    /// </summary>
    bool Upgrade(string list, JsonData request, string uidField, string field)
    {
        JsonData item = Find(P[list], "u", Long(request, uidField));
        if (item == null)
            return false;
        item[field] = field == "e" ? 1 : (int)item[field] + 1;
        return true;
    }

    /// <summary>
    /// Raises one skill's level in a "abilityId:level,..." list.
    /// </summary>
    static string SkillUp(string skills, int abilityId)
    {
        List<string> entries = new List<string>(skills.Split(',', StringSplitOptions.RemoveEmptyEntries));
        int index = entries.FindIndex(e => e.StartsWith(abilityId + ":"));
        if (index < 0)
            entries.Add(abilityId + ":1");
        else
            entries[index] = abilityId + ":" + (int.Parse(entries[index].Split(':')[1]) + 1);
        return string.Join(",", entries);
    }

    JsonData Buddy(JsonData request, Action<JsonData> change)
    {
        JsonData buddy = Find(P["buddyList"], "u", Long(request, "buddyuid"));
        if (buddy == null)
            return Error(ERROR_NOT_FOUND);
        change(buddy);
        JsonData changed = Array();
        changed.Add(buddy);
        return Reply("bd_tf", 1, "buddy_info", changed, "material_info", P["materiallist"]);
    }

    static string QuestList(string type)
    {
        return type == "Daily" ? "dailyllist" : type == "Weekly" ? "weeklyllist" : "normallist";
    }

    JsonData Quests(params object[] more)
    {
        List<object> fields = new List<object> { "normallist", P["normallist"], "dailyllist", P["dailyllist"], "weeklyllist", P["weeklyllist"], "eventquestlist", P["eventquestlist"],
            "complaterefresh", 0, "dailyquestids", P["dailyquestids"], "refreshtime_d", SecondsToMidnight(), "refreshtime_w", SecondsToMidnight(), "playerexp", P["playerexp"], "playerlevel", P["playerlevel"] };
        fields.AddRange(more);
        return Reply(fields.ToArray());
    }

    /// <summary>
    /// Gives the quest table's reward for a quest and names it for the reply.
    /// </summary>
    object[] QuestReward(int questId)
    {
        JsonData quest = Row("Quest", "Id", questId);
        if (quest == null)
            return new object[0];
        Give(Int(quest, "RewardItemId"), Int(quest, "RewardItemCount"));
        return new object[] { "RewardItemCount", Int(quest, "RewardItemCount") };
    }

    /// <summary>
    /// Gives a mail's gifts, drops it, and returns what it gave.
    /// </summary>
    JsonData ReceiveMail(JsonData mail)
    {
        string[] items = ((string)mail["i"]).Split(','), counts = ((string)mail["c"]).Split(',');
        for (int i = 0; i < items.Length; i++)
            Give(int.Parse(items[i]), int.Parse(counts[i]));
        Remove(P["maillist"], mail);
        return Object("i", (string)mail["i"], "c", (string)mail["c"], "g", "", "n", 0);
    }

    JsonData Mails(JsonData given)
    {
        return Reply("maillist", P["maillist"], "gachamaillist", P["gachamaillist"], "socialofday", 0, "materiallist", P["materiallist"],
            "playerexp", P["playerexp"], "playerlevel", P["playerlevel"], "getitemlist", given ?? Object("i", "", "c", "", "g", "", "n", 0));
    }

    JsonData Friends()
    {
        return Reply("friendlist", P["friendlist"], "allinvitefriends", P["allinvitefriends"], "platformfriendlist", Array(), "totalfbcount", 0, "socialofday", 0);
    }

    JsonData Recommended()
    {
        return Reply("recommendfriends", P["recommendfriends"], "waitingfriends", P["waitingfriends"]);
    }

    /// <summary>
    /// Moves the friends the request names (a comma list of user ids) from one list to another,
    /// or drops them when to is null.
    /// </summary>
    void MoveFriends(string from, string to, JsonData request)
    {
        foreach (string id in ((string)request["friends"]).Split(',', StringSplitOptions.RemoveEmptyEntries))
        {
            JsonData friend = Find(P[from], "u", long.Parse(id));
            if (friend == null)
                continue;
            Remove(P[from], friend);
            if (to != null)
                P[to].Add(friend);
        }
    }

    /// <summary>
    /// The episode's best scores of the player and friends, ranked.
    /// </summary>
    JsonData Ranks(int episodeId)
    {
        List<JsonData> rows = new List<JsonData>();
        foreach (JsonData friend in P["friendlist"])
            rows.Add(friend);
        JsonData best = Find(P["myepisodebestscore"], "e", episodeId);
        rows.Add(Object("u", (int)P["userid"], "p", "", "n", (string)P["nickname"], "cc", (string)P["cc"], "i", (int)P["characterid"], "r", 0, "bs", best == null ? 0L : (long)best["s"],
            "rc", (string)P["RelayCharacterId"], "rb", "", "ei", "", "es", "", "el", "", "ee", ""));
        rows.Sort((a, b) => Convert.ToInt64(Value(b["bs"])).CompareTo(Convert.ToInt64(Value(a["bs"]))));
        JsonData ranks = Array();
        for (int i = 0; i < rows.Count; i++)
        {
            rows[i]["r"] = i + 1;
            ranks.Add(rows[i]);
        }
        return ranks;
    }

    JsonData MyRank(int episodeId)
    {
        JsonData me = Find(Ranks(episodeId), "u", (int)P["userid"]);
        return Object("rank", ((int)me["r"]).ToString(), "score", Convert.ToInt64(Value(me["bs"])), "page", 1);
    }

    static int SecondsToMidnight()
    {
        return (int)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds;
    }
    #endregion

    #region Shops
    /// <summary>
    /// Takes the price of count of an item as the item table gives it: in the currency the price
    /// type names, or, for price type -1 and for pieces (sent as the coin type), Price of the
    /// item's PriceItemId.
    /// </summary>
    bool PayItem(int itemId, int priceType, int count)
    {
        JsonData item = Row("Item", "ItemId", itemId);
        if (item == null)
            return false;
        if (priceType < 0 || (priceType == 0 && Int(item, "PriceItemId") > 0))
        {
            string kind = ItemKind(Int(item, "PriceItemId"));
            return kind.EndsWith("ist") ? Take(kind, Int(item, "PriceItemId"), Int(item, "Price") * count) : Pay(kind, (long)Int(item, "Price") * count);
        }
        string currency = Currency(priceType);
        return Pay(currency, (long)(currency == "cs" ? Int(item, "CashPrices") : Int(item, "CoinPrices")) * count);
    }

    JsonData Shop(JsonData request, string list)
    {
        JsonData row = list != null ? Row("Shop", "ShopId", Int(request, "shopid")) : Row("SpecialShop", "SpecialShopId", Int(request, "specialshopid"));
        if (row == null)
            return Error(ERROR_NOT_FOUND);
        if (!Pay(list != null ? "sp" : "evt_it", Int(row, "Price")))
            return Error(ERROR_NOT_ENOUGH_PRICE);
        Give(Int(row, "ItemId"), Int(row, "Count"));
        return Reply("consumableItemList", P["consumableItemList"], "characterlist", P["characterlist"], "treasurelist", P["treasurelist"], "materiallist", P["materiallist"]);
    }

    JsonData Gacha(int gachaId, int buyType)
    {
        JsonData gacha = Row("Gacha", "GachaId", gachaId);
        if (gacha == null)
            return Error(ERROR_NOT_FOUND);
        if (!Pay(Currency(buyType), Int(gacha, "Price")))
            return Error(ERROR_NOT_ENOUGH_PRICE);
        Give(Int(gacha, "ItemId"), 1);
        JsonData free = Find(P["freegachalist"], "i", gachaId);
        if (free == null)
            P["freegachalist"].Add(free = Object("i", gachaId, "t", ""));
        free["t"] = DateTime.Now.ToString("s");
        return Reply("treasurelist", P["treasurelist"], "materiallist", P["materiallist"], "GachaCreateTime", free["t"]);
    }

    JsonData MedalShop(bool refresh)
    {
        if (refresh || P["medalshoplist"].Count == 0)
        {
            P["medalshoplist"].Clear();
            foreach (JsonData row in Sheet("MedalShop"))
                P["medalshoplist"].Add(Object("i", Int(row, "MedalShopId"), "a", 1));
        }
        return Reply("medalshoplist", P["medalshoplist"]);
    }

    JsonData BuyMedalShop(int medalShopId)
    {
        JsonData row = Row("MedalShop", "MedalShopId", medalShopId), offer = Find(P["medalshoplist"], "i", medalShopId);
        if (row == null || offer == null || (int)offer["a"] == 0)
            return Error(ERROR_NOT_FOUND);
        if (!Pay("rankingreward", Int(row, "Price")))
            return Error(ERROR_NOT_ENOUGH_PRICE);
        offer["a"] = 0;
        Give(Int(row, "ItemId"), Int(row, "Count"));
        return Reply("rankingreward", P["rankingreward"], "materiallist", P["materiallist"]);
    }

    int SellPrice(int itemId)
    {
        JsonData item = Row("Item", "ItemId", itemId);
        return item == null ? 0 : Int(item, "SellPrice");
    }
    #endregion

    #region Design tables
    /// <summary>
    /// Reads a sheet of Assets/Tables (GAME_TABLES if set), found walking up from the current and
    /// the program's folders; a missing sheet has no rows.
    /// </summary>
    JsonData Sheet(string name)
    {
        if (!m_Sheets.ContainsKey(name))
        {
            string file = Path.Combine(TablePath(), name + ".json");
            m_Sheets[name] = File.Exists(file) ? JsonMapper.ToObject(File.ReadAllText(file)) : Array();
        }
        return m_Sheets[name];
    }

    static string TablePath()
    {
        string path = Environment.GetEnvironmentVariable("GAME_TABLES");
        if (!string.IsNullOrEmpty(path))
            return path;
        foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
        {
            for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                if (Directory.Exists(Path.Combine(dir.FullName, "Assets", "Tables")))
                    return Path.Combine(dir.FullName, "Assets", "Tables");
            }
        }
        return "Tables";
    }

    JsonData Row(string sheet, string field, int id)
    {
        JsonData rows = Sheet(sheet);
        return rows.Count == 0 ? null : Find(rows, field, id);
    }

    int Config(string name)
    {
        foreach (JsonData row in Sheet("Config"))
        {
            if ((string)row["Key"] == name)
                return Int(row, "Value");
        }
        return 0;
    }

    /// <summary>
    /// The record field that a price type's currency is kept in: the currency item's id is the
    /// price type + 1.
    /// </summary>
    string Currency(int priceType)
    {
        string kind = ItemKind(priceType + 1);
        return kind.EndsWith("ist") ? "ci" : kind;
    }

    /// <summary>
    /// Where an item is kept, by its type in the item table.
    /// </summary>
    string ItemKind(int itemId)
    {
        JsonData item = Row("Item", "ItemId", itemId);
        switch (item == null ? "" : item["ItemType"].ToString())
        {
            case "Coin": return "ci";
            case "Cash": return "cs";
            case "Stamina": return "st";
            case "Medal": return "rankingreward";
            case "Character": return "characterlist";
            case "Treasure": return "treasurelist";
            case "Buddy": return "buddyList";
            case "ConsumableItem":
            case "ExpPotion": return "consumableItemList";
            default: return "materiallist";
        }
    }
    #endregion
}
