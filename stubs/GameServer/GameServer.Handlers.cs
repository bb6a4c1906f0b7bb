// Stand-in for the game's server: the handler of each request, by its name.
using System;
using System.Collections.Generic;
using LitJson;

public partial class GameServer
{
    /// <summary>
    /// Registers a handler for each request the client sends. Each changes the record as its name
    /// says and answers the fields the client reads.
    /// </summary>
    void AddHandlers()
    {
        #region Login and lobby
        m_Handlers["ConnectInit"] = r => Reply("l", 1, "t", 0, "v", "", "eu", P["eu"]);
        m_Handlers["CheckLogin"] = r => Login(r);
        m_Handlers["LoginWithObnenix"] = r => Login(r);
        m_Handlers["EnterLobby"] = r => Reply("imagenotice", P["imagenotice"], "freegachalist", P["freegachalist"], "playerexp", P["playerexp"], "playerlevel", P["playerlevel"],
            "friendRequest", P["waitingfriends"].Count > 0, "mailRequest", P["maillist"].Count > 0, "rankingreward", P["rankingreward"], "buddyList", FinishEvolutions(),
            "refreshtime", ChargeStamina(), "membership", P["membership"], "olympic_d", Array());
        #endregion

        #region Game
        m_Handlers["GameStart"] = r =>
        {
            if (!Pay("st", 1))
                return Error(ERROR_NOT_ENOUGH_PRICE);
            foreach (JsonData item in r["useitems"])
                Take("consumableItemList", (int)item["i"], (int)item["n"]);
            P["playcode"] = NextUid();
            return Reply("PlayCode", P["playcode"], "DateNameOfDB", DateTime.Now.ToString("yyyyMMdd"));
        };
        m_Handlers["GameResult"] = r =>
        {
            if (Long(r, "playcode") != Convert.ToInt64(Value(P["playcode"])))
                return Error(ERROR_NOT_FOUND);
            P["playcode"] = 0;
            // The run used the random booster bought for it.
            if (Int(r, "userandomitem") != 0)
                P["randombooster"] = 0;
            P["ci"] = (long)P["ci"] + Long(r, "coin");
            AddExp(Int(r, "playerexp"));
            JsonData boxes = GiveRunItems(r["resultitems"], Int(r, "episodeid"));
            JsonData best = Find(P["myepisodebestscore"], "e", Int(r, "episodeid"));
            if (best == null)
                P["myepisodebestscore"].Add(best = Object("e", Int(r, "episodeid"), "s", 0L, "d", 0, "a", 0));
            best["a"] = (int)best["a"] + Int(r, "score");
            if (Long(r, "score") > (long)best["s"])
            {
                best["s"] = Long(r, "score");
                best["d"] = Int(r, "distance");
            }
            JsonData bests = Array();
            bests.Add(best);
            return Reply("playerlevel", P["playerlevel"], "playerexp", P["playerexp"], "randombooster", P["randombooster"], "consumableItemList", P["consumableItemList"],
                "treasurelist", P["treasurelist"], "materiallist", P["materiallist"], "myepisodebestscore", bests, "getrewardrandomboxs", boxes, "hackUser", 0);
        };
        // Revival 0 is the one the ad pays for; after it, revival n costs Relay_Dia * 2^n cash.
        m_Handlers["InGameRevival"] = r => Pay("cs", Int(r, "revivecount") == 0 ? 0 : (long)Config("Relay_Dia") << Int(r, "revivecount")) ? Reply("r", 1) : Reply("r", 0);
        m_Handlers["GetMyEpisodeBestScore"] = r => Reply("myepisodebestscore", P["myepisodebestscore"]);
        m_Handlers["GetAccumulatedScoreReward"] = r =>
        {
            JsonData episode = Row("Episode", "Id", Int(r, "episodeid")), best = Find(P["myepisodebestscore"], "e", Int(r, "episodeid"));
            if (episode == null || best == null || (int)best["a"] < Int(episode, "CumulativeScore2"))
                return Error(ERROR_NOT_FOUND);
            best["a"] = (int)best["a"] - Int(episode, "CumulativeScore2");
            Give(Int(episode, "RewardItemId"), Int(episode, "RewardAmount"));
            return Reply();
        };
        #endregion

        #region Characters
        m_Handlers["GetCharacterList"] = r => Characters();
        m_Handlers["ChoiceCharacter"] = r =>
        {
            JsonData character = Find(P["characterlist"], "u", Long(r, "characteruid"));
            if (character == null)
                return Error(ERROR_NOT_FOUND);
            P["characterid"] = character["i"];
            P["RelayCharacterId"] = r["relaycharacterids"];
            if (Int(r, "isbmomap") == 1)
                P["bmo_characterid"] = character["i"];
            return Reply("characteruid", character["u"], "relaycharacterids", P["RelayCharacterId"], "bmo_characterid", P["bmo_characterid"]);
        };
        m_Handlers["BuyCharacter"] = r =>
        {
            int id = Int(r, "characterid");
            if (Find(P["characterlist"], "i", id) != null)
                return Error(ERROR_NOT_FOUND);
            if (!PayItem(id, Int(r, "pricetype"), 1))
                return Error(ERROR_NOT_ENOUGH_PRICE);
            Give(id, 1);
            return Reply("list", P["characterlist"], "RelayCharacterId", P["RelayCharacterId"], "materiallist", P["materiallist"]);
        };
        m_Handlers["UpGradeCharacter"] = r =>
        {
            JsonData character = Find(P["characterlist"], "u", Long(r, "characteruid"));
            if (character == null)
                return Error(ERROR_NOT_FOUND);
            if (!Pay("b_coin", Config("Grade_" + ((int)character["g"] + 1))))
                return Error(ERROR_NOT_ENOUGH_PRICE);
            character["g"] = (int)character["g"] + 1;
            return Reply("list", P["characterlist"], "RelayCharacterId", P["RelayCharacterId"]);
        };
        m_Handlers["EvolveCharacter"] = r =>
        {
            JsonData character = Find(P["characterlist"], "u", Long(r, "characteruid"));
            if (character == null)
                return Error(ERROR_NOT_FOUND);
            if (!TakeEvolvePrice((int)character["i"], Int(r, "pricetype")))
                return Error(ERROR_NOT_ENOUGH_PRICE);
            character["e"] = 1;
            return Characters();
        };
        m_Handlers["EnhanceCharacterSkill"] = r =>
        {
            JsonData character = Find(P["characterlist"], "u", Long(r, "characteruid"));
            if (character == null)
                return Error(ERROR_NOT_FOUND);
            int abilityId = Int(r, "skillabilityid"), level = SkillLevel((string)character["sk"], abilityId) + 1;
            JsonData need = null;
            foreach (JsonData row in Sheet("WhatNeedToSkillEnhance"))
            {
                if (Int(row, "ItemAbilityId") == abilityId && Int(row, "Level") == level)
                    need = row;
            }
            if (need == null)
                return Error(ERROR_NOT_FOUND);
            string kind = ItemKind(Int(need, "ResourceItemId"));
            if (!(kind.EndsWith("ist") ? Take(kind, Int(need, "ResourceItemId"), Int(need, "ResourceItemNumber")) : Pay(kind, Int(need, "ResourceItemNumber"))))
                return Error(ERROR_NOT_ENOUGH_PRICE);
            character["sk"] = SkillUp((string)character["sk"], abilityId, level);
            return Reply("list", P["characterlist"], "RelayCharacterId", P["RelayCharacterId"], "materiallist", P["materiallist"]);
        };
        #endregion

        #region Treasures, materials and consumables
        m_Handlers["GetTreasureList"] = r => Treasures();
        m_Handlers["SellTreasure"] = r =>
        {
            JsonData treasure = Find(P["treasurelist"], "u", Long(r, "uid"));
            if (treasure == null)
                return Error(ERROR_NOT_FOUND);
            Remove(P["treasurelist"], treasure);
            return Treasures();
        };
        m_Handlers["PutOnTreasure"] = r =>
        {
            JsonData treasure = Find(P["treasurelist"], "u", Long(r, "treasureuid"));
            if (treasure == null)
                return Error(ERROR_NOT_FOUND);
            JsonData old = Find(P["treasurelist"], "s", Int(r, "slotnumber"));
            if (old != null)
                old["s"] = 0;
            treasure["s"] = Int(r, "slotnumber");
            return Treasures();
        };
        m_Handlers["TakeOffTreasure"] = r =>
        {
            JsonData treasure = Find(P["treasurelist"], "u", Long(r, "treasureuid"));
            if (treasure == null)
                return Error(ERROR_NOT_FOUND);
            treasure["s"] = 0;
            return Treasures();
        };
        m_Handlers["EvolveTreasure"] = r =>
        {
            JsonData treasure = Find(P["treasurelist"], "u", Long(r, "treasureuid"));
            if (treasure == null || (int)treasure["e"] == 1)
                return Error(ERROR_NOT_FOUND);
            if (!TakeEvolveIngredients(treasure, () => Pay(Currency(Int(r, "pricetype")), Int(r, "pricevalue"))))
                return Error(ERROR_NOT_ENOUGH_PRICE);
            treasure["e"] = 1;
            return Treasures();
        };
        m_Handlers["ExtendTreasureInven"] = r => Extend("TreasureInven", "ExtendNumberOfTreasureInven", "treasureinvennumber", r);
        m_Handlers["ExtendTreasureSlot"] = r => Extend("TreasureSlot", "treasureslotnumber", "treasureslotnumber", r);
        m_Handlers["BuyRunnerTreasureSlot"] = r =>
        {
            if (!Pay(ItemKind(Config("RunnerTreasureSlotPriceType")), Config("RunnerTreasureSlotPrice")))
                return Error(ERROR_NOT_ENOUGH_PRICE);
            P["TreasureExclusiveSlot"] = 1;
            return Inventory();
        };
        m_Handlers["Extract"] = r =>
        {
            // Each item id comes with a treasure's UID, or with a stack's count. Every item is
            // checked before any is taken, so a refusal takes nothing.
            string[] items = ((string)r["itemuids"]).Split(','), counts = ((string)r["itemcounts"]).Split(',');
            JsonData[] treasures = new JsonData[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                JsonData stack = Find(P["materiallist"], "i", int.Parse(items[i]));
                treasures[i] = ItemKind(int.Parse(items[i])) == "treasurelist" ? Find(P["treasurelist"], "u", long.Parse(counts[i])) : null;
                if (Row("Extract", "SourceItemId", int.Parse(items[i])) == null || (treasures[i] == null && (stack == null || (int)stack["n"] < int.Parse(counts[i]))))
                    return Error(ERROR_NOT_FOUND);
            }
            for (int i = 0; i < items.Length; i++)
            {
                int count = treasures[i] == null ? int.Parse(counts[i]) : 1;
                if (treasures[i] != null)
                    Remove(P["treasurelist"], treasures[i]);
                else
                    Take("materiallist", int.Parse(items[i]), count);
                GiveItems((string)Row("Extract", "SourceItemId", int.Parse(items[i]))["Items_Json"], count);
            }
            return Reply("treasurelist", P["treasurelist"], "materiallist", P["materiallist"], "GachaCreateTime", DateTime.Now.ToString("s"));
        };
        m_Handlers["Gacha"] = r => Gacha(Int(r, "gachaid"), Int(r, "buytype"));
        m_Handlers["GetMaterialList"] = r => Reply("materiallist", P["materiallist"]);
        m_Handlers["GetConsumableItemList"] = r => Reply("consumableItemList", P["consumableItemList"]);
        #endregion

        #region Buddies
        m_Handlers["GetBuddyList"] = r => Reply("buddyList", P["buddyList"]);
        m_Handlers["EquipBuddy"] = r => Buddy(r, b => b["eq"] = 1);
        m_Handlers["UnEquipBuddy"] = r => Buddy(r, b => b["eq"] = 0);
        m_Handlers["SetImPrinting"] = r => Buddy(r, b => { b["cu"] = r["characteruid"]; b["ci"] = r["characterid"]; b["sm"] = 1; });
        // A removal takes one imprint remover (1001002), which the client takes off its own count.
        m_Handlers["UnSetImPrinting"] = r =>
        {
            if (Find(P["buddyList"], "u", Long(r, "buddyuid")) == null)
                return Error(ERROR_NOT_FOUND);
            if (!Take("materiallist", 1001002, 1))
                return Error(ERROR_NOT_ENOUGH_PRICE);
            return Buddy(r, b => { b["cu"] = 0; b["ci"] = 0; b["eq"] = 0; b["sm"] = 0; });
        };
        #endregion

        #region Quests
        m_Handlers["UpdateQuest"] = r =>
        {
            foreach (JsonData update in r["quests"])
            {
                string list = QuestList((string)update["t"]);
                JsonData quest = Find(P[list], "q", (int)update["q"]);
                if (quest == null)
                    P[list].Add(Object("q", (int)update["q"], "v", (int)update["v"], "r", 0));
                else
                    quest["v"] = update["v"];
            }
            return Quests();
        };
        m_Handlers["CompleteQuest"] = r =>
        {
            // A quest's reward is taken once, when its progress reached the quest sheet's goal.
            JsonData quest = Find(P[QuestList((string)r["questtype"])], "q", Int(r, "questid")), row = Row("Quest", "Id", Int(r, "questid"));
            if (quest == null || (int)quest["r"] == 1 || (row != null && (int)quest["v"] < Int(row, "PostconditionValue")))
                return Error(ERROR_NOT_FOUND);
            quest["r"] = 1;
            QuestReward(Int(r, "questid"));
            return Quests();
        };
        #endregion

        #region Mail
        m_Handlers["GetMailList"] = r => Mails(null);
        m_Handlers["ReceiveMail"] = r =>
        {
            string list = Find(P["maillist"], "u", Long(r, "mailuid")) != null ? "maillist" : "gachamaillist";
            JsonData mail = Find(P[list], "u", Long(r, "mailuid"));
            if (mail == null)
                return Error(ERROR_NOT_FOUND);
            return Mails(ReceiveMail(mail, list));
        };
        m_Handlers["ReceiveAllMail"] = r =>
        {
            JsonData given = null;
            while (P["maillist"].Count > 0)
                given = ReceiveMail(P["maillist"][0]);
            return Mails(given);
        };
        #endregion

        #region Friends
        m_Handlers["GetFriendList"] = r => Friends();
        m_Handlers["LogoutFaceBook"] = r => { P["facebookid"] = ""; return Reply(); };
        #endregion

        #region Shops
        m_Handlers["BuyShopItem"] = r => Shop(r, "consumableItemList");
        m_Handlers["BuySpecialShopItem"] = r => Shop(r, null);
        m_Handlers["MedalStore"] = r => MedalShop(false);
        m_Handlers["MedalShopItemRefresh"] = r => Pay("cs", Config("NeedCashForRefreshingMedalShop")) ? MedalShop(true) : Error(ERROR_NOT_ENOUGH_PRICE);
        m_Handlers["BuyMedalShop"] = r => BuyMedalShop(Int(r, "medalshopid"));
        m_Handlers["BuyPurchaseItem"] = r => BuyPurchaseItem(r);
        // A dia package is bought with cash at its row's PriceKr, as the client checks it.
        m_Handlers["ButDiaPackage"] = r =>
        {
            JsonData package = Row("InAppPurchase", "Id", Int(r, "packageid"));
            if (package == null || (string)package["Type"] != "DiaPackage")
                return Error(ERROR_NOT_FOUND);
            if (!Pay("cs", Int(package, "PriceKr")))
                return Error(ERROR_NOT_ENOUGH_PRICE);
            GiveItems((string)package["Items_Json"], 1);
            return Reply();
        };
        m_Handlers["UseCoupon"] = r =>
        {
            // A coupon of the record's list gives its items once.
            JsonData coupon = null;
            foreach (JsonData entry in P["coupons"])
                coupon = (string)entry["code"] == (string)r["couponcode"] ? entry : coupon;
            if (coupon == null)
                return Error(ERROR_NOT_FOUND);
            Remove(P["coupons"], coupon);
            Give((int)coupon["i"], (int)coupon["c"]);
            return Reply();
        };
        m_Handlers["GetCashCoin"] = r => Reply("coin", P["ci"], "cash", P["cs"], "coin_pay", P["coin_pay"], "cash_pay", P["cash_pay"]);
        #endregion

        #region Rankings
        m_Handlers["GetViewEpisodeRank"] = r =>
        {
            // The run lobby shows the daily board's first three.
            List<JsonData> board = Board(Int(r, "episodeid"), 1, null);
            JsonData top = Array();
            foreach (JsonData row in board.GetRange(0, Math.Min(3, board.Count)))
                top.Add(row);
            return Reply("ranklist", top, "my_rank", MyRank(board), "refreshtime_d", SecondsToMidnight());
        };
        m_Handlers["GetRankingList"] = r =>
        {
            List<JsonData> board = Board(Int(r, "episodeid"), Int(r, "type"), (bool)r["friend"] ? FriendIds() : null);
            JsonData rewards = Array();
            rewards.Add(P["rankreward"]);
            return Reply("ranklist", Page(board, Int(r, "page")), "my_rank", MyRank(board), "totalpagecount", PageCount(board), "rankreward", rewards,
                "refreshtime_d", SecondsToMidnight(), "refreshtime_w", SecondsToWeekEnd(), "before_rankData", Array());
        };
        m_Handlers["GetRankRewardCheck"] = r => Reply("rankreward", P["rankreward"]);
        m_Handlers["GetMyRankingRewardAll"] = r => Reply("rewardlist", P["rewardlist"]);
        m_Handlers["SendRankingRewardAll"] = r =>
        {
            foreach (JsonData ranking in P["rewardlist"])
            {
                foreach (JsonData reward in ranking["reward"])
                    Give((int)reward["ItemId"], (int)reward["Value"]);
                P["rankreward"][(string)ranking["t"]] = "Y";
            }
            P["rewardlist"].Clear();
            return Reply();
        };
        m_Handlers["GetOlympicList"] = r => Reply("rank", Array(), "mvp", Array(), "time_d", SecondsToMidnight(), "time_w", SecondsToWeekEnd());
        #endregion

        #region Player
        m_Handlers["SetPushID"] = r => { P["pushid"] = r["pushid"]; return Reply("pushid", P["pushid"]); };
        m_Handlers["SetEventPush"] = r => Keep("eventpush", r["onoff"]);
        m_Handlers["SetNickName"] = r =>
        {
            P["nickname"] = r["nickname"];
            P["numchangenickname"] = (int)P["numchangenickname"] + 1;
            return Reply("nickname", P["nickname"], "numchangenickname", P["numchangenickname"]);
        };
        m_Handlers["AgeChange"] = r => Keep("age", r["age"]);
        m_Handlers["UserSecession"] = r => Keep("secession", r["issecession"]);
        m_Handlers["AdStart"] = r => { P["aduid"] = (int)NextUid(); return Reply("uid", P["aduid"]); };
        m_Handlers["AdEnd"] = r =>
        {
            if (!P.ContainsKey("aduid") || P["aduid"].ToString() != (string)r["uid"])
                return Error(ERROR_NOT_FOUND);
            P.Remove("aduid");
            // Lobby slots 1, 3 and 4 give the rewards of the config keys ..._Global, _Global_2 and _Global_3.
            string slot = Int(r, "type") == 1 ? "" : "_" + (Int(r, "type") - 1);
            Give(Config("Adreward_Item_Global" + slot), Config("Adreward_Value_Global" + slot));
            return Reply();
        };
        #endregion

        #region Treasure enhancement and materials
        // The treasure's next level, up to config MaxTreasureEnhanceStep, at its item row's
        // WhatNeedToEnhance price for that level: coins for price type 0, else cash.
        m_Handlers["EnhanceTreasure"] = r =>
        {
            JsonData treasure = Find(P["treasurelist"], "u", Long(r, "treasureuid"));
            JsonData price = treasure == null ? null : EnhancePrice((int)treasure["i"], (int)treasure["l"] + 1);
            if (price == null)
                return Error(ERROR_NOT_FOUND);
            if (!Pay(Currency(Int(r, "pricetype")), (int)price[Int(r, "pricetype") == 0 ? 2 : 3]))
                return Error(ERROR_NOT_ENOUGH_PRICE);
            treasure["l"] = (int)treasure["l"] + 1;
            return Treasures();
        };
        // A material at its item row's price in the price type's currency (CoinPrices or
        // CashPrices); one the row gives no such price is not sold.
        m_Handlers["BuyMaterial"] = r =>
        {
            JsonData item = Row("Item", "ItemId", Int(r, "itemid"));
            string currency = Currency(Int(r, "pricetype")), column = currency == "cs" ? "CashPrices" : "CoinPrices";
            if (item == null || Kind((string)item["ItemType"]) != "materiallist" || !item.ContainsKey(column))
                return Error(ERROR_NOT_FOUND);
            if (!Pay(currency, (long)Int(item, column) * Int(r, "number")))
                return Error(ERROR_NOT_ENOUGH_PRICE);
            Give(Int(r, "itemid"), Int(r, "number"));
            return Reply("materiallist", P["materiallist"], "consumableitemlist", P["consumableItemList"]);
        };
        #endregion

        #region Buddy evolution and boosters
        m_Handlers["EvolveBuddy"] = r =>
        {
            JsonData buddy = Find(P["buddyList"], "u", Long(r, "buddyuid"));
            JsonData step = buddy == null ? null : EvolveStep(buddy);
            if (step == null || (int)buddy["ev"] == 1)
                return Error(ERROR_NOT_FOUND);
            if (!PayEvolvePrice(Int(step, "EvolvePriceItemId"), Int(step, "EvolvePriceValue")))
                return Error(ERROR_NOT_ENOUGH_PRICE);
            return Buddy(r, b =>
            {
                b["a" + ((int)b["el"] + 1)] = GainedAbility(step);
                b["ev"] = 1;
                b["et"] = DateTime.Now.AddMinutes(Int(step, "EvolveTime")).ToString("s");
            });
        };
        // Finishing at once costs the step's TimePrice in cash while any time is left.
        m_Handlers["DirectEvolveBuddy"] = r =>
        {
            JsonData buddy = Evolving(r);
            if (buddy == null)
                return Error(ERROR_NOT_FOUND);
            if (DateTime.Parse((string)buddy["et"]) > DateTime.Now && !Pay("cs", Int(EvolveStep(buddy), "TimePrice")))
                return Error(ERROR_NOT_ENOUGH_PRICE);
            return Buddy(r, b => { b["ev"] = 0; b["el"] = (int)b["el"] + 1; b["et"] = DateTime.Now.ToString("s"); });
        };
        m_Handlers["CancelEvolveBuddy"] = r => Evolving(r) == null ? Error(ERROR_NOT_FOUND) : Buddy(r, b => { b["a" + ((int)b["el"] + 1)] = 0; b["ev"] = 0; b["et"] = DateTime.Now.ToString("s"); });
        // Going a level back takes one item 1001001, which the client takes off its own count.
        m_Handlers["DownEvolveBuddy"] = r =>
        {
            JsonData buddy = Find(P["buddyList"], "u", Long(r, "buddyuid"));
            if (buddy == null || (int)buddy["el"] == 0 || (int)buddy["ev"] == 1)
                return Error(ERROR_NOT_FOUND);
            if (!Take("materiallist", 1001001, 1))
                return Error(ERROR_NOT_ENOUGH_PRICE);
            buddy["a" + (int)buddy["el"]] = 0;
            buddy["el"] = (int)buddy["el"] - 1;
            JsonData changed = Array();
            changed.Add(buddy);
            return Reply("bd_tf", 1, "buddy_info", changed, "material_info", Array());
        };
        // A booster costs its item row's CoinPrices; a random one draws the effect of the next run.
        m_Handlers["BuyConsumableItem"] = r =>
        {
            JsonData item = Row("Item", "ItemId", Int(r, "itemid"));
            if (item == null)
                return Error(ERROR_NOT_FOUND);
            if (!Pay("ci", (long)Int(item, "CoinPrices") * Int(r, "count")))
                return Error(ERROR_NOT_ENOUGH_PRICE);
            if (Int(r, "randombuycount") > 0)
                P["randombooster"] = RandomBooster();
            else
                Give(Int(r, "itemid"), Int(r, "count"));
            return Reply("consumableitemlist", P["consumableItemList"], "randombooster", P["randombooster"]);
        };
        #endregion

        #region The quest list, the friends screen and the episode ranking
        m_Handlers["GetQuestList"] = r =>
        {
            RefreshQuests();
            return Quests();
        };
        // An event quest's progress comes by its event's UID; its reward is taken once it is done.
        m_Handlers["UpdateEventQuest"] = r =>
        {
            foreach (JsonData update in r["quests"])
            {
                JsonData quest = Find(P["questEventInfo"], "UID", Long(update, "EventUID"));
                JsonData progress = quest == null ? null : Find(P["eventquestlist"], "q", (int)quest["QuestId"]);
                if (quest != null && progress == null)
                    P["eventquestlist"].Add(progress = Object("q", (int)quest["QuestId"], "v", 0, "r", 0));
                if (progress != null)
                    progress["v"] = Math.Max((int)progress["v"], Int(update, "Value"));
            }
            return Reply();
        };
        m_Handlers["CompleteEventQuest"] = r =>
        {
            JsonData quest = Find(P["questEventInfo"], "UID", long.Parse((string)r["eventuid"]));
            JsonData progress = quest == null ? null : Find(P["eventquestlist"], "q", (int)quest["QuestId"]);
            JsonData row = quest == null ? null : Row("Quest", "Id", (int)quest["QuestId"]);
            if (progress == null || row == null || (int)progress["r"] == 1 || (int)progress["v"] < Int(row, "PostconditionValue"))
                return Error(ERROR_NOT_FOUND);
            progress["r"] = 1;
            QuestReward((int)quest["QuestId"]);
            return Reply();
        };
        m_Handlers["SendSocialPoint"] = r =>
        {
            SendHearts(Listed(r, "friends", P["friendlist"]));
            return Friends();
        };
        m_Handlers["DeleteGameFriend"] = r =>
        {
            if (!Has(P["friendlist"], Int(r, "friendid")))
                return Error(ERROR_NOT_FOUND);
            RemoveId(P["friendlist"], Int(r, "friendid"));
            return Friends();
        };
        m_Handlers["GetRecommendFriend"] = r => Requests();
        m_Handlers["GetRecommendFriendRefresh"] = r => Reply("recommendfriends", Recommended(true));
        // A request goes to the players recommended, who are not players of this stand-in: it waits.
        m_Handlers["ApplyGameFriend"] = r =>
        {
            foreach (int id in Listed(r, "friends", P["recommendfriends"]))
            {
                P["appliedfriends"].Add(id);
                RemoveId(P["recommendfriends"], id);
            }
            return Reply("recommendfriends", Recommended(false));
        };
        m_Handlers["AcceptGameFriend"] = r =>
        {
            foreach (int id in Listed(r, "friends", P["waitingfriends"]))
            {
                RemoveId(P["waitingfriends"], id);
                P["friendlist"].Add(id);
            }
            return Requests();
        };
        m_Handlers["DenyGameFriend"] = r =>
        {
            foreach (int id in Listed(r, "friends", P["waitingfriends"]))
                RemoveId(P["waitingfriends"], id);
            return Requests();
        };
        m_Handlers["InviteFriend"] = r =>
        {
            P["allinvitefriends"].Add((string)r["platformid"]);
            return Friends();
        };
        m_Handlers["SendplatformFriends"] = r =>
        {
            foreach (string id in ((string)r["platformids"]).Split(',', StringSplitOptions.RemoveEmptyEntries))
                P["allinvitefriends"].Add(id);
            return Reply();
        };
        // weekly 1 asks the weekly board, else the daily; friends, the board of those friends.
        m_Handlers["GetMyRanking"] = r =>
        {
            List<int> friends = Listed(r, "friends", P["friendlist"]);
            JsonData mine = MyRank(Board(Int(r, "episodeid"), Int(r, "weekly") == 1 ? 2 : 1, ((string)r["friends"]).Length > 0 ? friends : null));
            return Reply("rank", mine["rank"], "score", mine["score"], "page", mine["page"]);
        };
        // The reward of a board (rewardtype Total or Friend, type daily 1 or weekly 2) waiting in
        // the record's rewardlist is given once, while its flag says "N".
        m_Handlers["RankingReward"] = r =>
        {
            string flag = ((string)r["rewardtype"] == "Friend" ? "f" : "t") + (Int(r, "type") == 1 ? "d" : "w");
            if ((string)P["rankreward"][flag] != "N")
                return Error(ERROR_NOT_FOUND);
            JsonData waiting = null;
            foreach (JsonData ranking in P["rewardlist"])
                waiting = (string)ranking["t"] == flag ? ranking : waiting;
            if (waiting != null)
            {
                foreach (JsonData reward in waiting["reward"])
                    Give((int)reward["ItemId"], (int)reward["Value"]);
                Remove(P["rewardlist"], waiting);
            }
            P["rankreward"][flag] = "Y";
            return Reply("rankingreward", P["rankingreward"]);
        };
        #endregion
    }
}
