// Stand-in for the game's server: the handler of each request, by its name.
using System;
using LitJson;

public partial class GameServer
{
    /// <summary>
    /// Registers a handler for each request the client sends. Each changes the record as its name
    /// says and answers the fields the client reads.
    /// </summary>
    void AddHandlers()
    {
        JsonData seed = JsonMapper.ToObject(P.ToJson());

        #region Login and lobby
        m_Handlers["ConnectInit"] = r => Reply("l", 1, "t", 0, "v", "", "eu", "n");
        m_Handlers["CheckLogin"] = r => Login(r);
        m_Handlers["LoginWithObnenix"] = r => Login(r);
        m_Handlers["SelectPlatformAccount"] = r => Login(r);
        m_Handlers["EnterLobby"] = r => Reply("imagenotice", P["imagenotice"], "freegachalist", P["freegachalist"], "playerexp", P["playerexp"], "playerlevel", P["playerlevel"],
            "friendRequest", P["waitingfriends"].Count > 0, "mailRequest", P["maillist"].Count > 0, "rankingreward", P["rankingreward"], "buddyList", FinishEvolutions(),
            "refreshtime", ChargeStamina(), "membership", P["membership"], "olympic_d", Array());
        // User codes 3 and above are the admin accounts the client adds its admin helper for.
        m_Handlers["CheckUserCode"] = r => (int)P["usercode"] >= 3 ? Reply() : Error(ERROR_NOT_FOUND);
        m_Handlers["DeleteOldAccountForUnitTesting"] = r => { P = JsonMapper.ToObject(seed.ToJson()); return Reply(); };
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
        m_Handlers["GetCharacterSkillList"] = r => Characters();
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
        m_Handlers["CharacterBreakLimit"] = r => Upgrade("characterlist", r, "characteruid", "b") ? Characters() : Error(ERROR_NOT_FOUND);
        m_Handlers["EvolveCharacter"] = r => Upgrade("characterlist", r, "characteruid", "e") ? Characters() : Error(ERROR_NOT_FOUND);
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
        m_Handlers["UseCharacterExpItem"] = r =>
        {
            if (Find(P["characterlist"], "u", Long(r, "characteruid")) == null || !Take("consumableItemList", Int(r, "itemid"), Int(r, "usecount")))
                return Error(ERROR_NOT_FOUND);
            return Reply("list", P["characterlist"], "consumableItemList", P["consumableItemList"]);
        };
        // Item ids from 150001 up to 200001 are the characters' pieces.
        m_Handlers["GetAllPieceOfCharacter100"] = r =>
        {
            foreach (JsonData item in Sheet("Item"))
            {
                if (Int(item, "ItemId") >= 150001 && Int(item, "ItemId") < 200001)
                    Give(Int(item, "ItemId"), 100);
            }
            return Reply();
        };
        #endregion

        #region Treasures, materials and consumables
        m_Handlers["GetTreasureList"] = r => Treasures();
        m_Handlers["GetAllTreasure"] = r =>
        {
            foreach (JsonData item in Sheet("Item"))
            {
                if ((string)item["ItemType"] == "Treasure")
                    Give(Int(item, "ItemId"), 1);
            }
            return Reply();
        };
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
        m_Handlers["EnhanceTreasure"] = r => Upgrade("treasurelist", r, "treasureuid", "l") ? Reply("list", P["treasurelist"]) : Error(ERROR_NOT_FOUND);
        m_Handlers["EvolveTreasure"] = r =>
        {
            JsonData treasure = Find(P["treasurelist"], "u", Long(r, "treasureuid"));
            if (treasure == null)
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
            // Each item id comes with a treasure's UID, or with a stack's count.
            string[] items = ((string)r["itemuids"]).Split(','), counts = ((string)r["itemcounts"]).Split(',');
            for (int i = 0; i < items.Length; i++)
            {
                JsonData extract = Row("Extract", "SourceItemId", int.Parse(items[i]));
                JsonData treasure = ItemKind(int.Parse(items[i])) == "treasurelist" ? Find(P["treasurelist"], "u", long.Parse(counts[i])) : null;
                int count = treasure == null ? int.Parse(counts[i]) : 1;
                if (extract == null || (treasure == null && !Take("materiallist", int.Parse(items[i]), count)))
                    return Error(ERROR_NOT_FOUND);
                if (treasure != null)
                    Remove(P["treasurelist"], treasure);
                GiveItems((string)extract["Items_Json"], count);
            }
            return Reply("treasurelist", P["treasurelist"], "materiallist", P["materiallist"], "GachaCreateTime", DateTime.Now.ToString("s"));
        };
        m_Handlers["Gacha"] = r => Gacha(Int(r, "gachaid"), Int(r, "buytype"));
        m_Handlers["GetMaterialList"] = r => Reply("materiallist", P["materiallist"]);
        m_Handlers["SellMaterial"] = r =>
        {
            if (!Take("materiallist", Int(r, "itemid"), Int(r, "number")))
                return Error(ERROR_NOT_FOUND);
            return Reply("materiallist", P["materiallist"]);
        };
        m_Handlers["GetConsumableItemList"] = r => Reply("consumableItemList", P["consumableItemList"]);
        #endregion

        #region Buddies
        m_Handlers["GetBuddyList"] = r => Reply("buddyList", P["buddyList"]);
        m_Handlers["GetEvolveCompleteBuddy"] = r => Reply("buddyList", FinishEvolutions());
        m_Handlers["EquipBuddy"] = r => Buddy(r, b => b["eq"] = 1);
        m_Handlers["UnEquipBuddy"] = r => Buddy(r, b => b["eq"] = 0);
        m_Handlers["SetImPrinting"] = r => Buddy(r, b => { b["cu"] = r["characteruid"]; b["ci"] = r["characterid"]; b["sm"] = 1; });
        m_Handlers["UnSetImPrinting"] = r => Buddy(r, b => { b["cu"] = 0; b["ci"] = 0; b["eq"] = 0; b["sm"] = 0; });
        m_Handlers["EvolveBuddy"] = r => Buddy(r, b => { b["ev"] = 1; b["et"] = DateTime.Now.AddMinutes(Int(Row("BuddyEvolve", "BuddyEvolveStep", (int)b["el"]) ?? Object("EvolveTime", 0), "EvolveTime")).ToString("s"); });
        m_Handlers["DirectEvolveBuddy"] = r => Buddy(r, b => { b["ev"] = 0; b["el"] = (int)b["el"] + 1; });
        m_Handlers["CancelEvolveBuddy"] = r => Buddy(r, b => b["ev"] = 0);
        m_Handlers["DownEvolveBuddy"] = r => Buddy(r, b => b["el"] = Math.Max(0, (int)b["el"] - 1));
        #endregion

        #region Quests
        m_Handlers["GetQuestList"] = r => Quests();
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
            JsonData quest = Find(P[QuestList((string)r["questtype"])], "q", Int(r, "questid"));
            if (quest == null || (int)quest["r"] == 1)
                return Error(ERROR_NOT_FOUND);
            quest["r"] = 1;
            QuestReward(Int(r, "questid"));
            return Quests();
        };
        m_Handlers["UpdateEventQuest"] = r =>
        {
            foreach (JsonData update in r["quests"] ?? Array())
            {
                JsonData quest = EventQuest(Long(update, "EventUID"));
                if (quest != null)
                    quest["v"] = update["Value"];
            }
            return Reply();
        };
        m_Handlers["CompleteEventQuest"] = r =>
        {
            JsonData quest = EventQuest(long.Parse((string)r["eventuid"]));
            if (quest == null || (int)quest["r"] == 1)
                return Error(ERROR_NOT_FOUND);
            quest["r"] = 1;
            QuestReward((int)quest["q"]);
            return Reply();
        };
        #endregion

