/*
 * Client side of the game server's HTTP API. Each public method names one server route and lists
 * its arguments as alternating names and values. Send adds this device's client id and sequence
 * number and posts everything through HttpConnector.Post. The generic argument of each Send call
 * picks the packet class the reply is read into before the callback gets it, so several routes
 * share one class, such as ITEMLIST. Nothing here waits for a reply or keeps state between
 * requests.
 */
using System.Collections;
using System.Collections.Generic;
using ElsarixFramework;
using TangentFramework.HttpNetwork;

namespace CustomNetwork
{
    /// <summary>
    /// The game's server client: each request posts its fields, with this device's client id and
    /// sequence number, to GamePath.ServerURL/request name, and answers the callback with the
    /// reply read into that request's packet class.
    /// </summary>
    public class HttpNetwork : HttpConnector
    {
        public static bool offlineMode;

        /// <summary>
        /// fields must come in name and value pairs. The loop steps by two and reads fields[i + 1],
        /// so an odd count throws IndexOutOfRangeException on the last name.
        /// </summary>
        private void Send<T>(string name, Callback callback, params object[] fields) where T : Packet, new()
        {
            Hashtable data = new Hashtable();
            // The identity fields are written before the argument pairs, so a pair with the same
            // name replaces them.
            data["clientid"] = MonoSingleton<ServerManager>.instance.clientId;
            // The sequence number is read at the moment of sending; Send never advances it.
            data["seqnum"] = MonoSingleton<ServerManager>.instance.seqNum;
            for (int i = 0; i < fields.Length; i += 2)
            {
                // Values go in as given, including lists, enums and bools; turning each into text
                // for the post is left to Post.
                data[fields[i]] = fields[i + 1];
            }
            // For example, EnterLobby posts only clientid and seqnum to ServerURL followed by
            // /EnterLobby, and its reply is read into LobbyInfo before the callback runs.
            Post<T>(MonoSingleton<ServerManager>.instance, GamePath.ServerURL + "/" + name, data, callback);
        }

        #region Login
        /// <summary>
        /// For example, ConnectInit(2, h) sends clientid, seqnum, markettype 2 and hash h to the
        /// ConnectInit route: four fields in all.
        /// </summary>
        public void ConnectInit(int marketType, string hash, Callback callback)
        {
            Send<ConnectInitInfo>("ConnectInit", callback, "markettype", marketType, "hash", hash);
        }

        /// <summary>
        /// CheckLogin, LoginWithObnenix and SelectPlatformAccount all read their reply into
        /// LoginInfo, so one callback type serves the three login paths.
        /// </summary>
        public void CheckLogin(string platformId, int marketType, string pushId, int pushOn, string nickname, Callback callback)
        {
            Send<LoginInfo>("CheckLogin", callback, "platformid", platformId, "markettype", marketType, "pushid", pushId, "pushon", pushOn, "nickname", nickname);
        }

        public void LoginWithObnenix(string obnenixUserId, string obnenixAccessToken, int marketType, string pushId, int pushOn, string nickname, Callback callback)
        {
            Send<LoginInfo>("LoginWithObnenix", callback, "obnenixuserid", obnenixUserId, "obnenixaccesstoken", obnenixAccessToken, "markettype", marketType, "pushid", pushId, "pushon", pushOn, "nickname", nickname);
        }

        public void SelectPlatformAccount(string clientId, string mainPlatformId, string newClientId, Callback callback)
        {
            // The clientId given here replaces the device's own clientid in the post, because Send
            // writes the argument pairs after its identity fields.
            Send<LoginInfo>("SelectPlatformAccount", callback, "clientid", clientId, "mainplatformid", mainPlatformId, "newclientid", newClientId);
        }

        public void EnterLobby(Callback callback)
        {
            Send<LobbyInfo>("EnterLobby", callback);
        }

        public void CheckUserCode(Callback callback)
        {
            Send<CommonPacket>("CheckUserCode", callback);
        }

        public void DeleteOldAccountForUnitTesting(Callback callback)
        {
            Send<CommonPacket>("DeleteOldAccountForUnitTesting", callback);
        }
        #endregion

