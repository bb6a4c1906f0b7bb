/*
 * Forwards every player-data request to the current AbstractPlayerDataStream and passes the
 * caller's OnResult through unchanged, so the stream decides when and how the result is reported.
 * CreatePlayerDataSteam chooses the stream once and keeps it in m_Stream. Every forwarding method
 * reads that field, so that call must come first. Apart from that choice and NetworkErrorMsg,
 * which shows failures to the player, the class holds no state and checks no arguments.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ElsarixFramework;
using CustomNetwork;
using OnResult = AbstractPlayerDataStream.OnResult;

/// <summary>
/// The one door for every request about the player's data: the stages and managers call it, and
/// it hands each request to the stream made by CreatePlayerDataSteam (Server_PlayerDataStream when
/// online, Local_PlayerDataStream offline), which writes the reply into PlayerData.
/// </summary>
public class PlayerDataMgr : MonoSingleton<PlayerDataMgr>
{
    /// <summary>
    /// Null until CreatePlayerDataSteam runs. Any forwarding method called before then throws a
    /// NullReferenceException when it uses this field.
    /// </summary>
    AbstractPlayerDataStream m_Stream;
    /// <summary>
    /// Set in the same call as m_Stream, so it always matches the kind of stream in use; before the
    /// first call it reads false.
    /// </summary>
    bool m_OnlineMode;

    public bool OnlineMode
    {
        get { return m_OnlineMode; }
    }

    /// <summary>
    /// Online play talks to the game server; offline play (trial mode) keeps the player's record on
    /// the device.
    /// </summary>
    public void CreatePlayerDataSteam(bool online)
    {
        m_OnlineMode = online;
        // The cast on the first branch gives both branches of the conditional a common type.
        // Calling this again replaces the stream object, and later requests go to the new one.
        m_Stream = online ? (AbstractPlayerDataStream)new Server_PlayerDataStream() : new Local_PlayerDataStream();
    }

    /// <summary>
    /// A failed request: the player is told, and the caller gets the failure.
    /// </summary>
    public void NetworkErrorMsg(GameErrorCode errorCode, OnResult resultFunc)
    {
        // The code is logged before any popup work, so the warning is written even if opening the
        // popup throws.
        CLog.LogWarning("PlayerDataMgr.NetworkErrorMsg / " + errorCode);
        // Only ERROR_NETWORK gets the prepared connection message. Any other code is shown by its
        // numeric value, so an enum member whose value is 17 displays as "Error_Code : 17".
        string text = (errorCode == GameErrorCode.ERROR_NETWORK) ? GameDefine.PopupErrorTextWhenTryToConnectServer : string.Format("Error_Code : {0}", (int)errorCode);
        // The popup's single button has a callback that does nothing, so closing it triggers
        // nothing. The caller learns of the failure only through resultFunc below.
        MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", text), (string str) => { }, false);

        // A null callback is allowed. Otherwise the callback gets a null payload and false, so
        // callbacks must check the flag before touching the result.
        if (resultFunc != null)
            resultFunc(null, false);
    }

    #region Login
    /// <summary>
    /// Like every request method below, this hands its arguments to the current stream and returns
    /// at once. Whether resultFunc runs later or right away depends on the stream.
    /// </summary>
    public void ConnectInit(string hash, OnResult resultFunc)
    {
        m_Stream.ConnectInit(hash, resultFunc);
    }

    public void CheckLogin(string platformId, OnResult resultFunc)
    {
        m_Stream.CheckLogin(platformId, resultFunc);
    }

    public void LoginWithObnenix(string obnenixUserId, string obnenixAccessToken, OnResult resultFunc)
    {
        m_Stream.LoginWithObnenix(obnenixUserId, obnenixAccessToken, resultFunc);
    }

    public void EnterLobby(OnResult resultFunc)
    {
        m_Stream.EnterLobby(resultFunc);
    }

    public void LogoutFaceBook(OnResult resultFunc)
    {
        m_Stream.LogoutFaceBook(resultFunc);
    }

    public void SetEventPush(int onoff, OnResult resultFunc)
    {
        m_Stream.SetEventPush(onoff, resultFunc);
    }

    public void UserSecession(int isSecession, OnResult resultFunc)
    {
        m_Stream.UserSecession(isSecession, resultFunc);
    }

    public void SetNickName(string nickname, int sendType, OnResult resultFunc)
    {
        m_Stream.SetNickName(nickname, sendType, resultFunc);
    }

    public void UseCoupon(string couponcode, OnResult resultFunc)
    {
        m_Stream.UseCoupon(couponcode, resultFunc);
    }

    public void AgeChange(int age, OnResult resultFunc)
    {
        m_Stream.AgeChange(age, resultFunc);
    }

    public void GetCashCoin(OnResult resultFunc)
    {
        m_Stream.GetCashCoin(resultFunc);
    }

    public void SetPushID(string pushid, OnResult resultFunc)
    {
        m_Stream.SetPushID(pushid, resultFunc);
    }

    public void AdStart(int type, OnResult resultFunc)
    {
        m_Stream.AdStart(type, resultFunc);
    }

    /// <summary>
    /// The uid here is a string, unlike the Int64 identifiers used elsewhere, and it is passed on
    /// without conversion.
    /// </summary>
    public void AdEnd(string uid, int type, OnResult resultFunc)
    {
        m_Stream.AdEnd(uid, type, resultFunc);
    }
    #endregion

    #region Game
    /// <summary>
    /// The useitems list object itself is handed to the stream; this method makes no copy of it.
    /// </summary>
    public void GameStart(int gameMode, int episodeID, int characterID, List<OngoingGameData.ItemInfo> useitems, OnResult resultFunc)
    {
        m_Stream.GameStart(gameMode, episodeID, characterID, useitems, resultFunc);
    }

    /// <summary>
    /// The order here must match the stream's GameResult exactly. playerExp, characterExp,
    /// episodeId and distance are all int, and so are userandomitem and the ids, so a swapped pair
    /// would still compile.
    /// </summary>
    public void GameResult(long playerCode, string dbDateName, float playtime, Int64 score, Int64 coin, string chooseCharacter, string relayingCharacter, string relayBuddy, List<OngoingGameData.ItemInfo> useItems, List<OngoingGameData.ItemInfo> resultItems,
                        int userandomitem, int playerExp, int characterExp, int episodeId, List<PlayerData.UserFriend> friendusers, int distance, OnResult resultFunc)
    {
        m_Stream.GameResult(playerCode, dbDateName, playtime, score, coin, chooseCharacter, relayingCharacter, relayBuddy, useItems, resultItems, userandomitem, playerExp, characterExp, episodeId, friendusers, distance, resultFunc);
    }

    public void InGameRevival(int reviveCount, OnResult resultFunc)
    {
        m_Stream.InGameRevival(reviveCount, resultFunc);
    }

    public void GetAccumulatedScoreReward(int episodeId, OnResult resultFunc)
    {
        m_Stream.GetAccumulatedScoreReward(episodeId, resultFunc);
    }

    public void GetMyEpisodeBestScore(OnResult resultFunc)
    {
        m_Stream.GetMyEpisodeBestScore(resultFunc);
    }
    #endregion

    #region Characters
    public void GetCharacterList(OnResult resultFunc)
    {
        m_Stream.GetCharacterList(resultFunc);
    }

    /// <summary>
    /// Takes the whole character but sends only its UID and ItemId. A null item throws a
    /// NullReferenceException here, before the stream is reached.
    /// </summary>
    public void ChoiceCharacter(PlayerData.UserCharacterItem item, string relayCharacterID, Boolean isBMOMap, OnResult resultFunc)
    {
        m_Stream.ChoiceCharacter(item.UID, item.ItemId, relayCharacterID, isBMOMap, resultFunc);
    }

    public void BuyCharacter(int characterID, int priceType, OnResult resultFunc)
    {
        m_Stream.BuyCharacter(characterID, priceType, resultFunc);
    }

    /// <summary>
    /// Unlike EvolveCharacter and EnhanceCharacterSkill, this takes the raw UID, so a caller
    /// holding a UserItem passes its UID itself.
    /// </summary>
    public void UpGradeCharacter(Int64 characterUID, OnResult resultFunc)
    {
        m_Stream.UpGradeCharacter(characterUID, resultFunc);
    }

    /// <summary>
    /// Only character.UID is read, here and in EnhanceCharacterSkill, so a null character throws
    /// before anything is forwarded.
    /// </summary>
    public void EvolveCharacter(PlayerData.UserItem character, int priceType, OnResult resultFunc)
    {
        m_Stream.EvolveCharacter(character.UID, priceType, resultFunc);
    }

    public void EnhanceCharacterSkill(PlayerData.UserItem character, int skillAbilityid, int priceType, OnResult resultFunc)
    {
        m_Stream.EnhanceCharacterSkill(character.UID, skillAbilityid, priceType, resultFunc);
    }
    #endregion

    #region Treasures, items and buddies
    public void GetTreasureList(OnResult resultFunc)
    {
        m_Stream.GetTreasureList(resultFunc);
    }

    public void PutOnTreasure(Int64 treasureUID, int slotNumber, OnResult resultFunc)
    {
        m_Stream.PutOnTreasure(treasureUID, slotNumber, resultFunc);
    }

    public void TakeOffTreasure(Int64 treasureUID, OnResult resultFunc)
    {
        m_Stream.TakeOffTreasure(treasureUID, resultFunc);
    }

    public void ExtendTreasureSlot(int priceType, OnResult resultFunc)
    {
        m_Stream.ExtendTreasureSlot(priceType, resultFunc);
    }

    public void ExtendTreasureInven(int priceType, OnResult resultFunc)
    {
        m_Stream.ExtendTreasureInven(priceType, resultFunc);
    }

    public void SellTreasure(Int64 treasureUID, int itemId, OnResult resultFunc)
    {
        m_Stream.SellTreasure(treasureUID, itemId, resultFunc);
    }

    public void BuyRunnerTreasureSlot(OnResult resultFunc)
    {
        m_Stream.BuyRunnerTreasureSlot(resultFunc);
    }

    /// <summary>
    /// Forwards to the stream's EvolveTreasure. This is the only upgrade request here that sends a
    /// priceValue alongside the priceType.
    /// </summary>
    public void EvoloveTreasure(Int64 treasureUID, int priceType, int priceValue, OnResult resultFunc)
    {
        m_Stream.EvolveTreasure(treasureUID, priceType, priceValue, resultFunc);
    }

    public void EnhanceTreasure(Int64 treasureUID, int priceType, OnResult resultFunc)
    {
        m_Stream.EnhanceTreasure(treasureUID, priceType, resultFunc);
    }

    public void BuyMaterial(int buyItemId, int buyNumber, int priceType, OnResult resultFunc)
    {
        m_Stream.BuyMaterial(buyItemId, buyNumber, priceType, resultFunc);
    }

    /// <summary>
    /// The list is forwarded as it is; an empty list is not caught here.
    /// </summary>
    public void Extract(List<PlayerData.UserItem> items, OnResult resultFunc)
    {
        m_Stream.Extract(items, resultFunc);
    }

    public void GetMaterialList(OnResult resultFunc)
    {
        m_Stream.GetMaterialList(resultFunc);
    }

    public void GetConsumableItemList(OnResult resultFunc)
    {
        m_Stream.GetConsumableItemList(resultFunc);
    }

    public void GetBuddyList(OnResult resultFunc)
    {
        m_Stream.GetBuddyList(resultFunc);
    }

    /// <summary>
    /// charUID and buddyUID are both Int64 and sit side by side, so swapping them compiles. The
    /// order is character first, then buddy, in both EquipBuddy and UnEquipBuddy.
    /// </summary>
    public void EquipBuddy(Int64 charUID, Int64 buddyUID, OnResult resultFunc)
    {
        m_Stream.EquipBuddy(charUID, buddyUID, resultFunc);
    }

    public void UnEquipBuddy(Int64 charUID, Int64 buddyUID, OnResult resultFunc)
    {
        m_Stream.UnEquipBuddy(charUID, buddyUID, resultFunc);
    }

    /// <summary>
    /// Imprinting calls carry the character's CharID as well as its UID, unlike EquipBuddy.
    /// </summary>
    public void SetImPrinting(Int64 charUID, int CharID, Int64 buddyUID, OnResult resultFunc)
    {
        m_Stream.SetImPrinting(charUID, CharID, buddyUID, resultFunc);
    }

    public void UnSetImPrinting(Int64 charUID, int CharID, Int64 buddyUID, OnResult resultFunc)
    {
        m_Stream.UnSetImPrinting(charUID, CharID, buddyUID, resultFunc);
    }

    public void EvolveBuddy(Int64 buddyUID, OnResult resultFunc)
    {
        m_Stream.EvolveBuddy(buddyUID, resultFunc);
    }

    public void DirectEvolveBuddy(Int64 buddyUID, OnResult resultFunc)
    {
        m_Stream.DirectEvolveBuddy(buddyUID, resultFunc);
    }

    public void CancelEvolveBuddy(Int64 buddyUID, OnResult resultFunc)
    {
        m_Stream.CancelEvolveBuddy(buddyUID, resultFunc);
    }

    public void DownEvolveBuddy(Int64 buddyUID, OnResult resultFunc)
    {
        m_Stream.DownEvolveBuddy(buddyUID, resultFunc);
    }
    #endregion

    #region Quests and mail
    public void GetQuestList(OnResult resultFunc)
    {
        m_Stream.GetQuestList(resultFunc);
    }

    /// <summary>
    /// IsActiveLoading defaults to true and is passed after the callback, unchanged.
    /// UpdateEventQuest has no such option.
    /// </summary>
    public void UpdateQuest(List<UserBehavior> updatequestList, OnResult resultFunc, bool IsActiveLoading = true)
    {
        m_Stream.UpdateQuest(updatequestList, resultFunc, IsActiveLoading);
    }

    public void CompleteQuest(string questType, int questId, OnResult resultFunc)
    {
        m_Stream.CompleteQuest(questType, questId, resultFunc);
    }

    public void UpdateEventQuest(List<UserBehavior> updatequestList, OnResult resultFunc)
    {
        m_Stream.UpdateEventQuest(updatequestList, resultFunc);
    }

    /// <summary>
    /// Event quests are named by a string eventUID, while CompleteQuest takes a quest type string
    /// plus an int id.
    /// </summary>
    public void CompleteEventQuest(string eventUID, OnResult resultFunc)
    {
        m_Stream.CompleteEventQuest(eventUID, resultFunc);
    }

    public void ReceiveMail(Int64 messageUID, OnResult resultFunc)
    {
        m_Stream.ReceiveMail(messageUID, resultFunc);
    }

    public void ReceiveAllMail(OnResult resultFunc)
    {
        m_Stream.ReceiveAllMail(resultFunc);
    }

    public void GetMailList(OnResult resultFunc)
    {
        m_Stream.GetMailList(resultFunc);
    }
    #endregion

    #region Friends and rankings
    /// <summary>
    /// The callback comes before page here, but the stream receives page first.
    /// </summary>
    public void GetFriendList(OnResult resultFunc, int page)
    {
        m_Stream.GetFriendList(page, resultFunc);
    }

    public void ApplyGameFriend(List<PlayerData.UserFriend> applyFriendlist, OnResult resultFunc)
    {
        m_Stream.ApplyGameFriend(applyFriendlist, resultFunc);
    }

    public void AcceptGameFriend(List<PlayerData.UserFriend> acceptFriendlist, OnResult resultFunc)
    {
        m_Stream.AcceptGameFriend(acceptFriendlist, resultFunc);
    }

    public void DenyGameFriend(List<PlayerData.UserFriend> denyfriendlist, OnResult resultFunc)
    {
        m_Stream.DenyGameFriend(denyfriendlist, resultFunc);
    }

    public void DeleteGameFriend(Int64 deleteFriendId, OnResult resultFunc)
    {
        m_Stream.DeleteGameFriend(deleteFriendId, resultFunc);
    }

    public void GetRecommendFriend(OnResult resultFunc)
    {
        m_Stream.GetRecommendFriend(resultFunc);
    }

    public void GetRecommendFriendListRefresh(OnResult resultFunc)
    {
        m_Stream.GetRecommendFriendListRefresh(resultFunc);
    }

    public void SendSocialPoint(int page, List<PlayerData.UserFriend> sendfrienduserid, OnResult resultFunc)
    {
        m_Stream.SendSocialPoint(page, sendfrienduserid, resultFunc);
    }

    public void InviteFriend(Int64 frienduserplatformid, OnResult resultFunc)
    {
        m_Stream.InviteFriend(frienduserplatformid, resultFunc);
    }

    public void SendplatformFriends(List<string> frienduserplatformlist, OnResult resultFunc)
    {
        m_Stream.SendplatformFriends(frienduserplatformlist, resultFunc);
    }

    /// <summary>
    /// page is optional and last here but moved to the front for the stream. Leaving it out
    /// requests page 1.
    /// </summary>
    public void GetRankingList(int episodeId, RankingTableMgr.RankingRewardType type, OnResult resultFunc, int page = 1)
    {
        m_Stream.GetRankingList(page, episodeId, type, resultFunc);
    }

    /// <summary>
    /// Both optional parameters are reordered for the stream: page goes first and
    /// useLoadingIndicator after the callback. A positional call that wants page 2 must also state
    /// useLoadingIndicator, or name the page argument.
    /// </summary>
    public void GetFriendRanking(int episodeId, RankingTableMgr.RankingRewardType type, OnResult resultFunc, bool useLoadingIndicator = true, int page = 1)
    {
        m_Stream.GetFriendRanking(page, episodeId, type, resultFunc, useLoadingIndicator);
    }

    /// <summary>
    /// weekly is an int and frienduserIds a single string. Both are passed unchanged, and no list
    /// is joined here.
    /// </summary>
    public void GetMyRanking(int episodeId, int weekly, string frienduserIds, OnResult resultFunc)
    {
        m_Stream.GetMyRanking(episodeId, weekly, frienduserIds, resultFunc);
    }

    /// <summary>
    /// rank and rewardtype are strings sent unchanged, next to the typed RankingRewardType.
    /// </summary>
    public void RankingReward(string rank, int episodeId, string rewardtype, RankingTableMgr.RankingRewardType type, OnResult resultFunc)
    {
        m_Stream.RankingReward(rank, episodeId, rewardtype, type, resultFunc);
    }

    public void GetViewEpisodeRank(int episodeId, OnResult resultFunc)
    {
        m_Stream.GetViewEpisodeRank(episodeId, resultFunc);
    }

    public void GetRankRewardCheck(OnResult resultFunc)
    {
        m_Stream.GetRankRewardCheck(resultFunc);
    }

    public void GetMyRankingRewardAll(List<PlayerData.UserFriend> friendusers, OnResult resultFunc)
    {
        m_Stream.GetMyRankingRewardAll(friendusers, resultFunc);
    }

    public void SendRankingRewardAll(OnResult resultFunc)
    {
        m_Stream.SendRankingRewardAll(resultFunc);
    }

    public void GetOlympicList(RankingTableMgr.RankingRewardType type, OnResult resultFunc)
    {
        m_Stream.GetOlympicList(type, resultFunc);
    }
    #endregion

    #region Shops
    public void Gacha(int gachaId, int buyType, OnResult resultFunc)
    {
        m_Stream.Gacha(gachaId, buyType, resultFunc);
    }

    public void BuyShopItem(int shopId, OnResult resultFunc)
    {
        m_Stream.BuyShopItem(shopId, resultFunc);
    }

    public void BuySpecialShopItem(int specialShopId, OnResult resultFunc)
    {
        m_Stream.BuySpecialShopItem(specialShopId, resultFunc);
    }

    /// <summary>
    /// count is required yet placed after the callback, and the stream receives it in that same
    /// place. randombuycount and count are both int, so a swap compiles.
    /// </summary>
    public void BuyConsumableItem(int itemId, int randombuycount, OnResult resultFunc, int count)
    {
        m_Stream.BuyConsumableItem(itemId, randombuycount, resultFunc, count);
    }

    public void MedalStore(OnResult resultFunc)
    {
        m_Stream.MedalStore(resultFunc);
    }

    public void MedalShopItemRefresh(OnResult resultFunc)
    {
        m_Stream.MedalShopItemRefresh(resultFunc);
    }

    public void BuyMedalShop(int medalShopId, OnResult resultFunc)
    {
        m_Stream.BuyMedalShop(medalShopId, resultFunc);
    }

    public void BuyDiaPackage(int packageId, OnResult resultFunc)
    {
        m_Stream.BuyDiaPackage(packageId, resultFunc);
    }

    /// <summary>
    /// The payload, transaction id, signature and receipt are passed on as received, with no checks
    /// here. marketType and passBuy are plain ints.
    /// </summary>
    public void BuyPurchaseItem(InAppPurchaseTableMgr.IAPPayLoad payload, string TransactionId, string signature, string receipt, int marketType, int passBuy, OnResult resultFunc)
    {
        m_Stream.BuyPurchaseItem(payload, TransactionId, signature, receipt, marketType, passBuy, resultFunc);
    }
    #endregion
}