        #region Mail
        m_Handlers["GetMailList"] = r => Mails(null);
        m_Handlers["ReceiveMail"] = r =>
        {
            JsonData mail = Find(P["maillist"], "u", Long(r, "mailuid"));
            if (mail == null)
                return Error(ERROR_NOT_FOUND);
            return Mails(ReceiveMail(mail));
        };
        m_Handlers["ReceiveAllMail"] = r =>
        {
            JsonData given = null;
            while (P["maillist"].Count > 0)
                given = ReceiveMail(P["maillist"][0]);
            return Mails(given);
        };
        m_Handlers["UserSendMail"] = r =>
        {
            P["maillist"].Add(Object("u", NextUid(), "t", 0, "tx", "", "n", (string)P["nickname"], "i", Int(r, "itemid").ToString(), "c", Int(r, "value").ToString(), "l", DateTime.Now.AddDays(30).ToString("s")));
            return Reply();
        };
        m_Handlers["setMailPlatformID"] = r => Keep("mailplatformid", r["mainplatformid"]);
        #endregion

        #region Friends
        m_Handlers["GetFriendList"] = r => Friends();
        m_Handlers["LogoutFaceBook"] = r => { P["facebookid"] = ""; return Reply(); };
        m_Handlers["FacebookIdIsChanged"] = r => { P["facebookid"] = r["facebookid"]; return Reply(); };
        m_Handlers["ApplyGameFriend"] = r => { MoveFriends("recommendfriends", null, r); return Reply("recommendfriends", P["recommendfriends"]); };
        m_Handlers["AcceptGameFriend"] = r => { MoveFriends("waitingfriends", "friendlist", r); return Recommended(); };
        m_Handlers["DenyGameFriend"] = r => { MoveFriends("waitingfriends", null, r); return Recommended(); };
        m_Handlers["DeleteGameFriend"] = r =>
        {
            JsonData friend = Find(P["friendlist"], "u", Long(r, "friendid"));
            if (friend == null)
                return Error(ERROR_NOT_FOUND);
            Remove(P["friendlist"], friend);
            return Friends();
        };
        m_Handlers["GetRecommendFriendRefresh"] = r => Reply("recommendfriends", P["recommendfriends"]);
        m_Handlers["GetRecommendFriend"] = r => Recommended();
        m_Handlers["SendSocialPoint"] = r => Friends();
        m_Handlers["InviteFriend"] = r => { P["allinvitefriends"].Add((string)r["platformid"]); return Friends(); };
        m_Handlers["SendplatformFriends"] = r => Keep("platformfriends", r["platformids"]);
        m_Handlers["SendObneNixGameMessage"] = r =>
        {
            P["totalsendcount"] = (int)P["totalsendcount"] + ((string)r["platformids"]).Split(',').Length;
            return Reply("totalsendcount", P["totalsendcount"], "rankingreward", P["rankingreward"]);
        };
        m_Handlers["SetReceiveObneNixMsg"] = r => Keep("allowtoreceivekakaomsg", r["isallowtoreceive"], "allowtoreceivekakaomsg", r["isallowtoreceive"]);
        #endregion