        #region Game
        public void GameStart(int gameMode, int episodeId, int characterId, List<OngoingGameData.ItemInfo> useItems, Callback callback)
        {
            Send<GAMESTART>("GameStart", callback, "gamemode", gameMode, "episodeid", episodeId, "characterid", characterId, "useitems", useItems);
        }

        /// <summary>
        /// Friends and the equipped treasures' ids, levels, evolves and slots arrive as strings the
        /// caller has already joined, while the two item lists are posted as list objects. That
        /// makes 21 name and value pairs, plus the two identity fields.
        /// </summary>
        public void GameResult(long playCode, string dbDateName, long score, long coin, string chooseCharacter, string relayingCharacter, string relayBuddy, List<OngoingGameData.ItemInfo> useItems, List<OngoingGameData.ItemInfo> resultItems, int useRandomItem, int playerExp, int characterExp, int episodeId, string friends, int distance, string equipTreasures, string treasureLevels, string treasureEvolves, string treasureSlots, int playerLevel, float playTime, Callback callback)
        {
            Send<GAMERESULT>("GameResult", callback, "playcode", playCode, "dbdatename", dbDateName, "score", score, "coin", coin, "choosecharacter", chooseCharacter, "relayingcharacter", relayingCharacter, "relaybuddy", relayBuddy, "useitems", useItems, "resultitems", resultItems, "userandomitem", useRandomItem, "playerexp", playerExp, "characterexp", characterExp, "episodeid", episodeId, "friends", friends, "distance", distance, "equiptreasures", equipTreasures, "treasurelevels", treasureLevels, "treasureevolves", treasureEvolves, "treasureslots", treasureSlots, "playerlevel", playerLevel, "playtime", playTime);
        }

        public void InGameRevival(int reviveCount, Callback callback)
        {
            Send<InGameRevivalPacket>("InGameRevival", callback, "revivecount", reviveCount);
        }

        public void GetMyEpisodeBestScore(Callback callback)
        {
            Send<EpisodeBestScore>("GetMyEpisodeBestScore", callback);
        }

        public void GetAccumulatedScoreReward(int episodeId, Callback callback)
        {
            Send<CommonPacket>("GetAccumulatedScoreReward", callback, "episodeid", episodeId);
        }
        #endregion

        #region Characters
        public void GetCharacterList(Callback callback)
        {
            Send<ITEMLIST>("GetCharacterList", callback);
        }

        public void GetCharacterSkillList(Callback callback)
        {
            Send<ITEMLIST>("GetCharacterSkillList", callback);
        }

        public void ChoiceCharacter(long characterUid, int characterId, string relayCharacterIds, int isBMOMap, Callback callback)
        {
            // isBMOMap travels as an int here, though the stream interface takes a Boolean.
            Send<ChoiceCharacterInfo>("ChoiceCharacter", callback, "characteruid", characterUid, "characterid", characterId, "relaycharacterids", relayCharacterIds, "isbmomap", isBMOMap);
        }

        public void CharacterBreakLimit(long characterUid, int characterId, Callback callback)
        {
            // CharacterBreakLimit and EvolveCharacter answer with ITEMLIST, the same class as the
            // list requests. UpGradeCharacter, BuyCharacter and EnhanceCharacterSkill answer with
            // CharacterDataInfo.
            Send<ITEMLIST>("CharacterBreakLimit", callback, "characteruid", characterUid, "characterid", characterId);
        }

        public void UpGradeCharacter(long characterUid, Callback callback)
        {
            Send<CharacterDataInfo>("UpGradeCharacter", callback, "characteruid", characterUid);
        }

        public void BuyCharacter(int characterId, int priceType, Callback callback)
        {
            Send<CharacterDataInfo>("BuyCharacter", callback, "characterid", characterId, "pricetype", priceType);
        }

        public void EvolveCharacter(long characterUid, int priceType, Callback callback)
        {
            Send<ITEMLIST>("EvolveCharacter", callback, "characteruid", characterUid, "pricetype", priceType);
        }

        public void EnhanceCharacterSkill(long characterUid, int skillAbilityId, int priceType, Callback callback)
        {
            Send<CharacterDataInfo>("EnhanceCharacterSkill", callback, "characteruid", characterUid, "skillabilityid", skillAbilityId, "pricetype", priceType);
        }

