/*
 * Gives every player data request a default body, so a derived stream only overrides the requests
 * it serves. The default never throws and never waits: it calls the callback at once with no
 * packet and a failure flag. Callers must check the success flag before reading the packet.
 */
using System;
using System.Collections.Generic;
using Packet = TangentFramework.HttpNetwork.Packet;

/// <summary>
/// The player data stream that PlayerDataMgr hands each request to. Server_PlayerDataStream sends
/// them to the game server, Local_PlayerDataStream answers those of offline play from the device;
/// OnResult brings the reply packet and whether it succeeded. A request that a stream does not
/// override fails.
/// </summary>
public abstract class AbstractPlayerDataStream
{
    /// <summary>
    /// On success the packet read from the answer; from a refusal in this class, always null with
    /// success false.
    /// </summary>
    public delegate void OnResult(Packet p, bool success);

    /// <summary>
    /// The default bodies call Refuse synchronously, so the callback has already run with a failure
    /// by the time the request method returns. Caller code must not assume the reply comes later.
    /// </summary>
    public virtual void ConnectInit(string hash, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void CheckLogin(string platformId, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void LoginWithObnenix(string ObnenixUserId, string obnenixAccessToken, OnResult resultFunc) { Refuse(resultFunc); }
    /// <summary>
    /// The three login paths, ConnectInit and CheckLogin all refuse by default too, so a stream
    /// that overrides none of them fails every attempt to log in.
    /// </summary>
    public virtual void SelectPlatformAccount(string clientid, string mainPlatformId, string newclientid, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void GameStart(int gameMode, int episodeID, int characterID, List<OngoingGameData.ItemInfo> useitems, OnResult resultFunc) { Refuse(resultFunc); }
    /// <summary>
    /// Takes the whole outcome of a run in one call. A stream that does not override it reports
    /// every finished run as failed, and all of these values are dropped.
    /// </summary>
    public virtual void GameResult(long playerCode, string dbDateName, float playtime, Int64 score, Int64 coin, string chooseCharacter, string relayingCharacter, string relayBuddy, List<OngoingGameData.ItemInfo> useItems, List<OngoingGameData.ItemInfo> resultItems,
                        int userandomitem, int playerExp, int characterExp, int episodeId, List<PlayerData.UserFriend> friendusers, int distance, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void GetCharacterList(OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void GetCharacterSkillList(OnResult resultFunc) { Refuse(resultFunc); }
    /// <summary>
    /// isBMOMap is a Boolean here; the server client takes it as an int, so an overriding stream
    /// has to convert it.
    /// </summary>
    public virtual void ChoiceCharacter(Int64 characterUID, int characterID, string relayCharacterID, Boolean isBMOMap, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void CharacterBreakLimit(Int64 characterUID, int characterID, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void UpGradeCharacter(Int64 characterUID, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void BuyCharacter(int characterID,int priceType ,OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void EvolveCharacter(Int64 characterUID, int priceType, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void EnhanceCharacterSkill(Int64 characterUID, int skillAbilityid, int priceType, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void UseCharacterExpItem(Int64 characterUID, int itemID, Int64 expItemUID, int useCount, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void GetTreasureList(OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void GetBuddyList(OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void GetEvolveCompleteBuddy(OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void GetQuestList(OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void GetMailList(OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void GetMaterialList(OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void GetFriendList(int page, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void LogoutFaceBook(OnResult resultFunc) { Refuse(resultFunc); }
    /// <summary>
    /// Friend requests take lists of UserFriend objects; how they are turned into what a server
    /// accepts is left to the overriding stream.
    /// </summary>
    public virtual void ApplyGameFriend(List<PlayerData.UserFriend> applyFriendlist, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void AcceptGameFriend(List<PlayerData.UserFriend> acceptFriendlist, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void DeleteGameFriend(Int64 deleteFriendId, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void GetRecommendFriendListRefresh(OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void GetRecommendFriend(OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void SendSocialPoint(int page, List<PlayerData.UserFriend> sendfrienduserid, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void DenyGameFriend(List<PlayerData.UserFriend> denyfriendlist, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void InviteFriend(Int64 frienduserplatformid, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void SendplatformFriends(List<string> frienduserplatformlist, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void SetPushID(string pushid, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void SetEventPush(int onoff, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void SetNickName(string nickname, int sendType, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void SellTreasure(Int64 uid, int itemid, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void SellMaterial(int itemid, int number, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void UseCoupon(string couponcode, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void GetConsumableItemList(OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void PutOnTreasure(Int64 treasureUID, int slotNumber, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void TakeOffTreasure(Int64 treasureUID, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void ExtendTreasureInven(int priceType, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void ExtendTreasureSlot(int priceType, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void EnhanceTreasure(Int64 treasureUID, int priceType, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void EvolveTreasure(Int64 treasureUID, int priceType, int priceValue, OnResult resultFunc) { Refuse(resultFunc); }
    /// <summary>
    /// The items to extract come as UserItem objects; the base refusal ignores them.
    /// </summary>
    public virtual void Extract(List<PlayerData.UserItem> items , OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void Gacha(int gachaId, int butType, OnResult resultFunc) { Refuse(resultFunc); }
    /// <summary>
    /// IsActiveLoading comes after the callback and defaults to true, so calls that omit it still
    /// compile; the base body ignores it.
    /// </summary>
    public virtual void UpdateQuest(List<UserBehavior> updatequestList, OnResult resultFunc, bool IsActiveLoading = true) { Refuse(resultFunc); }
    public virtual void CompleteQuest(string questType, int questId, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void ReceiveMail(Int64 messageUID, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void ReceiveAllMail(OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void UpdateEventQuest(List<UserBehavior> updatequestList, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void CompleteEventQuest(string eventUID, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void EnterLobby(OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void GetOlympicList(RankingTableMgr.RankingRewardType type, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void BuySpecialShopItem(int specialShopId, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void BuyShopItem(int shopId, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void GetViewEpisodeRank(int episodeId, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void GetRankingList(int page, int episodeId, RankingTableMgr.RankingRewardType type, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void GetMyRanking(int episodeId, int weekly, string frienduserIds, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void GetRankRewardCheck(OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void GetMyRankingRewardAll(List<PlayerData.UserFriend> friendusers, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void SendRankingRewardAll(OnResult resultFunc) { Refuse(resultFunc); }
    /// <summary>
    /// Unlike most requests here, the callback is not the last parameter. useLoadingdIndicator
    /// follows it with no default, so every caller must pass it.
    /// </summary>
    public virtual void GetFriendRanking(int page, int episodeId, RankingTableMgr.RankingRewardType type, OnResult resultFunc, bool useLoadingdIndicator) { Refuse(resultFunc); }
    public virtual void InGameRevival(int reviveCount, OnResult resultFunc) { Refuse(resultFunc); }
    /// <summary>
    /// count comes after the callback; an override must repeat this exact parameter order to
    /// compile as an override.
    /// </summary>
    public virtual void BuyConsumableItem(int itemId, int randombuycount, OnResult resultFunc, int count) { Refuse(resultFunc); }
    public virtual void RankingReward(string rank, int episodeId, string rewardtype, RankingTableMgr.RankingRewardType type, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void SetMailPlatformID(string mainPlatformId, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void BuyMaterial(int buyItemId, int buyNumber, int priceType, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void MedalStore(OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void MedalShopItemRefresh(OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void BuyMedalShop(int medalShopId, OnResult resultFunc) { Refuse(resultFunc); }
    /// <summary>
    /// Carries the store's purchase proof with the payload. A stream that does not override this
    /// drops it and reports the purchase to the caller as failed.
    /// </summary>
    public virtual void BuyPurchaseItem(InAppPurchaseTableMgr.IAPPayLoad payload, string TransactionId, string signature, string receipt, int marketType, int passBuy, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void AgeChange(int age, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void UserSecession(int isSecession, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void SetReceiveObneNixMsg(int isAllowToReceive, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void SendObneNixGameMessage(List<PlayerData.UserFriend> sendFriends, int templateId, long value, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void GetMyEpisodeBestScore(OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void FacebookIdIsChanged(string id, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void EquipBuddy(Int64 charUID, Int64 buddyUID, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void UnEquipBuddy(Int64 charUID, Int64 buddyUID, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void SetImPrinting(Int64 charUID, int CharID, Int64 buddyUID, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void UnSetImPrinting(Int64 charUID, int CharID, Int64 buddyUID, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void EvolveBuddy(Int64 buddyUID, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void DownEvolveBuddy(Int64 buddyUID, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void CancelEvolveBuddy(Int64 buddyUID, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void DirectEvolveBuddy(Int64 buddyUID, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void DeleteOldAccountForUnitTesting(OnResult resultFunc) { Refuse(resultFunc); }
    /// <summary>
    /// Takes coin as Int64 but cash and stamina as int, the same split the server client uses.
    /// </summary>
    public virtual void UpdateUserData(Int64 Coin, int Cash, int Stemina, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void UserSendMail(int itemid, int value, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void GetAllPieceOfCharacter100(OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void GetAllTreasure(OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void CheckUserCode(OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void AdStart(int type, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void AdEnd(string uid, int type, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void GetCashCoin(OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void BuyRunnerTreasureSlot(OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void BuyDiaPackage(int packageId, OnResult resultFunc) { Refuse(resultFunc); }
    public virtual void GetAccumulatedScoreReward(int episodeId, OnResult resultFunc) { Refuse(resultFunc); }
    /// <summary>
    /// Like every request above, this one reaches the caller as a failure unless overridden.
    /// </summary>
    public virtual void AdvancementCharacter(Int64 charUID, int buyCount, OnResult resultFunc) { Refuse(resultFunc); }

    /// <summary>
    /// The answer to a request that the stream does not serve: the caller gets the failure.
    /// </summary>
    protected static void Refuse(OnResult resultFunc)
    {
        // A null callback is allowed: the request is refused silently and nothing is called.
        if (resultFunc != null)
            resultFunc(null, false);
    }
}