        #region Shops
        m_Handlers["BuyShopItem"] = r => Shop(r, "consumableItemList");
        m_Handlers["BuySpecialShopItem"] = r => Shop(r, null);
        m_Handlers["BuyConsumableItem"] = r =>
        {
            int count = Math.Max(1, Int(r, "count"));
            if (!PayItem(Int(r, "itemid"), -1, count))
                return Error(ERROR_NOT_ENOUGH_PRICE);
            Give(Int(r, "itemid"), count);
            return Reply("consumableitemlist", P["consumableItemList"]);
        };
        m_Handlers["BuyMaterial"] = r =>
        {
            if (!PayItem(Int(r, "itemid"), Int(r, "pricetype"), Int(r, "number")))
                return Error(ERROR_NOT_ENOUGH_PRICE);
            Give(Int(r, "itemid"), Int(r, "number"));
            return Reply("materiallist", P["materiallist"], "consumableitemlist", P["consumableItemList"]);
        };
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
        m_Handlers["GetCashCoin"] = r => Reply("coin", P["ci"], "cash", P["cs"], "coin_pay", 0, "cash_pay", 0);
        #endregion

        #region Rankings
        m_Handlers["GetViewEpisodeRank"] = r => Reply("ranklist", Ranks(Int(r, "episodeid")), "my_rank", MyRank(Int(r, "episodeid")), "refreshtime_d", SecondsToMidnight());
        m_Handlers["GetRankingList"] = r =>
        {
            JsonData rewards = Array();
            rewards.Add(P["rankreward"]);
            return Reply("ranklist", Ranks(Int(r, "episodeid")), "my_rank", MyRank(Int(r, "episodeid")), "totalpagecount", 1, "rankreward", rewards,
                "refreshtime_d", SecondsToMidnight(), "refreshtime_w", SecondsToMidnight() + 86400 * ((7 - (int)DateTime.Now.DayOfWeek) % 7), "before_rankData", Array());
        };
        m_Handlers["GetMyRanking"] = r =>
        {
            JsonData mine = MyRank(Int(r, "episodeid"));
            return Reply("rank", mine["rank"], "score", mine["score"], "page", 1);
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
        m_Handlers["RankingReward"] = r =>
        {
            if (!P["rankreward"].ContainsKey((string)r["rewardtype"]) || (string)P["rankreward"][(string)r["rewardtype"]] == "Y")
                return Error(ERROR_NOT_FOUND);
            P["rankreward"][(string)r["rewardtype"]] = "Y";
            return Reply("rankingreward", P["rankingreward"]);
        };
        m_Handlers["GetOlympicList"] = r => Reply("rank", Array(), "mvp", Array(), "time_d", SecondsToMidnight(), "time_w", SecondsToMidnight());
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
        m_Handlers["UpdateUserData"] = r =>
        {
            P["ci"] = Long(r, "coin");
            P["cs"] = Long(r, "cash");
            P["st"] = Int(r, "stamina");
            return Reply();
        };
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
    }
}