        public void UseCharacterExpItem(long characterUid, int itemId, long expItemUid, int useCount, Callback callback)
        {
            Send<UseCharacterExpItemInfo>("UseCharacterExpItem", callback, "characteruid", characterUid, "itemid", itemId, "expitemuid", expItemUid, "usecount", useCount);
        }

        public void GetAllPieceOfCharacter100(Callback callback)
        {
            Send<CommonPacket>("GetAllPieceOfCharacter100", callback);
        }
        #endregion

        #region Treasures and items
        public void GetTreasureList(Callback callback)
        {
            Send<ITEMLIST>("GetTreasureList", callback);
        }

        public void GetAllTreasure(Callback callback)
        {
            Send<CommonPacket>("GetAllTreasure", callback);
        }

        public void SellTreasure(long uid, int itemId, Callback callback)
        {
            Send<ITEMLIST>("SellTreasure", callback, "uid", uid, "itemid", itemId);
        }

        public void PutOnTreasure(long treasureUid, int slotNumber, Callback callback)
        {
            Send<ITEMLIST>("PutOnTreasure", callback, "treasureuid", treasureUid, "slotnumber", slotNumber);
        }

        public void TakeOffTreasure(long treasureUid, Callback callback)
        {
            Send<ITEMLIST>("TakeOffTreasure", callback, "treasureuid", treasureUid);
        }

        public void ExtendTreasureInven(int priceType, Callback callback)
        {
            // Inventory extension, slot extension and BuyRunnerTreasureSlot below all read their
            // reply into ExtendInven.
            Send<ExtendInven>("ExtendTreasureInven", callback, "pricetype", priceType);
        }

        public void ExtendTreasureSlot(int priceType, Callback callback)
        {
            Send<ExtendInven>("ExtendTreasureSlot", callback, "pricetype", priceType);
        }

        public void BuyRunnerTreasureSlot(Callback callback)
        {
            Send<ExtendInven>("BuyRunnerTreasureSlot", callback);
        }

        public void EnhanceTreasure(long treasureUid, int priceType, Callback callback)
        {
            Send<UpgradeTreasure>("EnhanceTreasure", callback, "treasureuid", treasureUid, "pricetype", priceType);
        }

        public void EvolveTreasure(long treasureUid, int priceType, int priceValue, Callback callback)
        {
            Send<ITEMLIST>("EvolveTreasure", callback, "treasureuid", treasureUid, "pricetype", priceType, "pricevalue", priceValue);
        }

        /// <summary>
        /// Takes the uids and counts as two strings the caller has joined, whereas the stream
        /// interface receives a list of UserItem.
        /// </summary>
        public void Extract(string itemUids, string itemCounts, Callback callback)
        {
            Send<ExtractTreasureData>("Extract", callback, "itemuids", itemUids, "itemcounts", itemCounts);
        }

        public void Gacha(int gachaId, int buyType, Callback callback)
        {
            // Reads its reply into the same class as Extract, ExtractTreasureData.
            Send<ExtractTreasureData>("Gacha", callback, "gachaid", gachaId, "buytype", buyType);
        }

        public void GetMaterialList(Callback callback)
        {
            Send<MaterialList>("GetMaterialList", callback);
        }

        public void SellMaterial(int itemId, int number, Callback callback)
        {
            Send<MaterialList>("SellMaterial", callback, "itemid", itemId, "number", number);
        }

        public void GetConsumableItemList(Callback callback)
        {
            Send<ConsumableItemList>("GetConsumableItemList", callback);
        }
        #endregion

        #region Buddies
        public void GetBuddyList(Callback callback)
        {
            Send<BuddyList>("GetBuddyList", callback);
        }

        public void GetEvolveCompleteBuddy(Callback callback)
        {
            Send<BuddyList>("GetEvolveCompleteBuddy", callback);
        }

        public void EquipBuddy(long characterUid, long buddyUid, Callback callback)
        {
            Send<BuddyBehaviorinfo>("EquipBuddy", callback, "characteruid", characterUid, "buddyuid", buddyUid);
        }

