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
        Attend();
        JsonData reply = Reply();
        foreach (string key in P.Keys)
            reply[key] = P[key];
        return reply;
    }

    /// <summary>
    /// The day's first login takes the next day of the record's attendance calendar (25 days)
    /// and of the newbie's (7 days), each day's reward sent to the mailbox.
    /// </summary>
    void Attend()
    {
        JsonData attendance = P["attendancerewards"][0];
        string today = DateTime.Now.ToString("yyyy-MM-dd");
        if (attendance.ContainsKey("d") && (string)attendance["d"] == today)
            return;
        attendance["d"] = today;
        AttendDay(attendance, "r", "Day25", (int)attendance["i"], "Attendance day ");
        AttendDay(attendance, "r7", "NewbieDay7", 1, "Newcomer attendance day ");
    }

    void AttendDay(JsonData attendance, string count, string type, int id, string text)
    {
        foreach (JsonData row in Sheet("AttendanceReward"))
        {
            if ((string)row["Type"] == type && Int(row, "AttendanceId") == id && Int(row, "Step") == (int)attendance[count] + 1)
            {
                attendance[count] = Int(row, "Step");
                AddMail("maillist", text + row["Step"], row["ItemId"].ToString(), row["Value"].ToString());
                return;
            }
        }
    }

    /// <summary>
    /// Sends the GM's mail of the items and counts given ("id,id", "n,n") to a mail list, to expire
    /// in 30 days.
    /// </summary>
    void AddMail(string list, string text, string items, string counts)
    {
        P[list].Add(Object("u", NextUid(), "t", 0, "tx", text, "n", "GM", "i", items, "c", counts, "l", DateTime.Now.AddDays(30).ToString("s")));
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
    /// Adds exp, a total that is never reset, and raises the level to the highest that the
    /// level-up table's Exp lets it reach.
    /// </summary>
    void AddExp(int exp)
    {
        P["playerexp"] = (int)P["playerexp"] + exp;
        foreach (JsonData level in Sheet("PlayerLevelUp"))
        {
            if (Int(level, "Exp") <= (int)P["playerexp"] && Int(level, "Level") > (int)P["playerlevel"])
                P["playerlevel"] = Int(level, "Level");
        }
    }

    /// <summary>
    /// Stores a setting the request sends.
    /// </summary>
    JsonData Keep(string field, JsonData value)
    {
        P[field] = value;
        return Reply();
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

    /// <summary>
    /// Takes the price of the next step (the steps taken so far, kept in the steps field, + 1) of
    /// the extend sheet's rows of the type, CoinPrices for price type 0, else CashPrices, and adds
    /// one to field.
    /// </summary>
    JsonData Extend(string type, string steps, string field, JsonData request)
    {
        JsonData step = null;
        foreach (JsonData row in Sheet("ExtendInven"))
        {
            if ((string)row["Type"] == type && Int(row, "Step") == (int)P[steps] + 1)
                step = row;
        }
        int priceType = Int(request, "pricetype");
        if (step == null)
            return Error(ERROR_NOT_FOUND);
        if (!Pay(Currency(priceType), Int(step, priceType == 0 ? "CoinPrices" : "CashPrices")))
            return Error(ERROR_NOT_ENOUGH_PRICE);
        P[steps] = (int)P[steps] + 1;
        if (field != steps)
            P[field] = (int)P[field] + 1;
        return Inventory();
    }

    /// <summary>
    /// Takes the price of evolving a character that its item row names, as the client shows it:
    /// WhatNeedToEvolve_Coin for price type 0, else WhatNeedToEvolve_Cash, each currency from its
    /// field and each piece from its stack. False, with nothing taken, when one is short.
    /// </summary>
    bool TakeEvolvePrice(int itemId, int priceType)
    {
        JsonData item = Row("Item", "ItemId", itemId);
        string cell = priceType == 0 ? "WhatNeedToEvolve_Coin" : "WhatNeedToEvolve_Cash";
        if (item == null || !item.ContainsKey(cell))
            return true;
        JsonData needs = JsonMapper.ToObject((string)item[cell])["Items"];
        foreach (JsonData need in needs)
        {
            string kind = ItemKind((int)need[0]);
            JsonData stack = kind.EndsWith("ist") ? Find(P[kind], "i", (int)need[0]) : null;
            if (kind.EndsWith("ist") ? stack == null || (int)stack["n"] < (int)need[1] : Convert.ToInt64(Value(P[kind])) < (int)need[1])
                return false;
        }
        foreach (JsonData need in needs)
        {
            string kind = ItemKind((int)need[0]);
            if (kind.EndsWith("ist"))
                Take(kind, (int)need[0], (int)need[1]);
            else
                Pay(kind, (int)need[1]);
        }
        return true;
    }

    /// <summary>
    /// Takes the ingredients of evolving the treasure that its item row's WhatNeedToEvolve_Coin
    /// cell names, as the client shows them: a material from its stack, a treasure in other
    /// unequipped copies of it, once pay has taken the price. False, with nothing taken, when one
    /// is short or pay fails.
    /// </summary>
    bool TakeEvolveIngredients(JsonData treasure, Func<bool> pay)
    {
        JsonData item = Row("Item", "ItemId", (int)treasure["i"]);
        if (item == null || !item.ContainsKey("WhatNeedToEvolve_Coin"))
            return pay();
        JsonData needs = JsonMapper.ToObject((string)item["WhatNeedToEvolve_Coin"])["Items"];
        List<JsonData> copies = new List<JsonData>();
        foreach (JsonData need in needs)
        {
            if (ItemKind((int)need[0]) != "treasurelist")
            {
                JsonData stack = Find(P["materiallist"], "i", (int)need[0]);
                if (stack == null || (int)stack["n"] < (int)need[1])
                    return false;
                continue;
            }
            int found = 0;
            foreach (JsonData copy in P["treasurelist"])
            {
                if (found < (int)need[1] && !ReferenceEquals(copy, treasure) && (int)copy["i"] == (int)need[0] && (int)copy["s"] == 0)
                {
                    copies.Add(copy);
                    found++;
                }
            }
            if (found < (int)need[1])
                return false;
        }
        if (!pay())
            return false;
        foreach (JsonData need in needs)
        {
            if (ItemKind((int)need[0]) != "treasurelist")
                Take("materiallist", (int)need[0], (int)need[1]);
        }
        foreach (JsonData copy in copies)
            Remove(P["treasurelist"], copy);
        return true;
    }

    /// <summary>
    /// A skill's level in a "itemAbilityId:level,..." list; one not listed is at the item ability
    /// table's DefaultLevel.
    /// </summary>
    int SkillLevel(string skills, int abilityId)
    {
        foreach (string entry in skills.Split(',', StringSplitOptions.RemoveEmptyEntries))
        {
            if (entry.StartsWith(abilityId + ":"))
                return int.Parse(entry.Split(':')[1]);
        }
        JsonData row = Row("ItemAbility", "ItemAbilityId", abilityId);
        return row == null || !row.ContainsKey("DefaultLevel") ? 0 : Int(row, "DefaultLevel");
    }

    /// <summary>
    /// Sets one skill's level in a "itemAbilityId:level,..." list.
    /// </summary>
    static string SkillUp(string skills, int abilityId, int level)
    {
        List<string> entries = new List<string>(skills.Split(',', StringSplitOptions.RemoveEmptyEntries));
        entries.RemoveAll(e => e.StartsWith(abilityId + ":"));
        entries.Add(abilityId + ":" + level);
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

    JsonData Quests()
    {
        return Reply("normallist", P["normallist"], "dailyllist", P["dailyllist"], "weeklyllist", P["weeklyllist"], "eventquestlist", P["eventquestlist"],
            "complaterefresh", 0, "dailyquestids", P["dailyquestids"], "refreshtime_d", SecondsToMidnight(), "refreshtime_w", SecondsToWeekEnd(), "playerexp", P["playerexp"], "playerlevel", P["playerlevel"]);
    }

    /// <summary>
    /// Gives the quest table's reward for a quest.
    /// </summary>
    void QuestReward(int questId)
    {
        JsonData quest = Row("Quest", "Id", questId);
        if (quest != null)
            GiveItems((string)quest["Reward_Json"], 1);
    }

    /// <summary>
    /// Gives a mail's gifts, or draws a draw mail's gachas (gachamaillist), drops it from its list,
    /// and returns what it gave.
    /// </summary>
    JsonData ReceiveMail(JsonData mail, string list = "maillist")
    {
        string[] items = ((string)mail["i"]).Split(','), counts = ((string)mail["c"]).Split(',');
        for (int i = 0; i < items.Length; i++)
        {
            if (list == "gachamaillist")
                items[i] = Draw(int.Parse(items[i]), int.Parse(counts[i])).ToString();
            else
                Give(int.Parse(items[i]), int.Parse(counts[i]));
        }
        Remove(P[list], mail);
        return Object("i", string.Join(",", items), "c", (string)mail["c"], "g", "", "n", 0);
    }

    JsonData Mails(JsonData given)
    {
        return Reply("maillist", P["maillist"], "gachamaillist", P["gachamaillist"], "socialofday", 0, "materiallist", P["materiallist"],
            "playerexp", P["playerexp"], "playerlevel", P["playerlevel"], "getitemlist", given ?? Object("i", "", "c", "", "g", "", "n", 0));
    }

    static int SecondsToMidnight()
    {
        return (int)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds;
    }

    /// <summary>
    /// The seconds left until the week ends, at the midnight that starts Monday.
    /// </summary>
    static int SecondsToWeekEnd()
    {
        return SecondsToMidnight() + 86400 * ((7 - (int)DateTime.Now.DayOfWeek) % 7);
    }

    static readonly Random s_Random = new Random();

    /// <summary>
    /// Keeps a run's gains and answers the boxes opened: each mystery box opens into one of the
    /// episode's best reward items, at random; the BMO coins picked up on the BMO map add to the
    /// record's b_coin; the run's other pick-ups (coins, score, objects) stay in the run, the coins
    /// being counted apart; any other item is kept.
    /// </summary>
    JsonData GiveRunItems(JsonData items, int episodeId)
    {
        JsonData boxes = Array();
        foreach (JsonData item in items)
        {
            int itemId = (int)item["i"], count = (int)item["n"];
            JsonData row = Row("Item", "ItemId", itemId);
            string type = row == null ? "" : row["ItemType"].ToString();
            if (row != null && row.Keys.Contains("InGameItemType") && row["InGameItemType"].ToString() == "MysteryBox")
            {
                JsonData episode = Row("Episode", "Id", episodeId);
                string[] rewards = episode != null && episode.Keys.Contains("BestRewardItem") ? episode["BestRewardItem"].ToString().Split(',') : new string[0];
                List<string> got = new List<string>(), counts = new List<string>();
                for (int i = 0; i < count && rewards.Length > 0; i++)
                {
                    string reward = rewards[s_Random.Next(rewards.Length)];
                    Give(int.Parse(reward), 1);
                    got.Add(reward);
                    counts.Add("1");
                }
                boxes.Add(Object("g", itemId.ToString(), "i", string.Join(",", got), "c", string.Join(",", counts), "n", count));
            }
            else if (row != null && row.Keys.Contains("InGameItemType") && row["InGameItemType"].ToString() == "BMOCoin")
                P["b_coin"] = Convert.ToInt64(Value(P["b_coin"])) + count;
            else if (type != "InGameCoin" && type != "InGameScore" && type != "Object" && type != "Enemy")
                Give(itemId, count);
        }
        return boxes;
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

    /// <summary>
    /// A shop row costs Price in the currency its PriceType names and gives Count of ItemId; a
    /// special shop row costs Price event coins and gives its Items_Json, its draws as draw mails.
    /// </summary>
    JsonData Shop(JsonData request, string list)
    {
        JsonData row = list != null ? Row("Shop", "ShopId", Int(request, "shopid")) : Row("SpecialShop", "SpecialShopId", Int(request, "specialshopid"));
        if (row == null)
            return Error(ERROR_NOT_FOUND);
        if (!Pay(list != null ? Kind((string)row["PriceType"]) : "evt_it", Int(row, "Price")))
            return Error(ERROR_NOT_ENOUGH_PRICE);
        if (list != null)
            Give(Int(row, "ItemId"), Int(row, "Count"));
        else
            GiveItems((string)row["Items_Json"], 1, "Special shop");
        return Reply("consumableItemList", P["consumableItemList"], "characterlist", P["characterlist"], "treasurelist", P["treasurelist"], "materiallist", P["materiallist"]);
    }

    /// <summary>
    /// A gacha with a FreeCoolTime draws free once that many seconds have passed since its last
    /// free draw (kept in freegachalist), else it costs Price; the reply's GachaCreateTime is the
    /// last free draw.
    /// </summary>
    JsonData Gacha(int gachaId, int buyType)
    {
        JsonData gacha = Row("Gacha", "GachaId", gachaId);
        if (gacha == null)
            return Error(ERROR_NOT_FOUND);
        JsonData free = Find(P["freegachalist"], "i", gachaId);
        bool isFree = Int(gacha, "FreeCoolTime") > 0 && (free == null || DateTime.Parse((string)free["t"]).AddSeconds(Int(gacha, "FreeCoolTime")) <= DateTime.Now);
        if (!isFree && !Pay(Currency(buyType), Int(gacha, "Price")))
            return Error(ERROR_NOT_ENOUGH_PRICE);
        Draw(gachaId, 1);
        if (isFree && free == null)
            P["freegachalist"].Add(free = Object("i", gachaId, "t", ""));
        if (isFree)
            free["t"] = DateTime.Now.ToString("s");
        return Reply("treasurelist", P["treasurelist"], "materiallist", P["materiallist"], "GachaCreateTime", free == null ? DateTime.MinValue.ToString("s") : (string)free["t"]);
    }

    /// <summary>
    /// Draws a gacha count times: gives its row's item, and returns that item's id.
    /// </summary>
    int Draw(int gachaId, int count)
    {
        int itemId = Int(Row("Gacha", "GachaId", gachaId), "ItemId");
        Give(itemId, count);
        return itemId;
    }

    /// <summary>
    /// The medal shop's stock: every row of the sheet, once each (a: 0 on offer, 1 sold),
    /// restocked each day and on a refresh; mst is the seconds left until the next day's stock.
    /// </summary>
    JsonData MedalShop(bool refresh)
    {
        if (refresh || P["medalshoplist"].Count == 0 || !P.ContainsKey("medalshopday") || (string)P["medalshopday"] != DateTime.Today.ToString("s"))
        {
            P["medalshopday"] = DateTime.Today.ToString("s");
            P["medalshoplist"].Clear();
            foreach (JsonData row in Sheet("MedalShop"))
                P["medalshoplist"].Add(Object("i", Int(row, "MedalShopId"), "a", 0));
        }
        return Reply("medalshoplist", P["medalshoplist"], "mst", SecondsToMidnight());
    }

    JsonData BuyMedalShop(int medalShopId)
    {
        JsonData row = Row("MedalShop", "MedalShopId", medalShopId), offer = Find(P["medalshoplist"], "i", medalShopId);
        if (row == null || offer == null || (int)offer["a"] == 1)
            return Error(ERROR_NOT_FOUND);
        if (!Pay("rankingreward", Int(row, "Price")))
            return Error(ERROR_NOT_ENOUGH_PRICE);
        offer["a"] = 1;
        Give(Int(row, "ItemId"), Int(row, "Count"));
        return Reply("rankingreward", P["rankingreward"], "materiallist", P["materiallist"]);
    }

    /// <summary>
    /// Grants a paid in-app product. The receipt is the store's purchase data, as the client sends
    /// it: it must name the request's order and product, for the app that sells the product, as
    /// purchased (state 0). A purchase that skipped the store's payment (passbuy 1) or has no
    /// receipt is refused. The product is the row that sells it under the market's product id
    /// (1 App Store, 3 gift card, else Google Play); its items are given, and on the first purchase
    /// of a row with a first-purchase bonus, FirstPurchaseBonusValue more of its first item. The
    /// record's marketorder keeps each product's bonus flag (f), as the client reads it.
    /// </summary>
    JsonData BuyPurchaseItem(JsonData request)
    {
        if (Int(request, "passbuy") != 0 || string.IsNullOrEmpty((string)request["receipt"]))
            return Error(ERROR_NOT_ENOUGH_PRICE);
        string column = Int(request, "markettype") == 1 ? "iOSProductId" : Int(request, "markettype") == 3 ? "CultureLandProductId" : "AOSProductId";
        JsonData product = null, receipt = JsonMapper.ToObject((string)request["receipt"]);
        foreach (JsonData row in Sheet("InAppPurchase"))
        {
            if ((string)row[column] == (string)request["productid"])
                product = row;
        }
        if (product == null)
            return Error(ERROR_NOT_FOUND);
        if ((string)receipt["orderId"] != (string)request["orderid"] || (string)receipt["productId"] != (string)request["productid"]
            || (string)receipt["packageName"] != (string)product["BundleIdentifier"] || (string)receipt["purchaseState"] != "0")
            return Error(ERROR_NOT_ENOUGH_PRICE);

        GiveItems((string)product["Items_Json"], 1);
        JsonData items = JsonMapper.ToObject((string)product["Items_Json"])["Items"];
        string ids = "", counts = "";
        foreach (JsonData item in items)
        {
            ids += "," + item[0];
            counts += "," + item[1];
            CountPaid((int)item[0], (int)item[1]);
        }
        JsonData order = Find(P["marketorder"], "i", Int(product, "Id"));
        if (product.ContainsKey("FirstPurchaseBonus") && Int(product, "FirstPurchaseBonus") == 1 && (order == null || (int)order["f"] == 1))
        {
            Give((int)items[0][0], Int(product, "FirstPurchaseBonusValue"));
            ids += "," + items[0][0];
            counts += "," + Int(product, "FirstPurchaseBonusValue");
        }
        if (order == null)
            P["marketorder"].Add(Object("i", Int(product, "Id"), "f", 0));
        else
            order["f"] = 0;
        return Reply("iappayload", P["iap_payload"], "marketorder", P["marketorder"], "getitems", Object("i", ids.TrimStart(','), "c", counts.TrimStart(','), "g", "", "n", 0));
    }
    #endregion

    #region Design tables
    /// <summary>
    /// The ids of the sheets read, as the client's table managers load them (DataGID.GameDataGID).
    /// </summary>
    static readonly Dictionary<string, int> SheetIds = new Dictionary<string, int>
    {
        { "Config", 1 }, { "Item", 4 }, { "ItemAbility", 6 }, { "Episode", 8 }, { "Quest", 10 }, { "Shop", 12 }, { "SpecialShop", 13 }, { "Gacha", 14 },
        { "MedalShop", 15 }, { "BuddyEvolve", 18 }, { "PlayerLevelUp", 21 }, { "Extract", 22 }, { "ExtendInven", 23 }, { "WhatNeedToSkillEnhance", 26 },
        { "AttendanceReward", 16 }, { "InAppPurchase", 412188311 }, { "InGameRandomItem", 1781555716 },
    };

    /// <summary>
    /// Reads a sheet of Assets/Tables (GAME_TABLES if set), found walking up from the current and
    /// the program's folders, from the file named by its id; a missing sheet has no rows.
    /// </summary>
    JsonData Sheet(string name)
    {
        if (!m_Sheets.ContainsKey(name))
        {
            string file = Path.Combine(TablePath(), SheetIds[name] + ".json");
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
        return Kind(item == null ? "" : item["ItemType"].ToString());
    }

    /// <summary>
    /// The record field or list that an item type is kept in.
    /// </summary>
    static string Kind(string itemType)
    {
        switch (itemType)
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

    #region Treasure enhancement
    /// <summary>
    /// The item row's WhatNeedToEnhance entry [level, "Treasure", coin price, cash price] of an
    /// enhancement level up to config MaxTreasureEnhanceStep; null past it or where the row has none.
    /// </summary>
    JsonData EnhancePrice(int itemId, int level)
    {
        JsonData item = Row("Item", "ItemId", itemId);
        if (item == null || !item.ContainsKey("WhatNeedToEnhance") || level > Config("MaxTreasureEnhanceStep"))
            return null;
        foreach (JsonData entry in JsonMapper.ToObject((string)item["WhatNeedToEnhance"])["Items"])
        {
            if ((int)entry[0] == level && (string)entry[1] == "Treasure")
                return entry;
        }
        return null;
    }
    #endregion

    #region Buddy evolution, boosters and purchase information
    /// <summary>
    /// Adds the coins and cash that a purchase gives to the totals bought (coin_pay, cash_pay),
    /// which GetCashCoin answers beside those held.
    /// </summary>
    void CountPaid(int itemId, int count)
    {
        string kind = ItemKind(itemId), field = kind == "ci" ? "coin_pay" : "cash_pay";
        if (kind == "ci" || kind == "cs")
            P[field] = Convert.ToInt64(Value(P[field])) + count;
    }

    /// <summary>
    /// The evolve sheet's row of the buddy's level: the step it takes next, or the one under way.
    /// </summary>
    JsonData EvolveStep(JsonData buddy)
    {
        return Row("BuddyEvolve", "BuddyEvolveStep", (int)buddy["el"]);
    }

    /// <summary>
    /// The request's buddy while it evolves, else null.
    /// </summary>
    JsonData Evolving(JsonData request)
    {
        JsonData buddy = Find(P["buddyList"], "u", Long(request, "buddyuid"));
        return buddy != null && (int)buddy["ev"] == 1 ? buddy : null;
    }

    /// <summary>
    /// Takes an evolution's price: item 18 is the event coin that the special shop also takes
    /// (evt_it), as the client counts it; any other item from where it is kept.
    /// </summary>
    bool PayEvolvePrice(int itemId, int count)
    {
        string kind = itemId == 18 ? "evt_it" : ItemKind(itemId);
        return kind.EndsWith("ist") ? Take(kind, itemId, count) : Pay(kind, count);
    }

    /// <summary>
    /// The ability item that an evolve step gives, drawn by the weights of its Chance cell; the
    /// step's Items entries that name a buddy too (a bought buddy's first skill) are not drawn.
    /// </summary>
    static int GainedAbility(JsonData step)
    {
        JsonData items = JsonMapper.ToObject((string)step["GainAbilityItemId"])["Items"], chances = JsonMapper.ToObject((string)step["Chance"])["Chances"];
        int[] weights = new int[items.Count];
        int total = 0;
        for (int i = 0; i < items.Count && i < chances.Count; i++)
            total += weights[i] = items[i].Count == 1 ? int.Parse((string)chances[i][0]) : 0;
        int roll = s_Random.Next(total);
        for (int i = 0; i < items.Count; i++)
        {
            roll -= weights[i];
            if (roll < 0)
                return int.Parse((string)items[i][0]);
        }
        return 0;
    }

    /// <summary>
    /// The skill a buddy starts with: the ability item of the evolve sheet's step 0 Items entry
    /// that names the buddy first, the last such entry as the client reads them; else 0.
    /// </summary>
    int StartingAbility(int buddyId)
    {
        int ability = 0;
        foreach (JsonData item in JsonMapper.ToObject((string)Row("BuddyEvolve", "BuddyEvolveStep", 0)["GainAbilityItemId"])["Items"])
        {
            if (item.Count > 1 && (string)item[0] == buddyId.ToString())
                ability = int.Parse((string)item[1]);
        }
        return ability;
    }

    /// <summary>
    /// A random booster's effect: one of the random item sheet's rows, drawn by its Chance.
    /// </summary>
    int RandomBooster()
    {
        JsonData rows = Sheet("InGameRandomItem");
        int total = 0;
        foreach (JsonData row in rows)
            total += Int(row, "Chance");
        int roll = s_Random.Next(total);
        foreach (JsonData row in rows)
        {
            roll -= Int(row, "Chance");
            if (roll < 0)
                return Int(row, "InGameRandomItemId");
        }
        return 0;
    }
    #endregion
}