        public void UnEquipBuddy(long characterUid, long buddyUid, Callback callback)
        {
            Send<BuddyBehaviorinfo>("UnEquipBuddy", callback, "characteruid", characterUid, "buddyuid", buddyUid);
        }

        public void SetImPrinting(long characterUid, int characterId, long buddyUid, Callback callback)
        {
            // SetImPrinting reads its reply into BuddyEvolveInfo, like the evolve requests, while
            // UnSetImPrinting uses BuddyBehaviorinfo, like the equip requests.
            Send<BuddyEvolveInfo>("SetImPrinting", callback, "characteruid", characterUid, "characterid", characterId, "buddyuid", buddyUid);
        }

        public void UnSetImPrinting(long characterUid, int characterId, long buddyUid, Callback callback)
        {
            Send<BuddyBehaviorinfo>("UnSetImPrinting", callback, "characteruid", characterUid, "characterid", characterId, "buddyuid", buddyUid);
        }

        public void EvolveBuddy(long buddyUid, Callback callback)
        {
            Send<BuddyEvolveInfo>("EvolveBuddy", callback, "buddyuid", buddyUid);
        }

        public void DownEvolveBuddy(long buddyUid, Callback callback)
        {
            Send<BuddyEvolveInfo>("DownEvolveBuddy", callback, "buddyuid", buddyUid);
        }

        public void CancelEvolveBuddy(long buddyUid, Callback callback)
        {
            Send<BuddyEvolveInfo>("CancelEvolveBuddy", callback, "buddyuid", buddyUid);
        }

        public void DirectEvolveBuddy(long buddyUid, Callback callback)
        {
            Send<BuddyEvolveInfo>("DirectEvolveBuddy", callback, "buddyuid", buddyUid);
        }
        #endregion

        #region Quests
        public void GetQuestList(Callback callback)
        {
            Send<QUESTINFO>("GetQuestList", callback);
        }

        public void UpdateQuest(List<UpdateQuestinfo> quests, Callback callback)
        {
            // UpdateQuest and UpdateEventQuest post lists of UpdateQuestinfo and
            // UpdateQuestEventInfo as given. The stream interface takes UserBehavior lists, so
            // converting them falls to the caller.
            Send<QUESTINFO>("UpdateQuest", callback, "quests", quests);
        }

        public void CompleteQuest(string questType, int questId, Callback callback)
        {
            Send<QUESTINFO>("CompleteQuest", callback, "questtype", questType, "questid", questId);
        }

        public void UpdateEventQuest(List<UpdateQuestEventInfo> quests, Callback callback)
        {
            Send<CommonPacket>("UpdateEventQuest", callback, "quests", quests);
        }

        public void CompleteEventQuest(string eventUid, Callback callback)
        {
            Send<CommonPacket>("CompleteEventQuest", callback, "eventuid", eventUid);
        }
        #endregion

        #region Mail
        public void GetMailList(Callback callback)
        {
            Send<MailList>("GetMailList", callback);
        }

        public void ReceiveMail(long mailUid, Callback callback)
        {
            Send<MailList>("ReceiveMail", callback, "mailuid", mailUid);
        }

        public void ReceiveAllMail(Callback callback)
        {
            Send<MailList>("ReceiveAllMail", callback);
        }

        public void UserSendMail(int itemId, int value, Callback callback)
        {
            Send<CommonPacket>("UserSendMail", callback, "itemid", itemId, "value", value);
        }

        /// <summary>
        /// The route starts with a lower-case s and is posted exactly as written, so changing the
        /// string changes the URL.
        /// </summary>
        public void setMailPlatformID(string mainPlatformId, Callback callback)
        {
            Send<CommonPacket>("setMailPlatformID", callback, "mainplatformid", mainPlatformId);
        }
        #endregion

        #region Friends
        public void GetFriendList(int page, Callback callback)
        {
            Send<FriendList>("GetFriendList", callback, "page", page);
        }

        public void LogoutFaceBook(Callback callback)
        {
            Send<CommonPacket>("LogoutFaceBook", callback);
        }

        public void FacebookIdIsChanged(string facebookId, Callback callback)
        {
            Send<CommonPacket>("FacebookIdIsChanged", callback, "facebookid", facebookId);
        }

        /// <summary>
        /// Friends come as one string built by the caller. ApplyGameFriend's reply is read as
        /// RecommendFriendRefresh, while AcceptGameFriend and DenyGameFriend read theirs as
        /// RecommendFriendList.
        /// </summary>
        public void ApplyGameFriend(string friends, Callback callback)
        {
            Send<RecommendFriendRefresh>("ApplyGameFriend", callback, "friends", friends);
        }

        public void AcceptGameFriend(string friends, Callback callback)
        {
            Send<RecommendFriendList>("AcceptGameFriend", callback, "friends", friends);
        }

        public void DenyGameFriend(string friends, Callback callback)
        {
            Send<RecommendFriendList>("DenyGameFriend", callback, "friends", friends);
        }

        public void DeleteGameFriend(long friendId, Callback callback)
        {
            Send<FriendList>("DeleteGameFriend", callback, "friendid", friendId);
        }

        public void GetRecommendFriendRefresh(Callback callback)
        {
            Send<RecommendFriendRefresh>("GetRecommendFriendRefresh", callback);
        }

        public void GetRecommendFriend(Callback callback)
        {
            Send<RecommendFriendList>("GetRecommendFriend", callback);
        }

        /// <summary>
        /// Posts the game friends and platform friends strings together with the page number; the
        /// reply is a FriendList.
        /// </summary>
        public void SendSocialPoint(int page, string friends, string platformFriends, Callback callback)
        {
            Send<FriendList>("SendSocialPoint", callback, "page", page, "friends", friends, "platformfriends", platformFriends);
        }

        public void InviteFriend(string platformId, Callback callback)
        {
            Send<FriendList>("InviteFriend", callback, "platformid", platformId);
        }

        /// <summary>
        /// Here the callback is not the last parameter: platformType follows it and is posted as
        /// platformtype.
        /// </summary>
        public void SendplatformFriends(string platformIds, Callback callback, int platformType)
        {
            Send<CommonPacket>("SendplatformFriends", callback, "platformids", platformIds, "platformtype", platformType);
        }

        public void SendObneNixGameMessage(string platformIds, Callback callback)
        {
            Send<ObnenixMessageData>("SendObneNixGameMessage", callback, "platformids", platformIds);
        }

        public void SetReceiveObneNixMsg(int isAllowToReceive, Callback callback)
        {
            Send<ToReceiveObneNixMagInfo>("SetReceiveObneNixMsg", callback, "isallowtoreceive", isAllowToReceive);
        }
        #endregion

        #region Shops
        public void BuyShopItem(int shopId, Callback callback)
        {
            Send<BuyShopInfo>("BuyShopItem", callback, "shopid", shopId);
        }

        public void BuySpecialShopItem(int specialShopId, Callback callback)
        {
            Send<BuySpecialShopInfo>("BuySpecialShopItem", callback, "specialshopid", specialShopId);
        }

        public void BuyConsumableItem(int itemId, int randomBuyCount, int count, Callback callback)
        {
            Send<BuyItemInfo>("BuyConsumableItem", callback, "itemid", itemId, "randombuycount", randomBuyCount, "count", count);
        }

        public void BuyMaterial(int itemId, int number, int priceType, Callback callback)
        {
            Send<BuyMaterialInfo>("BuyMaterial", callback, "itemid", itemId, "number", number, "pricetype", priceType);
        }

        public void MedalStore(Callback callback)
        {
            Send<MedalShopItemData>("MedalStore", callback);
        }

        public void MedalShopItemRefresh(Callback callback)
        {
            Send<MedalShopItemData>("MedalShopItemRefresh", callback);
        }

        public void BuyMedalShop(int medalShopId, Callback callback)
        {
            Send<MedalShopBuyInfo>("BuyMedalShop", callback, "medalshopid", medalShopId);
        }

        /// <summary>
        /// The offlineMode parameter hides the static field of the same name, so the value posted
        /// is always the caller's argument.
        /// </summary>
        public void BuyPurchaseItem(string orderId, string productId, string purchaseToken, string transactionId, string signature, string receipt, int marketType, int passBuy, bool offlineMode, Callback callback)
        {
            Send<IAPInfo>("BuyPurchaseItem", callback, "orderid", orderId, "productid", productId, "purchasetoken", purchaseToken, "transactionid", transactionId, "signature", signature, "receipt", receipt, "markettype", marketType, "passbuy", passBuy, "offlinemode", offlineMode);
        }

        /// <summary>
        /// The route string ButDiaPackage is posted as written, so renaming it to match the stream
        /// interface's BuyDiaPackage would change the URL.
        /// </summary>
        public void ButDiaPackage(int packageId, Callback callback)
        {
            Send<CommonPacket>("ButDiaPackage", callback, "packageid", packageId);
        }

        public void UseCoupon(string couponCode, Callback callback)
        {
            Send<CommonPacket>("UseCoupon", callback, "couponcode", couponCode);
        }

        public void GetCashCoin(Callback callback)
        {
            Send<CashCoinInfo>("GetCashCoin", callback);
        }
        #endregion

        #region Rankings
        public void GetViewEpisodeRank(int episodeId, Callback callback)
        {
            Send<EpisodeRankData>("GetViewEpisodeRank", callback, "episodeid", episodeId);
        }

        public void GetMyRanking(int episodeId, int weekly, string friends, Callback callback)
        {
            Send<MyRankData>("GetMyRanking", callback, "episodeid", episodeId, "weekly", weekly, "friends", friends);
        }

        public void GetRankRewardCheck(Callback callback)
        {
            Send<RankRewardCheack>("GetRankRewardCheck", callback);
        }

        public void GetMyRankingRewardAll(string friends, Callback callback)
        {
            Send<RankingRewardAllData>("GetMyRankingRewardAll", callback, "friends", friends);
        }

        public void SendRankingRewardAll(Callback callback)
        {
            Send<CommonPacket>("SendRankingRewardAll", callback);
        }

        public void GetRankingList(int page, int episodeId, RankingTableMgr.RankingRewardType type, bool friend, Callback callback)
        {
            // type is posted as the enum value itself and friend as a bool; the reply is read into
            // RankData.
            Send<RankData>("GetRankingList", callback, "page", page, "episodeid", episodeId, "type", type, "friend", friend);
        }

        public void RankingReward(string rank, int episodeId, string rewardType, RankingTableMgr.RankingRewardType type, Callback callback)
        {
            // The reply is read into RankRweard, and rank and rewardType are passed as strings.
            Send<RankRweard>("RankingReward", callback, "rank", rank, "episodeid", episodeId, "rewardtype", rewardType, "type", type);
        }

        public void GetOlympicList(RankingTableMgr.RankingRewardType type, Callback callback)
        {
            Send<OlympicInfo>("GetOlympicList", callback, "type", type);
        }
        #endregion

        #region Player
        public void SetPushID(string pushId, Callback callback)
        {
            Send<PushIdInfo>("SetPushID", callback, "pushid", pushId);
        }

        public void SetEventPush(int onoff, Callback callback)
        {
            Send<CommonPacket>("SetEventPush", callback, "onoff", onoff);
        }

        public void SetNickName(string nickname, int sendType, Callback callback)
        {
            Send<ChangeNickNameData>("SetNickName", callback, "nickname", nickname, "sendtype", sendType);
        }

        public void AgeChange(int age, Callback callback)
        {
            Send<CommonPacket>("AgeChange", callback, "age", age);
        }

        public void UserSecession(int isSecession, Callback callback)
        {
            Send<PlayerDelayQueue>("UserSecession", callback, "issecession", isSecession);
        }

        public void UpdateUserData(long coin, int cash, int stamina, Callback callback)
        {
            // coin is a long while cash and stamina are ints; all three are posted as given, with
            // no range check here.
            Send<CommonPacket>("UpdateUserData", callback, "coin", coin, "cash", cash, "stamina", stamina);
        }

        public void AdStart(int type, Callback callback)
        {
            Send<AdInfo>("AdStart", callback, "type", type);
        }

        /// <summary>
        /// Takes a uid string along with the same type number as AdStart, and reads its reply as a
        /// CommonPacket.
        /// </summary>
        public void AdEnd(string uid, int type, Callback callback)
        {
            Send<CommonPacket>("AdEnd", callback, "uid", uid, "type", type);
        }
        #endregion
    }
}
