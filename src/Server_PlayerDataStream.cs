/*
 * Sends each game request through ServerManager.Network and copies the server's reply into the
 * PlayerData singleton and a few other managers, then reports back through an OnResult callback.
 * Most request methods share one shape: they turn the server loading indicator on, send the
 * request, and turn the indicator off in the reply callback. On ERROR_NONE they cast the packet to
 * its reply type, run one or more private SyncTo helpers and finish in CommonPacketHandler; on an
 * error they pass the code to PlayerDataMgr.NetworkErrorMsg. CommonPacketHandler is the shared
 * last step: it reads currency, stamina and time fields that any reply class may declare, finding
 * them by reflection under short field names. SyncToLogin fills player state from the login reply,
 * and a few methods chain further requests or platform calls before they deliver their result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Text;
using UnityEngine;
using ElsarixFramework;
using TangentFramework;
using CustomNetwork;
using Packet = TangentFramework.HttpNetwork.Packet;
using Callback = TangentFramework.HttpNetwork.Callback;

public class Server_PlayerDataStream : AbstractPlayerDataStream
{
    #region "JSON String Type"

    // Used by common field
    const string STR_COIN = "ci";
    /// <summary>
    /// Like STR_COIN above, each key here is the exact public field name that CommonPacketHandler
    /// asks the reply packet's type for through reflection. A reply class takes part in the common
    /// sync only if it declares a field with this spelling and a matching type. Renaming a key
    /// without renaming the packet field quietly stops that value from being copied, because a
    /// missing field is simply skipped.
    /// </summary>
    const string STR_CASH = "cs";
    const string STR_SOCIAL_POINT = "sp";
    const string STR_STAMINA = "st";
    const string STR_STAMINA_TIME_SECONDS = "sts";	
	const string STR_MEDAL_SHOP_TIME = "mst";	
	const string STR_SERVER_DATE_TIME = "sdt";
    const string STR_STAMINAFREE_TIME = "st2";
    const string STR_EVENT_COIN = "evt_it";
    const string STR_EVENT_START_TIME = "evt_sd";
	const string STR_EVENT_END_TIME = "evt_ed";
    const string STR_BMO_COIN = "b_coin";
    #endregion

    public Server_PlayerDataStream() { }
	
	private static Callback m_callback;
	private static AbstractPlayerDataStream.OnResult mOnResultCallback;

    /// <summary>
    /// Shared final step for most requests. On a successful reply it copies each common field that
    /// the packet's runtime type declares into PlayerData, then calls resultCallback with the
    /// packet and whether ERROR equals ERROR_NONE. On an error reply nothing is copied and the
    /// callback still runs, with false. A null resultCallback is allowed and only skips the
    /// notification. Because the fields are read through reflection, one handler serves every reply
    /// class, and any field a class lacks leaves the matching PlayerData value as it was.
    /// </summary>
    public void CommonPacketHandler(Packet p, AbstractPlayerDataStream.OnResult resultCallback)
    {
        // The runtime type is used rather than Packet, so fields declared on the concrete reply
        // subclass are found. Type.GetField with only a name searches public fields, either
        // instance or static.
        Type t = p.GetType();
        if (p.ERROR == GameErrorCode.ERROR_NONE)
        {
            FieldInfo fieldinfo = t.GetField(STR_COIN);
            if (fieldinfo != null)
            {
                // The cast unboxes the field value, so the field must be declared exactly as long.
                // An int field with this name would throw InvalidCastException here instead of
                // converting. The same rule holds for the int and DateTime casts below.
                MonoSingleton<PlayerData>.instance.Coin = (long)fieldinfo.GetValue(p);
            }

            fieldinfo = t.GetField(STR_CASH);
            if (fieldinfo != null)
            {
                MonoSingleton<PlayerData>.instance.Cash = (long)fieldinfo.GetValue(p);
            }

            fieldinfo = t.GetField(STR_SOCIAL_POINT);
            if (fieldinfo != null)
            {
                // SyncToFriend and BuyShopItem also write m_SocialPoint before calling this
                // handler, so for a reply that also declares an sp field, the value copied here is
                // the one that remains.
                MonoSingleton<PlayerData>.instance.m_SocialPoint = (int)fieldinfo.GetValue(p);
            }

            fieldinfo = t.GetField(STR_STAMINA);
            if (fieldinfo != null)
            {
                // Stamina is stored before the timer block below, which reads it to work out how
                // many points are still missing when it schedules the notification.
                MonoSingleton<PlayerData>.instance.Stamina = (int)fieldinfo.GetValue(p);
            }

            fieldinfo = t.GetField(STR_STAMINA_TIME_SECONDS);
            if (fieldinfo != null)
            {
                // The seconds value feeds two results: the time from which the current charge is
                // counted and the delay of the stamina notification. A value of zero is stored but
                // leaves m_StaminaTime untouched and schedules nothing.
                MonoSingleton<PlayerData>.instance.m_StaminaTimeSeconds = (int)fieldinfo.GetValue(p);

                if (MonoSingleton<PlayerData>.instance.m_StaminaTimeSeconds != 0)
                {
                    // The config value is in minutes and is turned into seconds. Example: a
                    // StaminaChargingTime of 8 gives 480 seconds.
                    int staminaChargeTime = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("StaminaChargingTime") * 60;
                    // Works out the moment the current charge is counted from: now, minus one full
                    // charge period, plus the seconds the server reports. Example: with a
                    // 480-second period and sts of 120, m_StaminaTime becomes 360 seconds before
                    // the current device time.
                    MonoSingleton<PlayerData>.instance.m_StaminaTime = DateTime.Now.AddSeconds(-staminaChargeTime + MonoSingleton<PlayerData>.instance.m_StaminaTimeSeconds);

                    int maxstamina = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("RechargeableMaxStamina");

                    // The notification is scheduled only while stamina is below the rechargeable
                    // maximum and the local stamina push setting is on. CheckLogin turns that
                    // setting off for players below the age gate, so they get no stamina
                    // notification from here.
                    if (MonoSingleton<PlayerData>.instance.Stamina < maxstamina && MonoSingleton<PlayerData>.instance.LocalPushStamina)
                    {
                        // Delay in seconds until stamina reaches the maximum: the reported seconds
                        // plus one full period for each point still missing after the one now
                        // charging. Example: maximum 5, stamina 2, period 480 and sts 120 give 120
                        // + (5 - 1 - 2) * 480 = 1080 seconds.
                        int notitime = MonoSingleton<PlayerData>.instance.m_StaminaTimeSeconds + (maxstamina - 1 - MonoSingleton<PlayerData>.instance.Stamina) * staminaChargeTime;
                        // When the push helper is missing no notification is created, but the
                        // stamina values above are still stored.
                        if(NativeHelperContainer.pushHelper)
                            NativeHelperContainer.pushHelper.CreateScheduledNotifications(notitime, GameDefine.AppName, LocalizationMgr.GetMessage(11900), PushHelper.PushId.UseStamina, null, GameDefine.UTNotificationProfile);
                    }
                }
            }

			fieldinfo = t.GetField(STR_MEDAL_SHOP_TIME);
			if(fieldinfo != null)
			{
				// The medal shop time is stored as the raw int; nothing is derived from it here,
				// unlike the stamina seconds.
				MonoSingleton<PlayerData>.instance.m_MedalShopTime = (int)fieldinfo.GetValue(p);
			}

            fieldinfo = t.GetField(STR_STAMINAFREE_TIME);
            if (fieldinfo != null)
            {
                MonoSingleton<PlayerData>.instance.m_StaminaFreeEndTime = (DateTime)fieldinfo.GetValue(p);
            }
            
			// Stored exactly as sent. Unlike m_StaminaTime, which is computed from the device
			// clock through DateTime.Now, this value comes straight from the server.
			fieldinfo = t.GetField(STR_SERVER_DATE_TIME);
            if (fieldinfo != null)
            {
                MonoSingleton<PlayerData>.instance.m_ServerDateTime = (DateTime)fieldinfo.GetValue(p);
            }

            // The event coin count and the special shop start and end times are copied only when
            // the reply type declares them. BuySpecialShopItem also sets m_evnetCoin from its own
            // reply before this handler runs.
            fieldinfo = t.GetField(STR_EVENT_COIN);
            if (fieldinfo != null)
            {
                MonoSingleton<PlayerData>.instance.m_evnetCoin = (int)fieldinfo.GetValue(p);
            }

            fieldinfo = t.GetField(STR_EVENT_START_TIME);
            if (fieldinfo != null)
            {
                MonoSingleton<PlayerData>.instance.m_SpecialShopEventStartTime = (DateTime)fieldinfo.GetValue(p);
            }

			fieldinfo = t.GetField(STR_EVENT_END_TIME);
			if (fieldinfo != null)
			{
				MonoSingleton<PlayerData>.instance.m_SpecialShopEventEndTime = (DateTime)fieldinfo.GetValue(p);
			}

            // The BMO coin is unboxed as long, unlike the int event coin above, so the packet
            // field must be declared long.
            fieldinfo = t.GetField(STR_BMO_COIN);
            if (fieldinfo != null)
            {
                MonoSingleton<PlayerData>.instance.m_bmoCoin = (long)fieldinfo.GetValue(p);
            }
        }

        if (resultCallback != null)
        {
            // Success here means only that ERROR is ERROR_NONE. Callers that need a further check,
            // such as InGameRevival with its r flag, make it before they call this handler.
            resultCallback(p, (p.ERROR == GameErrorCode.ERROR_NONE) ? true : false);
        }
    }
    
	/// <summary>
	/// First handshake with the server. On success the reply's log switch, server type, version and
	/// region flags are applied through SyncToConnectInit, then resultFunc gets true. On failure
	/// resultFunc is not called: a one-button popup is shown and closing it quits the application.
	/// No loading indicator is shown for this request.
	/// </summary>
	public override void ConnectInit(string hash, OnResult resultFunc)
	{
        // The market id comes from getMarketType, which picks it from the build type.
        ServerManager.Network.ConnectInit(getMarketType(), hash, (Packet p) =>
        {
            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                ConnectInitInfo info = p as ConnectInitInfo;

                // This path does not go through CommonPacketHandler, so no coin, stamina or time
                // fields are read from the handshake reply; SyncToConnectInit runs before
                // resultFunc so the caller already sees the server type and log settings.
                SyncToConnectInit(info);

                resultFunc(p, true);
            }
            else
            {
                MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", GameDefine.PopupErrorTextWhenCantConnectServer), (string str) =>
                {
                    // Application.Quit is ignored in the Unity editor, so there the popup only
                    // closes.
                    Application.Quit();
                }, false);
            }
        });
	}

	/// <summary>
	/// Logs in with the platform id. Before sending, it applies the age gate, which can switch off
	/// local push settings, then sends the push id, the device nickname, the market type and the
	/// event push flag. On success SyncToLogin fills player state and CommonPacketHandler reports;
	/// on error NetworkErrorMsg handles the code together with resultFunc.
	/// </summary>
	public override void CheckLogin(string platformId, OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        string push_id = NativeHelperContainer.pushHelper.GetPushId();
        string nickname = NativeHelperContainer.platformHelper.GetNickname();

        // PlayerPrefs.GetInt returns 0 when the key was never stored, so a player with no saved
        // age counts as below CheckMinAge whenever that minimum is above zero.
        int minage = PlayerPrefs.GetInt("Player_AgeGate");
        if (minage < GameDefine.CheckMinAge)
        {

            // The three push settings are cleared and their scheduled notifications cancelled
            // before PushNOtiOn is read below, so a player below the age gate is always sent with
            // event push 0. Each if only avoids writing a setting that is already false.
            if (MonoSingleton<PlayerData>.instance.LocalPushStamina)
                MonoSingleton<PlayerData>.instance.LocalPushStamina = false;
            if (MonoSingleton<PlayerData>.instance.LocalPushFreeDraw)
                MonoSingleton<PlayerData>.instance.LocalPushFreeDraw = false;
            if (MonoSingleton<PlayerData>.instance.EventPush)
                MonoSingleton<PlayerData>.instance.EventPush = false;
            NativeHelperContainer.pushHelper.CancelScheduleNotification(PushHelper.PushId.FreeDrawTreasure);
            NativeHelperContainer.pushHelper.CancelScheduleNotification(PushHelper.PushId.FreeDrawCharacter);
            NativeHelperContainer.pushHelper.CancelScheduleNotification(PushHelper.PushId.UseStamina);
        }

        // Turned into 0 or 1 because the network call takes an int flag rather than a bool.
        int PushNOtiOn = MonoSingleton<PlayerData>.instance.EventPush ? 1 : 0;

        ServerManager.Network.CheckLogin(platformId, getMarketType(), push_id, PushNOtiOn, nickname, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                LoginInfo info = p as LoginInfo;

                // SyncToLogin runs before CommonPacketHandler, so by the time resultFunc is called
                // the full login state, not just the common fields, is in PlayerData.
                SyncToLogin(info);

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}

    /// <summary>
    /// Obnenix login. When a Obnenix user id is present, the result is delivered only after both
    /// friend-list loads succeed.
    /// </summary>
    public override void LoginWithObnenix(string ObnenixUserId, string obnenixAccessToken, OnResult resultFunc)
    {
        // Unlike CheckLogin, no age gate is applied here; the event push flag is sent as it is
        // currently stored.
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        string push_id = NativeHelperContainer.pushHelper.GetPushId();
        string nickname = string.Empty;
        nickname = NativeHelperContainer.platformHelper.GetNickname();

        int PushNOtiOn = (MonoSingleton<PlayerData>.instance.EventPush) ? 1 : 0;

        ServerManager.Network.LoginWithObnenix(ObnenixUserId, obnenixAccessToken, getMarketType(), push_id, PushNOtiOn, nickname, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                LoginInfo info = p as LoginInfo;

                SyncToLogin(info);

                // Without a platform user id the friend-list loads are skipped and the result is
                // delivered at once.
                if (!String.IsNullOrEmpty(ObnenixUserId))
                {   //카카오 게임친구와 게임친구 리스트가 다를 경우를 대비해, 두번 불러와야함
                    // The order is fixed: the Whole list loads first and the Registered list
                    // starts only inside its success callback. The loading indicator was already
                    // turned off above, before either load starts.
                    MonoSingleton<PlayerData>.instance.UpdatePlatformFriendList((bool success) =>
                    {
                        if (success)
                        {
                            MonoSingleton<PlayerData>.instance.UpdatePlatformFriendList((bool success2) =>
                            {
                                if (success2)
                                    CommonPacketHandler(p, resultFunc);
                            }, PlatformHelper.ObnenixFriendsType.Registered);
                        }
                    }, PlatformHelper.ObnenixFriendsType.Whole);
                }
                else
                {
                    CommonPacketHandler(p, resultFunc);
                }
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
    }

	/// <summary>
	/// Links or switches the account for the given client ids. The reply goes straight to
	/// CommonPacketHandler; SyncToLogin is not run, so only the common currency, stamina and time
	/// fields are refreshed from it.
	/// </summary>
	public override void SelectPlatformAccount(string clientid, string mainPlatformId, string newclientid, OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
		
        ServerManager.Network.SelectPlatformAccount(clientid, mainPlatformId, newclientid, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                LoginInfo info = p as LoginInfo;
                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}

	/// <summary>
	/// Starts a run on the server with the chosen mode, episode, character and items to use. On
	/// success only the common fields are synced from the GAMESTART reply before resultFunc is
	/// called.
	/// </summary>
	public override void GameStart(int gameMode, int episodeID, int characterID, List<OngoingGameData.ItemInfo> useitems, OnResult resultFunc)
	{ 
        ServerManager.Network.GameStart(gameMode, episodeID, characterID, useitems, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                GAMESTART info = p as GAMESTART;

                // The GAMESTART reference is what CommonPacketHandler receives; reflection still
                // uses its runtime type, so the common fields it declares are read.
                CommonPacketHandler(info, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}

	/// <summary>
	/// Sends the finished run together with the equipped treasure state, then applies the reply:
	/// level and experience, random booster, consumables, treasures, materials, best score and
	/// friend ranks. An episodeId of 10000 skips all of this: no request is sent, no indicator is
	/// shown and resultFunc gets a null packet with true, so the callback has to accept a null
	/// packet.
	/// </summary>
	public override void GameResult(long playerCode, string dbDateName, float playtime, Int64 score, Int64 coin, string chooseCharacter, string relayingCharacter, string relayBuddy, List<OngoingGameData.ItemInfo> useItems, List<OngoingGameData.ItemInfo> resultItems,
                        int userandomitem, int playerExp, int characterExp, int episodeId, List<PlayerData.UserFriend> friendusers, int distance, OnResult resultFunc)
	{
        if (episodeId == 10000)
        {
            resultFunc(null, true);
            return;
        }

        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        // equip treasure array
        List<PlayerData.UserTreasureItem> equiptreasure = MonoSingleton<PlayerData>.instance.GetEquipUserTreasureList();
        // Three parallel comma-separated strings are built from the equipped treasures, one value
        // per treasure in the same order, so position i in each string describes the same
        // treasure. Example: two treasures with levels 3 and 5 in slots 1 and 2 give treasure_Lev
        // "3,5" and treasure_slot "1,2". With no equipped treasure all three strings stay empty.
        string treasure_Lev = string.Empty;
        string treasure_isevolve = string.Empty;
        string treasure_slot = string.Empty;

        for (int i = 0; i < equiptreasure.Count; i++)
        {
            treasure_Lev += equiptreasure[i].EnhanceLevel;
            treasure_isevolve += equiptreasure[i].IsEvolve;
            treasure_slot += equiptreasure[i].EquipedSlotNumber;

            // The separator is added after every element except the last, so no string ends with a
            // comma.
            if (i < equiptreasure.Count - 1)
            {
                treasure_Lev += ",";
                treasure_isevolve += ",";
                treasure_slot += ",";
            }
        }

        // Friend ids and equipped treasure ids are turned into strings by PlayerData helpers; the
        // equipped list is fetched again for the treasure id string.
        string userfriends = MonoSingleton<PlayerData>.instance.ConvertFriendIdToString(friendusers);

        string equip_treasures = MonoSingleton<PlayerData>.instance.ConvertEquipTreasureIdToString(MonoSingleton<PlayerData>.instance.GetEquipUserTreasureList());
        ServerManager.Network.GameResult(playerCode, dbDateName, score, coin, chooseCharacter, relayingCharacter, relayBuddy, useItems, resultItems, userandomitem, playerExp, characterExp, episodeId, userfriends, distance, equip_treasures, treasure_Lev, treasure_isevolve, treasure_slot, MonoSingleton<PlayerData>.instance.PlayerLevel, playtime, (Packet p) =>
        {
            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                GAMERESULT resultinfo = p as GAMERESULT;

                // Level and experience come from the reply as absolute values and replace the
                // local ones rather than being added to them.
                MonoSingleton<PlayerData>.instance.PlayerLevel = resultinfo.playerlevel;
                MonoSingleton<PlayerData>.instance.PlayerExp = resultinfo.playerexp;

                MonoSingleton<PlayerData>.instance.m_RandomBooster = resultinfo.randombooster;

                SyncToConsumable(resultinfo.consumableItemList);
                SyncToTreasure(resultinfo.treasurelist);
                SyncToMaterial(resultinfo.materiallist);

                // Only the first best-score entry is used; a null or empty array leaves the stored
                // best score unchanged.
                if (resultinfo.myepisodebestscore != null && resultinfo.myepisodebestscore.Length > 0)
                {
                    SyncToEpisodeBestScore(resultinfo.myepisodebestscore[0]);
                }

                // Friend ranks are added only when the reply has at least one; otherwise the
                // stored friend ranks stay as they were.
                if (resultinfo.platformfriendranklist != null && resultinfo.platformfriendranklist.Length > 0)
                {
                    MonoSingleton<PlayerData>.instance.AddFriendRanks(resultinfo.platformfriendranklist);
                }

                // The Obnenix build refreshes page 1 of the friend list before finishing. The
                // indicator is turned off and resultFunc is called only if that refresh succeeds.
                if (GameDefine.BuildType == GameDefine.eBuildType.Korea_Obnenix)
                {
                    MonoSingleton<PlayerDataMgr>.instance.GetFriendList((Packet p2, bool success) =>
                    {
                        if (success)
                        {
                            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                            // The outer packet p, not p2, is passed on, so the caller receives the
                            // game result reply rather than the friend list reply.
                            CommonPacketHandler(p, resultFunc);
                        }
                    }, 1);
                }
                else
                {
                    MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                    CommonPacketHandler(p, resultFunc);
                }
            }
            else
            {
                // On an error the indicator is turned off here, because the success branch turns
                // it off only at its end.
                MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
    }

	#region[캐릭터]
	/// <summary>
	/// Reloads the owned characters from the server and syncs them into PlayerData as Character
	/// items before reporting.
	/// </summary>
	public override void GetCharacterList(OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.GetCharacterList((Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                ITEMLIST characterLis = p as ITEMLIST;

                // The ITEMLIST overload of SyncToItem skips a null cast result, so a reply of
                // another type syncs nothing but still reaches CommonPacketHandler.
                SyncToItem(characterLis, ItemTableMgr.ItemInfo_ItemType.Character);

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}

	/// <summary>
	/// Same character sync as GetCharacterList, after which the relay character ids from the reply
	/// are applied to the current main character.
	/// </summary>
	public override void GetCharacterSkillList(OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.GetCharacterSkillList((Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                ITEMLIST characterLis = p as ITEMLIST;
                SyncToItem(characterLis, ItemTableMgr.ItemInfo_ItemType.Character);
                // Passing the current m_CurCharacterUID keeps the main character; only the relay
                // list changes, and only when RelayCharacterId is neither empty nor "0". If
                // m_CurCharacterUID is 0, SyncToCharacterId logs an error and changes nothing.
                SyncToCharacterId(MonoSingleton<PlayerData>.instance.m_CurCharacterUID, characterLis.RelayCharacterId);
                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}

	/// <summary>
	/// Sets the main and relay characters on the server; isBMOMap goes out as 1 or 0 and also
	/// decides how the reply is applied.
	/// </summary>
	public override void ChoiceCharacter(Int64 characterUID, int characterID, string relayCharacterID, Boolean isBMOMap, OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.ChoiceCharacter(characterUID, characterID, relayCharacterID, isBMOMap ? 1 : 0, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                ChoiceCharacterInfo choiceInfo = p as ChoiceCharacterInfo;

                // For the BMO map only m_BMOMapCharacterId is updated from bmo_characterid and the
                // main uid and relay ids stay as they were; otherwise the reply's uid and relay
                // ids are applied.
                if (isBMOMap)
                {
                    SyncToCharacterId(choiceInfo.characteruid, choiceInfo.relaycharacterids, choiceInfo.bmo_characterid, isBMOMap);
                }
                else
                {
                    SyncToCharacterId(choiceInfo.characteruid, choiceInfo.relaycharacterids);
                }

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}

	/// <summary>
	/// Raises a character's limit; the ITEMLIST reply replaces the local character items before the
	/// common fields are synced.
	/// </summary>
	public override void CharacterBreakLimit(Int64 characterUID, int characterID, OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.CharacterBreakLimit(characterUID, characterID, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {                	
				ITEMLIST result = p as ITEMLIST;
				SyncToItem(result, ItemTableMgr.ItemInfo_ItemType.Character);

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}

	/// <summary>
	/// Upgrades a character; the reply's character list is synced, then its relay ids are applied
	/// again to the current main character.
	/// </summary>
	public override void UpGradeCharacter(Int64 characterUID, OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
		
        ServerManager.Network.UpGradeCharacter(characterUID, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                CharacterDataInfo character = p as CharacterDataInfo;
                SyncToItem(character.list, ItemTableMgr.ItemInfo_ItemType.Character);

                SyncToCharacterId(MonoSingleton<PlayerData>.instance.m_CurCharacterUID, character.RelayCharacterId);

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
    }

	/// <summary>
	/// Buys a character paid with the given price type. The reply's characters and relay ids are
	/// synced as in UpGradeCharacter, and materials too when the reply includes them.
	/// </summary>
	public override void BuyCharacter(int characterID,int priceType ,OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.BuyCharacter(characterID, priceType, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                CharacterDataInfo character = p as CharacterDataInfo;
                SyncToItem(character.list, ItemTableMgr.ItemInfo_ItemType.Character);

                SyncToCharacterId(MonoSingleton<PlayerData>.instance.m_CurCharacterUID, character.RelayCharacterId);

                // A null material list leaves local materials untouched instead of being passed on
                // to SyncUserItem.
                if (character.materiallist != null)
                {
                    SyncToMaterial(character.materiallist);
                }

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}

	/// <summary>
	/// Evolves a character paid with the given price type; the ITEMLIST reply replaces the local
	/// character items.
	/// </summary>
	public override void EvolveCharacter(Int64 characterUID, int priceType, OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.EvolveCharacter(characterUID, priceType, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                ITEMLIST characterLis = p as ITEMLIST;

                SyncToItem(characterLis, ItemTableMgr.ItemInfo_ItemType.Character);

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
    }

	/// <summary>
	/// Enhances one skill of a character; the reply brings the updated characters and, when
	/// present, the materials that changed.
	/// </summary>
	public override void EnhanceCharacterSkill(Int64 characterUID, int skillAbilityid, int priceType, OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.EnhanceCharacterSkill(characterUID, skillAbilityid, priceType, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                CharacterDataInfo characterinfo = p as CharacterDataInfo;
                SyncToItem(characterinfo.list, ItemTableMgr.ItemInfo_ItemType.Character);
                
                if (characterinfo.materiallist != null)
                {
                    SyncToMaterial(characterinfo.materiallist);
                }

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}

	/// <summary>
	/// Uses useCount of an experience item on a character. The reply carries both the updated
	/// characters and the consumables, so the spent items are reflected locally through
	/// SyncToConsumable.
	/// </summary>
	public override void UseCharacterExpItem(Int64 characterUID, int itemID, Int64 expItemUID, int useCount, OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.UseCharacterExpItem(characterUID, itemID, expItemUID, useCount, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                UseCharacterExpItemInfo characterinfo = p as UseCharacterExpItemInfo;
                SyncToItem(characterinfo.list, ItemTableMgr.ItemInfo_ItemType.Character);
                SyncToConsumable(characterinfo.consumableItemList);

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}
	#endregion

	#region[가이드라인] 보물 장착 관련
	/// <summary>
	/// Reloads the treasure list; SyncToTreasure updates both the treasure items and their equip
	/// state from the same array.
	/// </summary>
	public override void GetTreasureList(OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.GetTreasureList((Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                ITEMLIST treasuerelist = p as ITEMLIST;

                SyncToTreasure(treasuerelist.list);

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}	
	#endregion

    #region[버디관련]
    /// <summary>
    /// Reloads the buddies; a reply that is not a BuddyList skips the buddy sync but still reaches
    /// CommonPacketHandler.
    /// </summary>
    public override void GetBuddyList(OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.GetBuddyList((Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                BuddyList info = p as BuddyList;

                if(info != null)
                    SyncToBuddy(info.buddyList);

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
		    }
        });
    }

    /// <summary>
    /// Uses the same BuddyList reply shape and the same SyncUserBuddy path as GetBuddyList.
    /// </summary>
    public override void GetEvolveCompleteBuddy(OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.GetEvolveCompleteBuddy((Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                BuddyList info = p as BuddyList;

                if (info != null)
                    SyncToBuddy(info.buddyList);

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
		    }
        });
	}
    #endregion
    #region[퀘스트 :UpdateQuest]

	/// <summary>
	/// Loads quests and their refresh times. Before the server lists are stored, local daily and
	/// weekly progress may be reset once per session: the QuestRenewal preference, set to 0 by
	/// SyncToLogin, gates the check, and complaterefresh in the reply decides whether weekly quests
	/// are reset along with daily ones.
	/// </summary>
	public override void GetQuestList(OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.GetQuestList((Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                QUESTINFO quest = p as QUESTINFO;

                // Setting QuestRenewal to 1 before the reset means later calls in the same session
                // skip this block, even when the reply reports complaterefresh again.
                if (PlayerPrefs.GetInt("QuestRenewal") == 0)
                {
                    if (quest != null && quest.complaterefresh > 0)
                    {
                        PlayerPrefs.SetInt("QuestRenewal", 1);
                        // dailyquestids is parsed once and passed to both reset calls. Example:
                        // complaterefresh 1 resets only the daily list, while 2 or more resets the
                        // weekly list first and then the daily list.
                        int[] DailyQuestId = Utils.ConvertToIntList(quest.dailyquestids);
                        if (quest.complaterefresh >= 2)//2인경우 7일이상 방치했을 경우 리셋을 안하기 때문에 강제 리셋
                            RefreshDailyWeeklyQuest(MonoSingleton<PlayerData>.instance.GetUserQuestListByType(PlayerData.QuestType.Weekly), quest.weeklyllist, DailyQuestId);
                        RefreshDailyWeeklyQuest(MonoSingleton<PlayerData>.instance.GetUserQuestListByType(PlayerData.QuestType.Daily), quest.dailyllist, DailyQuestId);
                    }
                }

                // SyncToQuest runs after the local reset, and both refresh times are then stored
                // from the same reply.
                SyncToQuest(quest);
                MonoSingleton<PlayerData>.instance.m_QuestDailyRefreshTime = quest.refreshtime_d;
                MonoSingleton<PlayerData>.instance.m_QuestWeeklyRefreshTime = quest.refreshtime_w;
                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}
    //새로운 날이 되었을 때 Refresh해주지 않고 쌓아놓았다가 일정 기간이 지나 서버에서 그만큼 지급해줄 경우
    //모두 리셋하는 기능을 한다.
    private void RefreshDailyWeeklyQuest(List<PlayerData.UserQuest> RefreshQuestList, CustomNetwork.Questinfo[] ServerQuestList, int[] RandomDailyQuestId)
    {
        // Each local quest whose id is missing from the server list is handled as expired: its
        // reward flag and progress are set to 0, a daily quest may get a new id from
        // RandomDailyQuestId, and the entry is then handed to UserBehaviorMgr. A null
        // ServerQuestList makes every local quest count as missing. Quests present on the server
        // are left untouched.
        for (int i = 0; i < RefreshQuestList.Count; i++)
        {
            // Array.FindIndex returns -1 when no server entry has q equal to this quest's id.
            if (ServerQuestList == null || Array.FindIndex(ServerQuestList, item => item.q == RefreshQuestList[i].QuestId) == -1)
            {
                RefreshQuestList[i].IsTakeReward = 0;
                RefreshQuestList[i].Value = 0;

                //dailyList가 Refresh될 때 RandomDailyQuestId가 있다면 다른 Id로 바꿔준다.
                //기존 Id는 있으면 안되고 무조건 다른 Id여야 함
                if (RandomDailyQuestId.Length > 0)
                {
                    // The type is read from the quest table, because the list passed in may be the
                    // weekly list; only table entries of type Daily get a new id.
                    QuestInfo info = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(RefreshQuestList[i].QuestId);
                    if (info.Type == QuestTableMgr.Quest_Type.Daily)
                    {
                        // Each id in RandomDailyQuestId that no quest in the list holds at that
                        // moment is assigned in turn, so the quest ends with the last such id, and
                        // that id then counts as held for later quests. Example: ids [7, 9] with 7
                        // already held give the quest id 9.
                        for (int j = 0; j < RandomDailyQuestId.Length; j++)
                        {
                            if (RefreshQuestList.Find(item => item.QuestId == RandomDailyQuestId[j]) == null)
                                RefreshQuestList[i].QuestId = RandomDailyQuestId[j];
                        }
                    }
                }

                // The behavior data receives the quest after its reset and any id change, so the
                // two stay in step.
                MonoSingleton<UserBehaviorMgr>.instance.SetUserBehaviorData(RefreshQuestList[i]);
            }
        }
    }
    #endregion

    #region[메일]
    /// <summary>
    /// Reloads mail; SyncToMail adds both the normal mail list and the gacha mail list from the
    /// reply.
    /// </summary>
    public override void GetMailList(OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.GetMailList((Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                MailList mail = p as MailList;
                SyncToMail(mail);

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
    }
	#endregion

    #region[재료조회]
	/// <summary>
	/// Reloads the material inventory from the MaterialList reply before the common fields are
	/// synced.
	/// </summary>
	public override void GetMaterialList(OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.GetMaterialList((Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                MaterialList matlist = p as MaterialList;
                SyncToMaterial(matlist.materiallist);

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}
	#endregion

    #region[친구 : UpdateFriendList]
    /// <summary>
    /// Loads one page of game friends; SyncToFriend stores friends, invites, social points and
    /// platform friends. In both build branches the indicator is turned off only after
    /// CommonPacketHandler has run, so resultFunc executes while it is still shown. Outside the
    /// Obnenix build, a Facebook build also stores the total Facebook friend count and passes the
    /// platform friends to UpdateFaceBooKFriendList.
    /// </summary>
    public override void GetFriendList(int page, OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.GetFriendList(page, (Packet p) =>
        {
            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                FriendList friendlist = p as FriendList;
                SyncToFriend(friendlist);

                if (GameDefine.BuildType == GameDefine.eBuildType.Korea_Obnenix)
                {
                    CommonPacketHandler(p, resultFunc);
                    MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                }
                else
                {
                    if(GameDefine.bUseFaceBook)
                    {
                        // friendlist2 is the same cast of p as friendlist, so both refer to one
                        // reply object.
                        FriendList friendlist2 = p as FriendList;
                        MonoSingleton<PlayerData>.instance.totalFacebookGameFriendCount = friendlist2.totalfbcount;

                        MonoSingleton<PlayerData>.instance.UpdateFaceBooKFriendList(friendlist.platformfriendlist);
                    }

                    CommonPacketHandler(p, resultFunc);
                    MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                }
            }
            else
            {
                MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
    }

    /// <summary>
    /// Logs out of Facebook on the server side; only the common fields are synced from the reply.
    /// </summary>
    public override void LogoutFaceBook(OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.LogoutFaceBook((Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}

	/// <summary>
	/// Sends friend requests for the listed users, joined into one string by
	/// ConvertFriendIdToString, and updates the recommended friends from the RecommendFriendRefresh
	/// reply.
	/// </summary>
	public override void ApplyGameFriend(List<PlayerData.UserFriend> applyFriendlist, OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        string appliedFriends = MonoSingleton<PlayerData>.instance.ConvertFriendIdToString(applyFriendlist);

        ServerManager.Network.ApplyGameFriend(appliedFriends, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                RecommendFriendRefresh receivedFriendList = p as RecommendFriendRefresh;
                SyncToRecommendFriendRefresh(receivedFriendList);
                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}

    /// <summary>
    /// The reply is read as RecommendFriendList, which also carries waiting friends, so both the
    /// recommended and the waiting lists are updated.
    /// </summary>
    public override void AcceptGameFriend(List<PlayerData.UserFriend> acceptFriendlist, OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
        string acceptUser = MonoSingleton<PlayerData>.instance.ConvertFriendIdToString(acceptFriendlist);

        ServerManager.Network.AcceptGameFriend(acceptUser, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                RecommendFriendList receivedFriendList = p as RecommendFriendList;
                SyncToRecommendFriend(receivedFriendList);
                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}

    /// <summary>
    /// Removes one game friend; the reply's friend list is applied through SyncToFriend, and the
    /// Facebook friend update, the call to resultFunc and a second indicator-off call sit inside
    /// the bUseFaceBook branch.
    /// </summary>
    public override void DeleteGameFriend(Int64 deleteFriendId, OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.DeleteGameFriend(deleteFriendId, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                FriendList friendlist = p as FriendList;
                
                SyncToFriend(friendlist);

                if (GameDefine.bUseFaceBook)
                {
                    MonoSingleton<PlayerData>.instance.UpdateFaceBooKFriendList(friendlist.platformfriendlist);

                    CommonPacketHandler(p, resultFunc);
                    MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                }
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}

	/// <summary>
	/// Refreshes only the recommended friends; GetRecommendFriend below also updates the waiting
	/// friends.
	/// </summary>
	public override void GetRecommendFriendListRefresh(OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.GetRecommendFriendRefresh((Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                RecommendFriendRefresh recommendfriend = p as RecommendFriendRefresh;
                SyncToRecommendFriendRefresh(recommendfriend);

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}
    /// <summary>
    /// Loads recommended and waiting friends through the RecommendFriendList reply.
    /// </summary>
    public override void GetRecommendFriend(OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.GetRecommendFriend((Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                RecommendFriendList recommendfriend = p as RecommendFriendList;
                SyncToRecommendFriend(recommendfriend);

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });        
    }

    /// <summary>
    /// Sends social points to the given friends. Besides their ids, it sends a parallel string
    /// holding Y for each recipient who is also in the platform friend list and N otherwise, in the
    /// same order as sendfrienduserid.
    /// </summary>
    public override void SendSocialPoint(int page, List<PlayerData.UserFriend> sendfrienduserid, OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        string sendSocialUsers = MonoSingleton<PlayerData>.instance.ConvertFriendIdToString(sendfrienduserid);
        List<PlayerData.UserFriend> platformfriendlist = MonoSingleton<PlayerData>.instance.GetPlatformFriendList();

        string sendSocialUsers_appstorekorea = string.Empty;
        // Example: three recipients where only the second is found among the platform friends give
        // "N,Y,N"; an empty recipient list leaves the string empty.
        for (int i = 0; i < sendfrienduserid.Count; i++)
        {
            PlayerData.UserFriend platform = platformfriendlist.Find(item => item.UserId == sendfrienduserid[i].UserId);
            if (platform != null)
                sendSocialUsers_appstorekorea += "Y";
            else
                sendSocialUsers_appstorekorea += "N";
            if (i < sendfrienduserid.Count - 1)
                sendSocialUsers_appstorekorea += ",";
        }
        ServerManager.Network.SendSocialPoint(page, sendSocialUsers, sendSocialUsers_appstorekorea, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                FriendList friendlist = p as FriendList;
                // The daily received count is taken from the reply before SyncToFriend, which then
                // sets m_SocialPoint from the same FriendList.
                MonoSingleton<PlayerData>.instance.m_TodayReceiveSocialPoint = friendlist.socialofday;

                SyncToFriend(friendlist);

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
    }

    /// <summary>
    /// Declines the listed friend requests and refreshes recommended and waiting friends from the
    /// reply.
    /// </summary>
    public override void DenyGameFriend(List<PlayerData.UserFriend> denyfriendlist, OnResult resultFunc) 
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
        string deniedFriends = MonoSingleton<PlayerData>.instance.ConvertFriendIdToString(denyfriendlist);
        ServerManager.Network.DenyGameFriend(deniedFriends, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                RecommendFriendList receivedFriendList = p as RecommendFriendList;
                SyncToRecommendFriend(receivedFriendList);
                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
    }

    /// <summary>
    /// Sends the Obnenix invite message first and records the invite on the server only if that
    /// message succeeds.
    /// </summary>
    public override void InviteFriend(Int64 frienduserplatformid, OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        // The indicator stays on across both steps, the platform message and then the server call,
        // and is turned off in whichever step ends the flow.
        NativeHelperContainer.platformHelper.SendObnenixMessage(PlatformHelper.obnenix_gamemsg_inviteTemplateId, frienduserplatformid, (bool success) =>
        {
            if(success)
            {
                // The platform id goes to the server as its decimal string.
                ServerManager.Network.InviteFriend(frienduserplatformid.ToString(), (Packet p) =>
                {
		            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

                    if (p.ERROR == GameErrorCode.ERROR_NONE)
                    {
                        FriendList friendlist = p as FriendList;
                        // The server's full invite list is stored before the refresh calls below.
                        MonoSingleton<PlayerData>.instance.AddAllInvitePlatformFriends(friendlist.allinvitefriends);
                        // After a successful invite, the invite list, the Obnenix profile and the
                        // Obnenix invite quest reward are refreshed before the result is delivered.
                        NativeHelperContainer.platformHelper.RefreshMyObnenixInfo();
                        MonoSingleton<PlayerData>.instance.ObnenixQuestReward();
                        CommonPacketHandler(p, resultFunc);
                    }
                    else
                    {
                        MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                    }
                });
            }
            else
            {
                // When the Obnenix message fails, only an error is logged and resultFunc is never
                // called.
                MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                CLog.LogError("게임 종료 지점");
            }
        }, UTIL.Hash("sender_name", MonoSingleton<PlayerData>.instance.m_NickName));
    }

    /// <summary>
    /// Joins the platform ids with commas and sends them with a trailing int argument of 3 for
    /// Facebook builds and 1 otherwise. Only the common fields are synced from the reply.
    /// </summary>
    public override void SendplatformFriends(List<string> frienduserplatformlist, OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        // Example: ["a", "b", "c"] becomes "a,b,c", with the comma skipped after the last id; an
        // empty list sends an empty string.
        for(int i = 0 ; i < frienduserplatformlist.Count; ++i)
        {
            builder.Append(frienduserplatformlist[i]);

            if(i != frienduserplatformlist.Count - 1)   builder.Append(",");
        }

        ServerManager.Network.SendplatformFriends(builder.ToString(), (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        }, GameDefine.bUseFaceBook ? 3 : 1);
    }
    #endregion
        
    /// <summary>
    /// Registers a push id; the id stored locally is the one in the reply, not the argument.
    /// </summary>
    public override void SetPushID(string pushid, OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.SetPushID(pushid, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                PushIdInfo pushIdInfo = p as PushIdInfo;
                MonoSingleton<PlayerData>.instance.m_PushId = pushIdInfo.pushid;
                
                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
    }

    /// <summary>
    /// Sends the event push on or off value as given; the local EventPush setting is not changed
    /// here.
    /// </summary>
    public override void SetEventPush(int onoff, OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.SetEventPush(onoff, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
    }

    /// <summary>
    /// Changes the nickname. The value stored locally is the server's reply, together with its
    /// count of nickname changes.
    /// </summary>
    public override void SetNickName(string nickname, int sendType, OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        // Emoji are filtered out before sending, so the server never receives the raw input.
        nickname = Utils.RestrictEmoji(nickname);

        ServerManager.Network.SetNickName(nickname, sendType, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
            
            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                ChangeNickNameData receivedNickNameInfo = p as ChangeNickNameData;
                MonoSingleton<PlayerData>.instance.m_NickName = receivedNickNameInfo.nickname;
                MonoSingleton<PlayerData>.instance.m_NumChangeNickName = receivedNickNameInfo.numchangenickname;
                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
    }

    /// <summary>
    /// Sells one treasure; the reply's treasure list replaces local treasure and equip data, and
    /// any coin change arrives through CommonPacketHandler when the reply declares the ci field.
    /// </summary>
    public override void SellTreasure(Int64 uid, int itemid, OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.SellTreasure(uid, itemid, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                ITEMLIST treasuerelist = p as ITEMLIST;

                SyncToTreasure(treasuerelist.list);

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
    }

    /// <summary>
    /// Sells a number of one material; the reply's material list replaces the local materials.
    /// </summary>
    public override void SellMaterial(int itemid, int number, OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.SellMaterial(itemid, number, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                MaterialList receivedMat = p as MaterialList;
                SyncToMaterial(receivedMat.materiallist);
                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
    }

    /// <summary>
    /// Redeems a coupon code; only the common fields are synced, so rewards of other kinds are not
    /// applied here.
    /// </summary>
    public override void UseCoupon(string couponcode, OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.UseCoupon(couponcode, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
    }

    /// <summary>
    /// Reloads consumable items from the ConsumableItemList reply.
    /// </summary>
    public override void GetConsumableItemList(OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.GetConsumableItemList((Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                ConsumableItemList list = p as ConsumableItemList;
                SyncToConsumable(list.consumableItemList);

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
    }

    #region[보물 장착]
    /// <summary>
    /// Equips a treasure in a slot. The server returns the treasure list, which SyncToTreasure
    /// applies to both items and equip state, so local slot assignments come from the reply rather
    /// than from slotNumber.
    /// </summary>
    public override void PutOnTreasure(Int64 treasureUID, int slotNumber, OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.PutOnTreasure(treasureUID, slotNumber, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                ITEMLIST treasuerelist = p as ITEMLIST;

                SyncToTreasure(treasuerelist.list);

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
    }

    /// <summary>
    /// Unequips a treasure; as in PutOnTreasure, the equip state comes from the returned treasure
    /// list.
    /// </summary>
    public override void TakeOffTreasure(Int64 treasureUID, OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.TakeOffTreasure(treasureUID, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                ITEMLIST treasuerelist = p as ITEMLIST;

                SyncToTreasure(treasuerelist.list);

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
    }

    /// <summary>
    /// Buys more treasure inventory. SyncToTreasureInven keeps the local inventory and slot sizes
    /// when the reply sends 0 for them, but overwrites the extend count in every case.
    /// </summary>
    public override void ExtendTreasureInven(int priceType, OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.ExtendTreasureInven(priceType, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                ExtendInven extendInven = p as ExtendInven;

                SyncToTreasureInven(extendInven.InvenNumber, extendInven.TreasureSlotNumber, extendInven.ExtendInvenNumber);

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
    }

    /// <summary>
    /// Buys another treasure slot; the reply is handled exactly as in ExtendTreasureInven.
    /// </summary>
    public override void ExtendTreasureSlot(int priceType, OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.ExtendTreasureSlot(priceType, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                ExtendInven extendInven = p as ExtendInven;

                SyncToTreasureInven(extendInven.InvenNumber, extendInven.TreasureSlotNumber, extendInven.ExtendInvenNumber);

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
    }

    #endregion

    #region[강화&&기타 상점류]
    /// <summary>
    /// Enhances a treasure; the UpgradeTreasure reply's list replaces local treasure and equip
    /// data.
    /// </summary>
    public override void EnhanceTreasure(Int64 treasureUID, int priceType, OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.EnhanceTreasure(treasureUID, priceType, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                UpgradeTreasure result = p as UpgradeTreasure;
                SyncToTreasure(result.list);

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
    }

    /// <summary>
    /// Evolves a treasure; priceValue is sent along with the price type, and the returned treasure
    /// list replaces local treasure data.
    /// </summary>
    public override void EvolveTreasure(Int64 treasureUID, int priceType, int priceValue, OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.EvolveTreasure(treasureUID, priceType, priceValue, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                ITEMLIST treasuerelist = p as ITEMLIST;

                SyncToTreasure(treasuerelist.list);

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
    }
    #endregion
    #region[보물&&재료 합성][보물뽑기]
    /// <summary>
    /// Extracts the given items; the reply updates treasures and materials together.
    /// </summary>
    public override void Extract(List<PlayerData.UserItem> items , OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        // ConvertItemIdToStringList must return at least two strings, since the first two are sent
        // as the two request parameters.
        var parameters = MonoSingleton<PlayerData>.instance.ConvertItemIdToStringList(items);
        ServerManager.Network.Extract(parameters[0], parameters[1], (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                ExtractTreasureData extractInfo = p as ExtractTreasureData;

                SyncToTreasure(extractInfo.treasurelist);
                SyncToMaterial(extractInfo.materiallist);

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}
	/// <summary>
	/// Runs a gacha draw; butType is sent as given and the reply brings treasures and materials.
	/// </summary>
	public override void Gacha(int gachaId, int butType, OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.Gacha(gachaId, butType, (Packet p) =>
        {                
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                ExtractTreasureData gachainfo = p as ExtractTreasureData;
                SyncToTreasure(gachainfo.treasurelist);
                SyncToMaterial(gachainfo.materiallist);
                // The gacha's creation time from the reply is recorded for this gachaId, which the
                // free gacha state uses.
                MonoSingleton<PlayerData>.instance.SetFreeGacha(gachaId, gachainfo.GachaCreateTime);

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}
	#endregion
	

    #region[퀘스트 진행사항] 

    /// <summary>
    /// Sends progress for the given behaviors as quest type name, quest id and value.
    /// IsActiveLoading lets background updates run without the loading indicator, and the same flag
    /// decides whether it is turned off. After the quest lists are synced, Achieve_Episode quests
    /// whose progress now equals their goal and are not yet rewarded advance achievement progress.
    /// </summary>
    public override void UpdateQuest(List<UserBehavior> updatequestList, OnResult resultFunc, bool IsActiveLoading = true)
	{
        if (IsActiveLoading) MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        List<UpdateQuestinfo> sendupdate = new List<UpdateQuestinfo>();

        foreach (UserBehavior item in updatequestList)
        {
            // GetQuestInfo is used without a null check here, so each behavior's quest id must
            // exist in the quest table.
            QuestInfo type = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(item.m_QuestId);

            UpdateQuestinfo info = new UpdateQuestinfo();
            // The type goes over the wire as the enum member's name, not its number.
            info.t = type.Type.ToString();
            info.q = item.m_QuestId;
            info.v = item.m_Number;

            sendupdate.Add(info);
        }

        ServerManager.Network.UpdateQuest(sendupdate, (Packet p) =>
        {
            if(IsActiveLoading)
                MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                QUESTINFO questinfo = p as QUESTINFO;
                SyncToQuest(questinfo);

                for (int i = 0; i < updatequestList.Count; i++)
                {
                    QuestInfo quest = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(updatequestList[i].m_QuestId);
                    // Only quests from this update with an Achieve_Episode postcondition are
                    // checked; others and unknown ids are skipped.
                    if (quest == null || quest.Postcondition.Type != QuestTableMgr.PostconditionType.Achieve_Episode)
                        continue;

                    PlayerData.UserQuest userQuest = MonoSingleton<PlayerData>.instance.GetQuestData(quest.Id);
                    // Example: a quest with a postcondition value of 5 advances achievement
                    // progress only when the synced progress is exactly 5 and IsTakeReward is 0.
                    if (userQuest != null && userQuest.IsTakeReward == 0 && userQuest.Value == quest.Postcondition.Value)
                        MonoSingleton<AchievementTableMgr>.instance.UpdateAchieveProgress(userQuest.QuestId);
                }

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}

	/// <summary>
	/// Claims the reward of one quest. After CommonPacketHandler has delivered the result, it also
	/// advances achievement progress for quests that are not Achieve_Episode and runs
	/// CheckEpisodeQuest, so those updates happen after resultFunc has returned.
	/// </summary>
	public override void CompleteQuest(string questType, int questId, OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.CompleteQuest(questType, questId, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                QUESTINFO questinfo = p as QUESTINFO;
                SyncToQuest(questinfo);
                MonoSingleton<PlayerData>.instance.PlayerExp = questinfo.playerexp;
                MonoSingleton<PlayerData>.instance.PlayerLevel = questinfo.playerlevel;

                CommonPacketHandler(p, resultFunc);

                // Achieve_Episode quests are left out here because UpdateQuest advances them when
                // their progress reaches the goal.
                QuestInfo info = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(questId);
                if (info != null && info.Postcondition.Type != QuestTableMgr.PostconditionType.Achieve_Episode)
                {
                    MonoSingleton<AchievementTableMgr>.instance.UpdateAchieveProgress(info.Id);
                }
                CheckEpisodeQuest();
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}
    /// <summary>
    /// Finds the first Guide quest, in the order GetUserQuestListByType returns them, that is open
    /// and not yet rewarded, and stops there. If that quest's postcondition is EpisodeClear and the
    /// count of cleared quests for that episode has reached the episode's AchievementMaxCount, it
    /// reports one EpisodeClear behavior for the episode.
    /// </summary>
    void CheckEpisodeQuest()
    {
        List<PlayerData.UserQuest> UserQuestList = MonoSingleton<PlayerData>.instance.GetUserQuestListByType(PlayerData.QuestType.Guide);
        for (int i = 0; i < UserQuestList.Count; i++)
        {
            bool IsOpened = MonoSingleton<PlayerData>.instance.CheckOpenLimit(UserQuestList[i].QuestId);

            if (IsOpened == true && UserQuestList[i].IsTakeReward != 1)
            {
                // The table entry must exist for this quest id, since Find returns null for a
                // missing id and info is used without a check.
                QuestInfo info = MonoSingleton<QuestTableMgr>.instance.GetQuestListByType(QuestTableMgr.Quest_Type.Guide).Find(item => item.Id == UserQuestList[i].QuestId);
                if (info.Postcondition.Type == QuestTableMgr.PostconditionType.EpisodeClear)
                {
                    int maxcount = MonoSingleton<EpisodeTableMgr>.instance.GetEpisodeInfo(info.Postcondition.Id).AchievementMaxCount;
                    int achievecount = MonoSingleton<QuestTableMgr>.instance.GetQuestClearCountByEpisode(info.Postcondition.Id);
                    // Example: an episode with AchievementMaxCount 3 reports the clear once 3 or
                    // more of its quests are cleared.
                    if(maxcount <= achievecount)
                    {
                        MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.EpisodeClear, 1, info.Postcondition.Id, string.Empty, true);
                    }
                }
                // The break sits outside the EpisodeClear check, so only the first open unrewarded
                // Guide quest is examined, whatever its postcondition type.
                break;
            }
        }
    }
	
    /// <summary>
    /// Claims one mail. Besides the mail lists, the reply carries today's received social point,
    /// materials, and player experience and level, all applied before CommonPacketHandler.
    /// </summary>
    public override void ReceiveMail(Int64 messageUID, OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.ReceiveMail(messageUID, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                MailList maillist = p as MailList;
                MonoSingleton<PlayerData>.instance.m_TodayReceiveSocialPoint = maillist.socialofday;

                SyncToMail(maillist);
                SyncToMaterial(maillist.materiallist);

                MonoSingleton<PlayerData>.instance.PlayerExp = maillist.playerexp;
                MonoSingleton<PlayerData>.instance.PlayerLevel = maillist.playerlevel;

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}

	/// <summary>
	/// Claims all mail; handled like ReceiveMail, except that no material list is synced from this
	/// reply.
	/// </summary>
	public override void ReceiveAllMail(OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.ReceiveAllMail((Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                MailList maillist = p as MailList;
                MonoSingleton<PlayerData>.instance.m_TodayReceiveSocialPoint = maillist.socialofday;
                SyncToMail(maillist);

                MonoSingleton<PlayerData>.instance.PlayerExp = maillist.playerexp;
                MonoSingleton<PlayerData>.instance.PlayerLevel = maillist.playerlevel;

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}
    #endregion

    #region[이벤트 퀘스트 진행사항] 

    /// <summary>
    /// Sends event quest progress by event uid and value only; the reply syncs only the common
    /// fields, so local event quest data is not updated from it.
    /// </summary>
    public override void UpdateEventQuest(List<UserBehavior> updatequestList, OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        List<UpdateQuestEventInfo> sendupdate = new List<UpdateQuestEventInfo>();

        foreach (UserBehavior item in updatequestList)
        {
            UpdateQuestEventInfo info = new UpdateQuestEventInfo();
            info.EventUID = item.m_eventUID;
            info.Value = item.m_Number;

            sendupdate.Add(info);
        }

        ServerManager.Network.UpdateEventQuest(sendupdate, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
    }

    /// <summary>
    /// Completes one event quest by its uid; only the common fields are synced from the reply.
    /// </summary>
    public override void CompleteEventQuest(string eventUID, OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.CompleteEventQuest(eventUID, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
    }
    #endregion
    
    /// <summary>
    /// Loads lobby state: image notices, free gacha, experience and level, friend and mail request
    /// flags, ranking reward and completed buddies. The indicator is turned off in the reply; this
    /// method does not turn it on.
    /// </summary>
    public override void EnterLobby(OnResult resultFunc)
    {
        ServerManager.Network.EnterLobby((Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                // Scheduled local notifications are cancelled on each successful lobby entry when
                // a push helper exists.
                if(NativeHelperContainer.pushHelper)
                    NativeHelperContainer.pushHelper.CancelAllNotifications();
                LobbyInfo lobbyinfo = p as LobbyInfo;

                SyncToImage(lobbyinfo.imagenotice);
                SyncToFreeGacha(lobbyinfo.freegachalist);
                MonoSingleton<PlayerData>.instance.PlayerExp = lobbyinfo.playerexp;
                MonoSingleton<PlayerData>.instance.PlayerLevel = lobbyinfo.playerlevel;
                MonoSingleton<PlayerData>.instance.IsWaitFriendCheck = lobbyinfo.friendRequest;
                MonoSingleton<PlayerData>.instance.IsMailRequest = lobbyinfo.mailRequest;

                // The ranking reward is replaced only by a positive value, so a 0 in the reply
                // keeps the stored one.
                if (lobbyinfo.rankingreward > 0)
                {
                    MonoSingleton<PlayerData>.instance.rankingReward = lobbyinfo.rankingreward;
                }

                if (lobbyinfo.buddyList != null)
                {
                    SyncToEvolveCompleteBuddy(lobbyinfo.buddyList);
                }

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
    }

	/// <summary>
	/// Loads the ranking reward list of the given type; only the common fields are synced, and the
	/// caller reads the data from the packet passed to resultFunc.
	/// </summary>
	public override void GetOlympicList(RankingTableMgr.RankingRewardType type, OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
        ServerManager.Network.GetOlympicList(type, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            OlympicInfo info = p as OlympicInfo;
            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}

    /// <summary>
    /// Buys a special shop item. Each list in the reply is optional and synced only when present,
    /// so one handler covers rewards of any item kind; the event coin balance is taken from evt_it.
    /// </summary>
    public override void BuySpecialShopItem(int specialShopId, OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.BuySpecialShopItem(specialShopId, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                BuySpecialShopInfo info = p as BuySpecialShopInfo;
                MonoSingleton<PlayerData>.instance.m_evnetCoin = info.evt_it;

                if(info.characterlist != null)
                    SyncToItem(info.characterlist, ItemTableMgr.ItemInfo_ItemType.Character);
                if (info.treasurelist != null)
                    SyncToTreasure(info.treasurelist);
                if (info.materiallist != null)
                    SyncToMaterial(info.materiallist);
                if (info.consumableItemList != null)
                    SyncToConsumable(info.consumableItemList);

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}

	/// <summary>
	/// Buys a shop item; the social point balance and consumables come from the reply.
	/// </summary>
	public override void BuyShopItem(int shopId, OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.BuyShopItem(shopId, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                BuyShopInfo info = p as BuyShopInfo;
                MonoSingleton<PlayerData>.instance.m_SocialPoint = info.sp;
                SyncToConsumable(info.consumableItemList);

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
    }

	#region[랭킹정보]
	/// <summary>
	/// Loads an episode's ranking view; only the common fields are synced and the caller reads the
	/// rest from the packet.
	/// </summary>
	public override void GetViewEpisodeRank(int episodeId, OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.GetViewEpisodeRank(episodeId, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}

	/// <summary>
	/// Loads one page of the total ranking; the false argument selects the total list, while
	/// GetFriendRanking passes true. The reply sets the player's rank, score, page, page count,
	/// reward flags and refresh times.
	/// </summary>
	public override void GetRankingList(int page, int episodeId, RankingTableMgr.RankingRewardType type, OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
        ServerManager.Network.GetRankingList(page, episodeId, type, false, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                RankData rank = p as RankData;

                SyncToTotalRanks(rank);

                MonoSingleton<PlayerData>.instance.m_MyTotalRank = rank.my_rank.rank;
                MonoSingleton<PlayerData>.instance.m_MyTotalRankScore = rank.my_rank.score;
                MonoSingleton<PlayerData>.instance.m_MyRankPage = rank.my_rank.page;
                MonoSingleton<PlayerData>.instance.totalPageCount = rank.totalpagecount;

                if (rank.rankreward != null)
                {
                    // The loop breaks after its first pass, so only rankreward[0] is applied, and
                    // an empty array changes no reward flag.
                    for (int i = 0; i < rank.rankreward.Length; i++)
                    {
                        MonoSingleton<PlayerData>.instance.m_AbleWeeklyTotalRankReward = rank.rankreward[i].tw;
                        MonoSingleton<PlayerData>.instance.m_AbleWeeklyFriendRankReward = rank.rankreward[i].fw;

                        MonoSingleton<PlayerData>.instance.m_AbleDailyTotalRankReward = rank.rankreward[i].td;
                        MonoSingleton<PlayerData>.instance.m_AbleDailyFriendRankReward = rank.rankreward[i].fd;
                        break;
                    }
                }

                MonoSingleton<PlayerData>.instance.m_RankingRefreshTime_d = rank.refreshtime_d;
                MonoSingleton<PlayerData>.instance.m_RankingRefreshTime_w = rank.refreshtime_w;
                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}
	/// <summary>
	/// Loads the player's own ranking for an episode; the friend ids string is sent as given.
	/// </summary>
	public override void GetMyRanking(int episodeId, int weekly, string frienduserIds, OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.GetMyRanking(episodeId, weekly, frienduserIds, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                MyRankData myrank = p as MyRankData;

                // Only weekly 0 updates the stored total rank and score; other values only pass
                // the reply on to resultFunc.
                if (weekly == 0)	// 총랭킹
                {
                    MonoSingleton<PlayerData>.instance.m_MyTotalRank = myrank.rank;
                    MonoSingleton<PlayerData>.instance.m_MyTotalRankScore = myrank.score;
                }

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}

    /// <summary>
    /// Checks which ranking rewards can be claimed and stores the four weekly and daily flags when
    /// the reply is a RankRewardCheack.
    /// </summary>
    public override void GetRankRewardCheck(OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.GetRankRewardCheck((Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                RankRewardCheack rank = p as RankRewardCheack;

                if (rank != null)
                {
                    MonoSingleton<PlayerData>.instance.m_AbleWeeklyTotalRankReward = rank.rankreward.tw;
                    MonoSingleton<PlayerData>.instance.m_AbleWeeklyFriendRankReward = rank.rankreward.fw;

                    MonoSingleton<PlayerData>.instance.m_AbleDailyTotalRankReward = rank.rankreward.td;
                    MonoSingleton<PlayerData>.instance.m_AbleDailyFriendRankReward = rank.rankreward.fd;
                }

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
    }

    /// <summary>
    /// Loads the previous ranking results for all boards, sending the friend ids as one string
    /// built by ConvertFriendIdToString.
    /// </summary>
    public override void GetMyRankingRewardAll(List<PlayerData.UserFriend> friendusers, OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        string userfriends = MonoSingleton<PlayerData>.instance.ConvertFriendIdToString(friendusers);

        ServerManager.Network.GetMyRankingRewardAll(userfriends, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                RankingRewardAllData rank = p as RankingRewardAllData;

                if (rank != null)
                {
                    // Stored only when the reply has the expected type; otherwise the previous
                    // ranks stay as they were.
                    MonoSingleton<PlayerData>.instance.AddPrevAllRank(rank);
                }

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
    }

    /// <summary>
    /// Claims all ranking rewards; only the common fields are synced from the reply.
    /// </summary>
    public override void SendRankingRewardAll(OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
        
        ServerManager.Network.SendRankingRewardAll((Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
    }

	/// <summary>
	/// Same reply handling as GetRankingList, except that friend ranks and previous friend ranks
	/// are stored instead of total ranks; my_rank still goes to the m_MyTotalRank fields.
	/// useLoadingdIndicator lets callers load without showing the indicator.
	/// </summary>
	public override void GetFriendRanking(int page, int episodeId, RankingTableMgr.RankingRewardType type, OnResult resultFunc, bool useLoadingdIndicator)
	{
        if (useLoadingdIndicator)
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.GetRankingList(page, episodeId, type, true, (Packet p) =>
        {
            if (useLoadingdIndicator)
                MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                RankData rank = p as RankData;

                SyncToFriendRanks(rank);

                MonoSingleton<PlayerData>.instance.m_MyTotalRank = rank.my_rank.rank;
                MonoSingleton<PlayerData>.instance.m_MyTotalRankScore = rank.my_rank.score;
                MonoSingleton<PlayerData>.instance.m_MyRankPage = rank.my_rank.page;
                MonoSingleton<PlayerData>.instance.totalPageCount = rank.totalpagecount;

                if (rank.rankreward != null)
                {
                    for (int i = 0; i < rank.rankreward.Length; i++)
                    {
                        MonoSingleton<PlayerData>.instance.m_AbleWeeklyTotalRankReward = rank.rankreward[i].tw;
                        MonoSingleton<PlayerData>.instance.m_AbleWeeklyFriendRankReward = rank.rankreward[i].fw;

                        MonoSingleton<PlayerData>.instance.m_AbleDailyTotalRankReward = rank.rankreward[i].td;
                        MonoSingleton<PlayerData>.instance.m_AbleDailyFriendRankReward = rank.rankreward[i].fd;
                        break;
                    }
                }

                MonoSingleton<PlayerData>.instance.m_RankingRefreshTime_d = rank.refreshtime_d;
                MonoSingleton<PlayerData>.instance.m_RankingRefreshTime_w = rank.refreshtime_w;

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}
	#endregion

	/// <summary>
	/// Asks the server to allow a revival for the given count; a reply without error can still
	/// refuse it.
	/// </summary>
	public override void InGameRevival(int reviveCount, OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.InGameRevival(reviveCount, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                InGameRevivalPacket info = p as InGameRevivalPacket;
                // Only r equal to 1 counts as success; any other value sends false to resultFunc
                // directly, without NetworkErrorMsg and without syncing the common fields.
                if (info.r == 1)
                {
                    CommonPacketHandler(p, resultFunc);
                }
                else
                {
                    resultFunc(p, false);
                }
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}
	

	/// <summary>
	/// Buys consumables, or with randombuycount the random booster, whose effect the reply gives.
	/// </summary>
	public override void BuyConsumableItem(int itemId, int randombuycount, OnResult resultFunc, int count)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        // The count is sent after randombuycount, though it is the last parameter of this method.
        ServerManager.Network.BuyConsumableItem(itemId, randombuycount, count, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                BuyItemInfo iteminfo = p as BuyItemInfo;
                SyncToConsumable(iteminfo.consumableitemlist);
                // The random booster stored locally is the one the reply reports, replacing the
                // previous value.
                MonoSingleton<PlayerData>.instance.m_RandomBooster = iteminfo.randombooster;

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}
	//랭킹보상
	public override void RankingReward(string rank, int episodeId, string rewardtype, RankingTableMgr.RankingRewardType type, OnResult resultFunc)
	{
        // rank and rewardtype are passed through as strings; the remaining ranking reward value
        // comes back in the reply.
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.RankingReward(rank, episodeId, rewardtype, type, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                RankRweard rankingRweard = p as RankRweard;
                MonoSingleton<PlayerData>.instance.rankingReward = rankingRweard.rankingreward;

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}

	/// <summary>
	/// Sets the platform id used for mail; only the common fields are synced from the reply.
	/// </summary>
	public override void SetMailPlatformID(string mainPlatformId, OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.setMailPlatformID(mainPlatformId, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}

	#region[재료 상점 류]
	/// <summary>
	/// Buys a number of one material; both materials and consumables are synced from the reply.
	/// </summary>
	public override void BuyMaterial(int buyItemId, int buyNumber, int priceType, OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.BuyMaterial(buyItemId, buyNumber, priceType, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                BuyMaterialInfo materialinfo = p as BuyMaterialInfo;
                SyncToMaterial(materialinfo.materiallist);
                SyncToConsumable(materialinfo.consumableitemlist);

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}

	/// <summary>
	/// Loads the medal shop; the reply goes through SyncToMedalShop, which skips a null cast
	/// result.
	/// </summary>
	public override void MedalStore(OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.MedalStore((Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                MedalShopItemData MedalStore = p as MedalShopItemData;

                SyncToMedalShop(MedalStore);

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}
	
	/// <summary>
	/// Refreshes the medal shop items; the reply is handled exactly as in MedalStore.
	/// </summary>
	public override void MedalShopItemRefresh(OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.MedalShopItemRefresh((Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                MedalShopItemData MedalStore = p as MedalShopItemData;

                SyncToMedalShop(MedalStore);

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}

	/// <summary>
	/// Buys one medal shop item; the ranking reward value and the materials come from the reply.
	/// </summary>
	public override void BuyMedalShop(int medalShopId, OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.BuyMedalShop(medalShopId, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                MedalShopBuyInfo medalBuy = p as MedalShopBuyInfo;
                MonoSingleton<PlayerData>.instance.rankingReward = medalBuy.rankingreward;

                SyncToMaterial(medalBuy.materiallist);
                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}
	#endregion

    /// <summary>
    /// Sends the store purchase to the server: order id, product id and purchase token from the
    /// payload, plus transaction id, signature, receipt, market type, passBuy and
    /// HttpNetwork.offlineMode. On success it stores a returned payload when present and updates
    /// each listed market order in InAppPurchaseTableMgr.
    /// </summary>
    public override void BuyPurchaseItem(InAppPurchaseTableMgr.IAPPayLoad payload, string TransactionId, string signature, string receipt, int marketType, int passBuy, OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.BuyPurchaseItem(payload.orderId, payload.productId, payload.purchaseToken, TransactionId, signature, receipt, marketType, passBuy, HttpNetwork.offlineMode, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                IAPInfo info = p as IAPInfo;
                if(info.iappayload != null)
                    MonoSingleton<PlayerData>.instance.m_IAP_PayLoad = info.iappayload;

                // marketorder is read without a null check, so the reply must carry an array,
                // which may be empty.
                for (int i = 0; i < info.marketorder.Length; i++)
                {
                    MonoSingleton<InAppPurchaseTableMgr>.instance.UpdateInAppPurchaseListItem(info.marketorder[i].i, info.marketorder[i].f);
                }

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                // On an error the UI indicator layer is cleared too, in addition to the server
                // layer turned off above.
                MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.UI);
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}

    #region [유저정보]
	/// <summary>
	/// Sends the player's age to the server; the local age gate preference is not changed here.
	/// </summary>
	public override void AgeChange(int age, OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.AgeChange(age, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}

    /// <summary>
    /// Sends the secession value as given; checkUserUnlink calls this with 0 when the player picks
    /// Yes.
    /// </summary>
    public override void UserSecession(int isSecession, OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.UserSecession(isSecession, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                PlayerDelayQueue playerDelayInfo = p as PlayerDelayQueue;
                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
    }

	/// <summary>
	/// Sets whether Obnenix messages are received. The server's 0 or 1 becomes the local bool.
	/// </summary>
	public override void SetReceiveObneNixMsg(int isAllowToReceive, OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.SetReceiveObneNixMsg(isAllowToReceive, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                ToReceiveObneNixMagInfo info = p as ToReceiveObneNixMagInfo;
                MonoSingleton<PlayerData>.instance.m_IsAllowtoreceivekakaomsg = (info.allowtoreceivekakaomsg == 0) ? false : true;

                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
	}

	/// <summary>
	/// Records Obnenix game messages on the server, then sends the actual Obnenix message to each
	/// friend for the new-record template.
	/// </summary>
	public override void SendObneNixGameMessage(List<PlayerData.UserFriend> sendFriends, int templateId, long value, OnResult resultFunc)
    {
        // Recipients are turned into a platform id string by ConvertStringToPlatformId, and the
        // indicator is turned off only once the server replies, in either branch.
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
        string sendfriends = MonoSingleton<PlayerData>.instance.ConvertStringToPlatformId(sendFriends);
        ServerManager.Network.SendObneNixGameMessage(sendfriends, (Packet p) =>
        {
            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                ObnenixMessageData obnenixGameMessageinfo = p as ObnenixMessageData;
                // Example: a totalsendcount of 12 leaves 50 - 12 = 38 as the remaining message
                // count; SyncToLogin sets the same value at login.
                PlatformHelper.obnenix_remaining_gamemsg_count = 50 - obnenixGameMessageinfo.totalsendcount;
                MonoSingleton<PlayerData>.instance.rankingReward = obnenixGameMessageinfo.rankingreward;
                // CommonPacketHandler runs before any platform message is sent, so resultFunc
                // returns before the per-friend results, which only trigger
                // StagePopupBoast.m_ClearUIHandler.
                CommonPacketHandler(p, resultFunc);

                Hashtable hash = null;

                // Only the new-record template builds a payload. For any other template, nothing
                // is sent through Obnenix.
                if (templateId == PlatformHelper.obnenix_gamemsg_newrecordIdTemplateId)
                {
                    hash = UTIL.Hash("sender_name", MonoSingleton<PlayerData>.instance.m_NickName, "tag1", value);
                }

                if (hash != null)
                {
                    foreach (var item in sendFriends)
                    {
                        // Friends without a platform id cannot receive a Obnenix message and are
                        // skipped.
                        if (item.PlatformId == string.Empty)
                            continue;
                        // The friend info is looked up by platform id to get the id that the
                        // platform message needs.
                        ObnenixFriendInfo friendinfo = MonoSingleton<PlayerData>.instance.GetPlatformFriendInfo(item.PlatformId);
                        NativeHelperContainer.platformHelper.SendObnenixMessage(templateId, friendinfo.id, (bool success) =>
                        {
                            if (success && StagePopupBoast.m_ClearUIHandler != null)
                                StagePopupBoast.m_ClearUIHandler();
                        }, hash);
                    }
                }
            }
            else
            {
                MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
    }

	/// <summary>
	/// Reloads best scores and passes the whole reply array to PlayerData.SyncToEpisodeBestScore,
	/// unlike GameResult, which passes only its first entry through the private wrapper.
	/// </summary>
	public override void GetMyEpisodeBestScore(OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.GetMyEpisodeBestScore((Packet p) =>
            {
                MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

                if (p.ERROR == GameErrorCode.ERROR_NONE)
                {
                    EpisodeBestScore episodebestscore = p as EpisodeBestScore;
                    MonoSingleton<PlayerData>.instance.SyncToEpisodeBestScore(episodebestscore.myepisodebestscore);
                    CommonPacketHandler(p, resultFunc);
                }
                else
                {
                    MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                }
            });
	}
	#endregion

    /// <summary>
    /// Tells the server the Facebook id has changed; only the common fields are synced from the
    /// reply.
    /// </summary>
    public override void FacebookIdIsChanged(string id, OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.FacebookIdIsChanged(id, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                CommonPacketHandler(p, resultFunc);
            }
        });
    }

    #region [버디]

    /// <summary>
    /// Equips a buddy on a character. bd_tf equal to 1 confirms the change, and then the local
    /// buddy found by uid is marked equipped; a buddy not held locally is left out.
    /// </summary>
    public override void EquipBuddy(Int64 charUID, Int64 buddyUID, OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.EquipBuddy(charUID, buddyUID, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                BuddyBehaviorinfo info = p as BuddyBehaviorinfo;
                if (info.bd_tf == 1)
                {
                    PlayerData.UserBuddyItem item = MonoSingleton<PlayerData>.instance.GetBuddyDataByUID(buddyUID);
                    if(item != null)
                    {
                        item.IsEquiped = true;
                    }
                }
                CommonPacketHandler(p, resultFunc);
            }
        });
    }

    /// <summary>
    /// Unequips a buddy; as in EquipBuddy, the local flag changes only when bd_tf is 1 and the
    /// buddy is found.
    /// </summary>
    public override void UnEquipBuddy(Int64 charUID, Int64 buddyUID, OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.UnEquipBuddy(charUID, buddyUID, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                BuddyBehaviorinfo info = p as BuddyBehaviorinfo;
                if (info.bd_tf == 1)
                {
                    PlayerData.UserBuddyItem item = MonoSingleton<PlayerData>.instance.GetBuddyDataByUID(buddyUID);
                    if (item != null)
                    {
                        item.IsEquiped = false;
                    }
                }
                CommonPacketHandler(p, resultFunc);
            }
        });
    }

    /// <summary>
    /// Binds a buddy to a character. On a confirmed reply each returned buddy is added through
    /// AddBuddy and each returned material through AddMaterial.
    /// </summary>
    public override void SetImPrinting(Int64 charUID, int CharID, Int64 buddyUID, OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.SetImPrinting(charUID, CharID, buddyUID, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                CustomNetwork.BuddyEvolveInfo info = p as CustomNetwork.BuddyEvolveInfo;
                if (info.bd_tf == 1)
                {
                    if (info.buddy_info != null)
                    {
                        for (int i = 0; i < info.buddy_info.Length; i++)
                        {
                            // A buddy bound to a character uid but sent without a character id
                            // gets the id from the local character list. Example: cu 42 with ci 0
                            // takes ci from GetCharacterID(42), while cu 0 leaves ci as sent.
                            if (info.buddy_info[i].cu > 0 && info.buddy_info[i].ci == 0)
                                info.buddy_info[i].ci = MonoSingleton<PlayerData>.instance.GetCharacterID(info.buddy_info[i].cu);
                            MonoSingleton<PlayerData>.instance.AddBuddy(new PlayerData.UserBuddyItem(info.buddy_info[i]));
                        }
                    }
                    if (info.material_info != null)
                    {
                        for (int i = 0; i < info.material_info.Length; i++)
                        {
                            MonoSingleton<PlayerData>.instance.AddMaterial(new PlayerData.UserItem(info.material_info[i]));
                        }
                    }
                    
                }
                CommonPacketHandler(p, resultFunc);
            }
        });
    }

    /// <summary>
    /// Unbinds a buddy. On a confirmed reply the local buddy's character uid and id are set to 0
    /// and both its flags cleared, without waiting for a buddy list from the server.
    /// </summary>
    public override void UnSetImPrinting(Int64 charUID, int CharID, Int64 buddyUID, OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.UnSetImPrinting(charUID, CharID, buddyUID, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                BuddyBehaviorinfo info = p as BuddyBehaviorinfo;
                if (info.bd_tf == 1)
                {
                    PlayerData.UserBuddyItem buddyData = MonoSingleton<PlayerData>.instance.GetBuddyDataByUID(buddyUID);
                    if (buddyData != null)
                    {
                        buddyData.CharacterUID = 0;
                        buddyData.CharacterId = 0;
                        buddyData.IsEquiped = false;
                        buddyData.IsSoulMate = false;
                        // The local count of item 1001002 drops by one and never below zero; the
                        // reply carries no item list for it.
                        PlayerData.UserItem userData = MonoSingleton<PlayerData>.instance.GetUserItem(1001002);
                        if (userData != null && userData.Number > 0)
                        {
                            userData.Number--;
                        }
                    }
                }
                CommonPacketHandler(p, resultFunc);
            }
        });
    }

    /// <summary>
    /// Evolves a buddy; the reply's buddies and materials are added as in SetImPrinting, without
    /// the character id fill-in.
    /// </summary>
    public override void EvolveBuddy(Int64 buddyUID, OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.EvolveBuddy(buddyUID, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                CustomNetwork.BuddyEvolveInfo info = p as CustomNetwork.BuddyEvolveInfo;
                if (info.bd_tf == 1)
                {
                    if (info.buddy_info != null)
                    {
                        for (int i = 0; i < info.buddy_info.Length; i++)
                        {
                            MonoSingleton<PlayerData>.instance.AddBuddy(new PlayerData.UserBuddyItem(info.buddy_info[i]));
                        }
                    }
                    if (info.material_info != null)
                    {
                        for (int i = 0; i < info.material_info.Length; i++)
                        {
                            MonoSingleton<PlayerData>.instance.AddMaterial(new PlayerData.UserItem(info.material_info[i]));
                        }
                    }
                }
                CommonPacketHandler(p, resultFunc);
            }
        });
    }

    /// <summary>
    /// Lowers a buddy's evolution; the reply's buddies and materials are added as in EvolveBuddy.
    /// </summary>
    public override void DownEvolveBuddy(Int64 buddyUID, OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.DownEvolveBuddy(buddyUID, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                CustomNetwork.BuddyEvolveInfo info = p as CustomNetwork.BuddyEvolveInfo;
                if (info.bd_tf == 1)
                {
                    if (info.buddy_info != null)
                    {
                        for (int i = 0; i < info.buddy_info.Length; i++)
                        {
                            MonoSingleton<PlayerData>.instance.AddBuddy(new PlayerData.UserBuddyItem(info.buddy_info[i]));
                        }
                    }
                    if (info.material_info != null)
                    {
                        for (int i = 0; i < info.material_info.Length; i++)
                        {
                            MonoSingleton<PlayerData>.instance.AddMaterial(new PlayerData.UserItem(info.material_info[i]));
                        }
                    }
                    // After the reply is applied, the local count of item 1001001 drops by one
                    // when it is above zero.
                    PlayerData.UserItem userData = MonoSingleton<PlayerData>.instance.GetUserItem(1001001);
                    if (userData != null && userData.Number > 0)
                    {
                        userData.Number--;
                    }
                }
                CommonPacketHandler(p, resultFunc);
            }
        });
    }

    /// <summary>
    /// Cancels a buddy evolution; the reply's buddies and materials are added as in EvolveBuddy.
    /// </summary>
    public override void CancelEvolveBuddy(Int64 buddyUID, OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.CancelEvolveBuddy(buddyUID, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                CustomNetwork.BuddyEvolveInfo info = p as CustomNetwork.BuddyEvolveInfo;
                if (info.bd_tf == 1)
                {
                    if (info.buddy_info != null)
                    {
                        for (int i = 0; i < info.buddy_info.Length; i++)
                        {
                            MonoSingleton<PlayerData>.instance.AddBuddy(new PlayerData.UserBuddyItem(info.buddy_info[i]));
                        }
                    }
                    if (info.material_info != null)
                    {
                        for (int i = 0; i < info.material_info.Length; i++)
                        {
                            MonoSingleton<PlayerData>.instance.AddMaterial(new PlayerData.UserItem(info.material_info[i]));
                        }
                    }
                }
                CommonPacketHandler(p, resultFunc);
            }
        });
    }

    /// <summary>
    /// Evolves a buddy at once; the reply is handled exactly as in EvolveBuddy.
    /// </summary>
    public override void DirectEvolveBuddy(Int64 buddyUID, OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.DirectEvolveBuddy(buddyUID, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                CustomNetwork.BuddyEvolveInfo info = p as CustomNetwork.BuddyEvolveInfo;
                if (info.bd_tf == 1)
                {
                    if (info.buddy_info != null)
                    {
                        for (int i = 0; i < info.buddy_info.Length; i++)
                        {
                            MonoSingleton<PlayerData>.instance.AddBuddy(new PlayerData.UserBuddyItem(info.buddy_info[i]));
                        }
                    }
                    if (info.material_info != null)
                    {
                        for (int i = 0; i < info.material_info.Length; i++)
                        {
                            MonoSingleton<PlayerData>.instance.AddMaterial(new PlayerData.UserItem(info.material_info[i]));
                        }
                    }
                }
                CommonPacketHandler(p, resultFunc);
            }
        });
    }
    #endregion

    /// <summary>
    /// No indicator is used, and on success resultFunc gets true directly, without
    /// CommonPacketHandler.
    /// </summary>
    public override void DeleteOldAccountForUnitTesting(OnResult resultFunc)
    {
        ServerManager.Network.DeleteOldAccountForUnitTesting((Packet p) => 
        {
            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                resultFunc(p, true);
            }
        });
    }

    /// <summary>
    /// Sends coin, cash and stamina values to the server. Stamina is set from the CommonPacket
    /// reply's st field, and CommonPacketHandler then reads st again through reflection when the
    /// reply type declares it, along with coin and cash.
    /// </summary>
    public override void UpdateUserData(Int64 Coin, int Cash, int Stemina, OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.UpdateUserData(Coin, Cash, Stemina,(Packet p) => 
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                CommonPacket info = p as CommonPacket;

                MonoSingleton<PlayerData>.instance.Stamina = info.st;

                CommonPacketHandler(p,resultFunc);
            }
        });
    }

    /// <summary>
    /// On success resultFunc gets true directly, without CommonPacketHandler, so common fields in
    /// this reply are not applied.
    /// </summary>
    public override void UserSendMail(int itemid, int value, OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.UserSendMail(itemid, value, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                resultFunc(p, true);
            }
        });
    }

    /// <summary>
    /// Only the common fields are synced from the reply, so items of other kinds are not reloaded
    /// here.
    /// </summary>
    public override void GetAllPieceOfCharacter100(OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.GetAllPieceOfCharacter100((Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                CommonPacketHandler(p, resultFunc);
            }
        });
    }

    /// <summary>
    /// After the server call succeeds, the treasure list is reloaded through
    /// PlayerDataMgr.GetTreasureList.
    /// </summary>
    public override void GetAllTreasure(OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.GetAllTreasure((Packet p) =>
        {
            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                // The indicator turned on at the start is turned off here, in the reload's success
                // callback.
                MonoSingleton<PlayerDataMgr>.instance.GetTreasureList((Packet p2, bool success2) =>
                {
                    if (success2)
                    {
                        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                    }
                });
            }
        });
	}

	/// <summary>
	/// Sends a user code check; only the common fields are synced from the reply.
	/// </summary>
	public override void CheckUserCode(OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.CheckUserCode((Packet p) => 
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                CommonPacketHandler(p, resultFunc);
            }
        });
	}

    /// <summary>
    /// Registers the start of an ad. The reply's uid is found by reflection, read as int and stored
    /// in AdUID as a string, the form AdEnd takes. On success the indicator is not turned off in
    /// this callback.
    /// </summary>
    public override void AdStart(int type, OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.AdStart(type, (Packet p) =>
        {
            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                FieldInfo fieldinfo = p.GetType().GetField("uid");
                if (fieldinfo != null)
                {
                    // As in CommonPacketHandler, the cast unboxes, so the uid field must be
                    // declared int.
                    int uid = (int)fieldinfo.GetValue(p);
                    MonoSingleton<PlayerData>.instance.AdUID = uid.ToString();
                }
                CommonPacketHandler(p, resultFunc);
            }
            else
                MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
        });
    }

    /// <summary>
    /// Reports the end of an ad with the uid from AdStart; the common fields of the reply carry any
    /// reward.
    /// </summary>
    public override void AdEnd(string uid, int type, OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.AdEnd(uid, type, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                CommonPacketHandler(p, resultFunc);
            }
        });
    }

    /// <summary>
    /// Reloads cash and coin, which arrive through the common fields.
    /// </summary>
    public override void GetCashCoin(OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.GetCashCoin((Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                CommonPacketHandler(p, resultFunc);
            }
        });
    }

    // 가이드라인 보물 슬롯
    public override void BuyRunnerTreasureSlot(OnResult resultFunc)
    {
        // Buys the runner treasure slot; the slot state is taken from the reply's
        // TreasureExclusiveSlot.
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
        ServerManager.Network.BuyRunnerTreasureSlot((Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                ExtendInven extend = p as ExtendInven;
                MonoSingleton<PlayerData>.instance.m_RunnerTreasureSlotOpened = extend.TreasureExclusiveSlot;
                CommonPacketHandler(p, resultFunc);
            }
        });
    }

    /// <summary>
    /// Buys a package, then looks for an EventBM quest whose postcondition id equals this package's
    /// purchase info id and counts one more purchase toward it. If that purchase does not reach the
    /// quest's goal, it records the behavior and delivers the result; if it does, it also completes
    /// the quest on the server and delivers the result from that completion's callback.
    /// </summary>
    public override void BuyDiaPackage(int packageId, OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.ButDiaPackage(packageId, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                InAppPurchaseInfo info = MonoSingleton<InAppPurchaseTableMgr>.instance.GetInAppPurchaseInfo(packageId);
                if (info != null)
                {
                    QuestInfo Questinfo = MonoSingleton<QuestTableMgr>.instance.GetQuestListByType(QuestTableMgr.Quest_Type.EventBM).Find(item => item.Postcondition.Id == info.Id);
                    if (Questinfo != null)
                    {
                        UserBehavior behavior = MonoSingleton<UserBehaviorMgr>.instance.GetUserBehaviorData(Questinfo.Id);
                        // Example: a goal of 3 with m_Number 1 gives 1 + 1 < 3, so only the
                        // behavior is recorded; with m_Number 2, 2 + 1 is not below 3, so the
                        // quest is completed too.
                        if (behavior.m_Number + 1 < Questinfo.Postcondition.Value)
                        {
                            MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.LimitInAppParchase, 1, Questinfo.Postcondition.Id, string.Empty, true);
                            if (StageBM.m_SuccessPucharse_Handler != null)
                                StageBM.m_SuccessPucharse_Handler(info.Id);
                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.LimitInAppParchase, 1, Questinfo.Postcondition.Id, string.Empty, true);
                            // The completion callback passes the package reply p, not p3, to
                            // CommonPacketHandler and does so whatever success1 is.
                            MonoSingleton<PlayerDataMgr>.instance.CompleteQuest(Questinfo.Type.ToString(), Questinfo.Id, (Packet p3, bool success1) =>
                            {
                                GAHelper.GALogEvent(GAHelper.GAEventCategory.Quest, "GetReward", Questinfo.Type.ToString(), Questinfo.Id);
                                if (StageBM.m_SuccessPucharse_Handler != null)
                                    StageBM.m_SuccessPucharse_Handler(info.Id);
                                CommonPacketHandler(p, resultFunc);
                            });
                        }
                    }
                }
            }
        });
    }

	#region[이벤트 관련]
    /// <summary>
    /// Claims the accumulated score reward of an episode; the common fields of the reply carry it.
    /// </summary>
    public override void GetAccumulatedScoreReward(int episodeId, OnResult resultFunc)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        ServerManager.Network.GetAccumulatedScoreReward(episodeId, (Packet p) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            if (p.ERROR == GameErrorCode.ERROR_NONE)
            {
                CommonPacketHandler(p, resultFunc);
            }
            else
            {
                MonoSingleton<PlayerDataMgr>.instance.NetworkErrorMsg(p.ERROR, resultFunc);
            }
        });
    }
	#endregion

    /// <summary>
    /// No request is sent; resultFunc receives a null packet and true at once, so its callback must
    /// accept a null packet.
    /// </summary>
    public override void AdvancementCharacter(Int64 charUID, int buyCount, OnResult resultFunc)
	{
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

        resultFunc(null, true);
	}

    #region[Security Helper] 
    /// <summary>
    /// Applies the handshake reply: l becomes the error-log switch through Convert.ToBoolean, t is
    /// cast to the server type enum, v is stored as the passed iOS version, and eu counts as an EU
    /// country for any value except "n".
    /// </summary>
    private void SyncToConnectInit(ConnectInitInfo info)
    {
        MonoSingleton<PlayerData>.instance.availableSendErrorLog = Convert.ToBoolean(info.l);
        MonoSingleton<PlayerData>.instance.ServerType = (GamePath.EnumServerType)info.t;
        MonoSingleton<PlayerData>.instance.passed_iOSVersion = info.v;
        // Example: eu "n" gives false and "y" gives true.
        MonoSingleton<PlayerData>.instance.isEUcountry = (info.eu.Equals("n")) ? false : true;

        // 로그를 안쓰기로 설정되어 있을 경우 리스너 지움
        if (!MonoSingleton<PlayerData>.instance.availableSendErrorLog)
            MonoSingleton<Log>.instance.RemoveListener();
    }

    /// <summary>
    /// Fills PlayerData, ServerManager, GameDefine and AdManager values from the login reply. Order
    /// matters in places: characters are synced before the current character uid is looked up from
    /// login.characterid, and QuestRenewal is reset so the next GetQuestList checks for pending
    /// refreshes. It also sets the analytics user id, logs a connect event, and logs out of
    /// Facebook when a session exists but the server has no Facebook id for the account.
    /// </summary>
    private void SyncToLogin(LoginInfo login)
    {
        MonoSingleton<PlayerData>.instance.m_UserId = login.userid;
        MonoSingleton<PlayerData>.instance.UserCode = login.usercode;
        // A UserCode of 3 or more turns DevUserViewState on; lower codes leave it as it was, since
        // it is not set to false here.
        if (MonoSingleton<PlayerData>.instance.UserCode >= 3)
            MonoSingleton<PlayerData>.instance.DevUserViewState = true;
        MonoSingleton<PlayerData>.instance.m_NickName = login.nickname;
        // A null nickname becomes an empty string so later string use does not meet null.
        if (MonoSingleton<PlayerData>.instance.m_NickName == null)
        {
            MonoSingleton<PlayerData>.instance.m_NickName = String.Empty;
        }
        MonoSingleton<PlayerData>.instance.m_NumChangeNickName = login.numchangenickname;
        MonoSingleton<PlayerData>.instance.PlayerExp = login.playerexp;
        MonoSingleton<PlayerData>.instance.PlayerLevel = login.playerlevel;
        MonoSingleton<PlayerData>.instance.m_relaytype = login.relay_type;
        MonoSingleton<PlayerData>.instance.m_CountryCode = login.cc;
        // Each button flag arrives as an int and only 1 counts as true.
        GameDefine.AdLobby = (login.ad_btn == 1) ? true : false;
        GameDefine.FaceBookConnect = (login.fb_btn == 1) ? true : false;
        GameDefine.CreditOption = (login.cr_btn == 1) ? true : false;
        MonoSingleton<PlayerData>.instance.m_SocialPoint = login.sp;
        MonoSingleton<ServerManager>.instance.seqNum = login.seqnum;
        MonoSingleton<PlayerData>.instance.m_RandomBooster = login.randombooster;
        MonoSingleton<PlayerData>.instance.rankingReward = login.rankingreward;
        MonoSingleton<PlayerData>.instance.m_PushId = login.pushid;
        MonoSingleton<PlayerData>.instance.m_IAP_PayLoad = login.iap_payload;
        // Only the first attendance entry is read, and an empty array keeps the previous
        // attendance values; the array itself must not be null.
        if (login.attendancerewards.Length > 0)
        {
            MonoSingleton<PlayerData>.instance.m_AttendanceId = login.attendancerewards[0].i;
            MonoSingleton<PlayerData>.instance.m_AttendanceReceiveRewardCount = login.attendancerewards[0].r;
            MonoSingleton<PlayerData>.instance.m_NewbieAttendanceReceiveRewardCount = login.attendancerewards[0].r7;
        }
        // Obnenix message receiving is reset to off at each login and is set later only through
        // SetReceiveObneNixMsg.
        MonoSingleton<PlayerData>.instance.m_IsAllowtoreceivekakaomsg = false;
        MonoSingleton<PlayerData>.instance.AdOpenPrevSec_1 = login.sec1;
        MonoSingleton<PlayerData>.instance.AdOpenPrevSec_3 = login.sec3;
        MonoSingleton<PlayerData>.instance.AdOpenPrevSec_4 = login.sec4;
        // The three ad counters map v_cnt1, v_cnt2 and v_cnt4 to receivedCountPerDay_1, _3 and _4
        // in that order.
        AdManager.receivedCountPerDay_1 = login.v_cnt1;
        AdManager.receivedCountPerDay_3 = login.v_cnt2;
        AdManager.receivedCountPerDay_4 = login.v_cnt4;

        // 가이드라인 보물 슬롯
        MonoSingleton<PlayerData>.instance.m_RunnerTreasureSlotOpened = login.TreasureExclusiveSlot;

        // treasure
        SyncToTreasureInven(login.treasureinvennumber, login.treasureslotnumber, login.ExtendNumberOfTreasureInven);
        // Characters are synced before SyncToCharacterId below, because GetCharacterUID maps
        // login.characterid to a uid through the local character list.
        SyncToItem(login.characterlist, ItemTableMgr.ItemInfo_ItemType.Character);
        SyncToTreasure(login.treasurelist);
        SyncToConsumable(login.consumableItemList);
        SyncToMaterial(login.materiallist);
        SyncToBuddy(login.buddyList);

        // bmo map character id
        MonoSingleton<PlayerData>.instance.m_BMOMapCharacterId = login.bmo_characterid;

        // If the lookup gives 0, SyncToCharacterId logs an error and leaves the current character
        // unchanged.
        SyncToCharacterId(MonoSingleton<PlayerData>.instance.GetCharacterUID(login.characterid), login.RelayCharacterId);

        SyncToDailyQuestID(login.dailyquestids);

        SyncToImage(login.imagenotice);
        SyncToFreeGacha(login.freegachalist);

        // Normal, daily and weekly quest lists are added in that order, followed by the event
        // quests.
        MonoSingleton<PlayerData>.instance.AddQuest(login.normallist);
        MonoSingleton<PlayerData>.instance.AddQuest(login.dailyllist);
        MonoSingleton<PlayerData>.instance.AddQuest(login.weeklyllist);
        MonoSingleton<PlayerData>.instance.AddQuestEvents(login.eventquestlist);

        MonoSingleton<PlayerData>.instance.FriendGiftRefreshTime = login.friendgiftrefreshtime;

        MonoSingleton<PlayerData>.instance.SyncToSendedInviteFriends();

        // 로그인 패킷에서 송수신 메시지 잔여량을 받아와서 세팅해준다.
        PlatformHelper.obnenix_remaining_gamemsg_count = 50 - login.totalsendcount;

        MonoSingleton<PlayerData>.instance.SyncToFirstPurchase(login.marketorder);

        // The relay ids are applied again here without the empty or "0" check that
        // SyncToCharacterId uses, so this value is what remains in m_CurCharacterItemIDs.
        MonoSingleton<PlayerData>.instance.m_CurCharacterItemIDs = Utils.ConvertToIntList(login.RelayCharacterId);
        MonoSingleton<PlayerData>.instance.SetRelayCharacterList();

        // The LoginInfo is passed as a Packet, and its event fields are read by reflection.
        SyncToGameEvent(login);

        // 퀘스트 리롤페이지를 탭해도 리롤정보를 받아오지 못하여, int값을 이용하여, 로비에 들어가기 이전에는 무조건 리롤정보를 받아오도록 수정.
        PlayerPrefs.SetInt("QuestRenewal", 0);
        
		// Both the distance and the best-score data are filled from the same array.
		MonoSingleton<PlayerData>.instance.SyncToEpisodeDistance(login.myepisodebestscore);
        MonoSingleton<PlayerData>.instance.SyncToEpisodeBestScore(login.myepisodebestscore);
        
        // The user id is set before the connect event is logged, and the event carries the level
        // just stored.
        GAHelper.GASetUserID(MonoSingleton<PlayerData>.instance.m_UserId.ToString());
        GAHelper.GALogEvent(GAHelper.GAEventCategory.Connect, "In", string.Empty, MonoSingleton<PlayerData>.instance.PlayerLevel);

        // 페이스북 세션이 연결 된 상태로 DB에 연결된 Facebook ID가 없을 경우 로그아웃 시킨다.
        if (GameDefine.bUseFaceBook && NativeHelperContainer.facebookHelper.CheckFaceBookLogin() && string.IsNullOrEmpty(login.facebookid))
        {
            NativeHelperContainer.facebookHelper.Logout();
            Debug.Log("DB-Facebook ID null. Facebook Logout");
        }
    }
    /// <summary>
    /// Passes the array to SyncUserItem without a null check; the ITEMLIST overload below checks
    /// for null first.
    /// </summary>
    private void SyncToItem(ServerItemInfo[] items, ItemTableMgr.ItemInfo_ItemType type)
    {
        MonoSingleton<PlayerData>.instance.SyncUserItem(items, type);
    }
    /// <summary>
    /// A null ITEMLIST, such as a failed cast of the reply, syncs nothing.
    /// </summary>
    private void SyncToItem(ITEMLIST item, ItemTableMgr.ItemInfo_ItemType type)
    {
        if (item != null)
            MonoSingleton<PlayerData>.instance.SyncUserItem(item.list, type);
    }
    private void SyncToMaterial(MaterialInfo[] items)
    {
        MonoSingleton<PlayerData>.instance.SyncUserItem(items, ItemTableMgr.ItemInfo_ItemType.Material);
    }
    private void SyncToConsumable(ConsumableItemInfo[] items)
    {
        MonoSingleton<PlayerData>.instance.SyncUserItem(items, ItemTableMgr.ItemInfo_ItemType.ConsumableItem);
    }
    /// <summary>
    /// Treasures go through two steps from the same array: the item sync updates the stored
    /// treasure items, then SyncUserEquipTreasure applies their equip state.
    /// </summary>
    private void SyncToTreasure(ServerItemInfo[] items)
    {
        SyncToItem(items, ItemTableMgr.ItemInfo_ItemType.Treasure);
        MonoSingleton<PlayerData>.instance.SyncUserEquipTreasure(items);
    }
    private void SyncToEpisodeBestScore(EpisodeBestScoreInfo bestscore)
    {
        MonoSingleton<PlayerData>.instance.SyncToEpisodeBestScore(bestscore);
    }
    private void SyncToBuddy(Buddyinfo[] buddyList)
    {
        MonoSingleton<PlayerData>.instance.SyncUserBuddy(buddyList);
    }
    private void SyncToEvolveCompleteBuddy(Buddyinfo[] info)
    {
        MonoSingleton<PlayerData>.instance.SyncUserBuddy(info);
    }
    /// <summary>
    /// Three outcomes: with isBMOMap only the BMO character id is stored; a uid of 0 logs an error
    /// and changes nothing; otherwise the uid becomes current and the relay list is replaced unless
    /// relayCharacterIds is empty or "0". Example: uid 15 with "0" sets the main character and
    /// keeps the old relay list.
    /// </summary>
    private void SyncToCharacterId(Int64 characteruId, string relayCharacterIds = "", int bmo_characterid = 0, bool isBMOMap = false)
    {
        if (isBMOMap)   // b01 이벤트 후 bmo 캐릭터 변경 건
        {
            MonoSingleton<PlayerData>.instance.m_BMOMapCharacterId = bmo_characterid;
            return;
        }

        // The check comes after the BMO branch, so a BMO update with uid 0 does not log this
        // error.
        if (characteruId == 0)
        {
            CLog.LogError("Wrong Selected MainCharacter");
            return;
        }

        MonoSingleton<PlayerData>.instance.m_CurCharacterUID = characteruId;
        // A relay list of "0" is treated the same as an empty one, so neither clears the current
        // relay characters.
        if (String.IsNullOrEmpty(relayCharacterIds) || relayCharacterIds.Equals("0"))
            return;

        MonoSingleton<PlayerData>.instance.m_CurCharacterItemIDs = Utils.ConvertToIntList(relayCharacterIds);
        MonoSingleton<PlayerData>.instance.SetRelayCharacterList();
    }
    private void SyncToDailyQuestID(string questids)
    {
        // The parsed id array is copied into a new list for SetTodayDailyQuest.
        int[] arrId = Utils.ConvertToIntList(questids);
        MonoSingleton<PlayerData>.instance.SetTodayDailyQuest(new List<int>(arrId));
    }
    /// <summary>
    /// A null QUESTINFO, such as a failed cast, adds nothing; otherwise the four lists are added in
    /// the same order as in SyncToLogin.
    /// </summary>
    private void SyncToQuest(QUESTINFO quest)
    {
        if (quest != null)
        {
            MonoSingleton<PlayerData>.instance.AddQuest(quest.normallist);
            MonoSingleton<PlayerData>.instance.AddQuest(quest.dailyllist);
            MonoSingleton<PlayerData>.instance.AddQuest(quest.weeklyllist);
            MonoSingleton<PlayerData>.instance.AddQuestEvents(quest.eventquestlist);
        }
    }
    /// <summary>
    /// A null FriendList adds nothing; otherwise game friends, invited platform friends, the social
    /// point balance and platform friends are all taken from the same reply.
    /// </summary>
    private void SyncToFriend(FriendList friend)
    {
        if (friend != null)
        {
            MonoSingleton<PlayerData>.instance.AddGameFriends(friend.friendlist);
            MonoSingleton<PlayerData>.instance.AddAllInvitePlatformFriends(friend.allinvitefriends);
            MonoSingleton<PlayerData>.instance.m_SocialPoint = friend.sp;
            MonoSingleton<PlayerData>.instance.AddPlatformFriends(friend.platformfriendlist);
        }
    }
    private void SyncToPlatformFriend(PlatformFriendList friend)
    {
        if (friend != null)
        {
            MonoSingleton<PlayerData>.instance.AddPlatformFriends(friend.platformfriendlist);
        }
    }
    private void SyncToRecommendFriendRefresh(RecommendFriendRefresh recommendfriend)
    {
        if (recommendfriend != null)
        {
            MonoSingleton<PlayerData>.instance.AddRecommendFriendList(recommendfriend.recommendfriends);
        }
    }
    private void SyncToRecommendFriend(RecommendFriendList recommendfriend)
    {
        if (recommendfriend != null)
        {
            MonoSingleton<PlayerData>.instance.AddRecommendFriendList(recommendfriend.recommendfriends);
            MonoSingleton<PlayerData>.instance.AddWaitingFriends(recommendfriend.waitingfriends);
        }
    }
    private void SyncToMail(MailList mail)
    {
        if (mail != null)
        {
            MonoSingleton<PlayerData>.instance.AddMail(mail.maillist);
            MonoSingleton<PlayerData>.instance.AddGachaMail(mail.gachamaillist);
        }
    }
    /// <summary>
    /// Array overloads for mail and gacha mail pass straight to PlayerData without the null check
    /// that the MailList overload makes.
    /// </summary>
    private void SyncToMail(MailInfo[] mails)
    {
        MonoSingleton<PlayerData>.instance.AddMail(mails);
    }
    private void SyncToGachaMail(MailInfo[] gachaMails)
    {
        MonoSingleton<PlayerData>.instance.AddGachaMail(gachaMails);
    }
    /// <summary>
    /// Zero for the inventory or slot count means keep the local value, so a 0 in the reply does
    /// not overwrite it; the extend count has no such guard and is overwritten even with 0.
    /// Example: (0, 4, 2) keeps m_TreasureInvenNumber, sets the slots to 4 and the extend count to
    /// 2.
    /// </summary>
    public void SyncToTreasureInven(int treasureInven, int treasureSlot, int extendinvennumber)
    {
        if (treasureInven != 0)
            MonoSingleton<PlayerData>.instance.m_TreasureInvenNumber = treasureInven;
        if (treasureSlot != 0)
            MonoSingleton<PlayerData>.instance.m_TreasureSlotNumber = treasureSlot;
        MonoSingleton<PlayerData>.instance.m_ExtendTreasureInvenNumber = extendinvennumber;
    }
    public void SyncToFreeGacha(GachaData[] freegacha)
    {
        MonoSingleton<PlayerData>.instance.SyncToFreeGacha(freegacha);
    }
    public void SyncToImage(ImageNotice[] images)
    {
        MonoSingleton<PlayerData>.instance.SyncToImageNotice(images);
    }
    public void SyncToTotalRanks(RankData rank)
    {
        if (rank != null)
        {
            MonoSingleton<PlayerData>.instance.AddTotalRanks(rank.ranklist);
        }
    }
    /// <summary>
    /// Stores both the current friend ranks and the previous ranks from before_rankData; a null
    /// RankData stores nothing.
    /// </summary>
    public void SyncToFriendRanks(RankData rank)
    {
        if (rank != null)
        {
            MonoSingleton<PlayerData>.instance.AddFriendRanks(rank.ranklist);
            MonoSingleton<PlayerData>.instance.AddPrevFriendRanks(rank.before_rankData);
        }
    }

    public void SyncToMedalShop(MedalShopItemData medal)
    {
        if (medal != null)
        {
            MonoSingleton<PlayerData>.instance.AddMedalShops(medal);
        }
    }

    /// <summary>
    /// Reads two optional public fields by reflection, so any packet type can carry event data. The
    /// questEventInfo array is passed to AddQuestEventInfos whenever the field exists, even when
    /// its value is null.
    /// </summary>
    public void SyncToGameEvent(Packet p)
    {
        // game/event info data
        FieldInfo fieldinfo = p.GetType().GetField("gameEventInfo");
        if (fieldinfo != null)
        {
            GameEventInfo[] info = (GameEventInfo[])fieldinfo.GetValue(p);
            if (info != null)
            {
                foreach (GameEventInfo data in info)
                {
                    // Each entry's DocsId is cast to DataGID.GameDataGID and used as the key into
                    // the loaded data sets; entries whose id has no loaded data set are skipped.
                    if (MonoSingleton<LoadDataMgr>.instance.ILoadDataList.ContainsKey((DataGID.GameDataGID)data.DocsId))
                        MonoSingleton<LoadDataMgr>.instance.ILoadDataList[(DataGID.GameDataGID)data.DocsId].SetGameEvent(data);
                }
            }
        }

        // quest type
        fieldinfo = p.GetType().GetField("questEventInfo");
        // The field is reused for the second lookup, so a packet type that declares only
        // questEventInfo still reaches AddQuestEventInfos.
        if (fieldinfo != null)
        {
            QuestEventInfo[] info = (QuestEventInfo[])fieldinfo.GetValue(p);
            MonoSingleton<PlayerData>.instance.AddQuestEventInfos(info);
        }
    }

    /// <summary>
    /// Handles an account waiting for deletion: stores the user id, shows the time left until
    /// executiondatetime, and asks the player to choose. Yes sends UserSecession(0) and passes its
    /// success to callback; any other answer quits the application.
    /// </summary>
    void checkUserUnlink(int userid, PlayerDelayQueueInfo userdelayqueue, Action<bool> callback)
	{
        MonoSingleton<PlayerData>.instance.m_UserId = userid;
        TimeSpan ts = userdelayqueue.executiondatetime - DateTime.Now;
        string upTimeDay = string.Empty;
        // The wording depends on the time left, measured against the device clock. Example: 40
        // seconds uses message 10610 with seconds; 90 minutes uses 10609 with 1 hour and 30
        // minutes; 2 days 5 hours uses 10608 with days and hours.
        if(ts.TotalMinutes < 1)
        {
            upTimeDay = LocalizationMgr.GetMessage(10610, ts.Seconds);
        }
        else if (ts.TotalDays < 1)
		{
			upTimeDay = LocalizationMgr.GetMessage(10609, ts.Hours, ts.Minutes);
		}
		else
		{
			upTimeDay = LocalizationMgr.GetMessage(10608, ts.Days, ts.Hours);
		}

		// The time text built above is inserted into message 50056 through string.Format.
		string Text = string.Format(LocalizationMgr.GetMessage(50056), upTimeDay);
		MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", Text), (string str) =>
			{
                if(str == "Yes")
                {
                    MonoSingleton<PlayerDataMgr>.instance.UserSecession(0, (Packet p2, bool success2) => 
                    { 
                        callback(success2);
                    });
                }
                else
                {
                    Application.Quit();
                }
            }, false);
	}
    #endregion
    /// <summary>
    /// Maps the build type to the market id sent with login: OneStore for the CultureLand build,
    /// Obnenix for the Obnenix build, and Google Play otherwise.
    /// </summary>
    int getMarketType()
    {
        // GooglePlay is both the initial value and the default case, so any build type not listed
        // falls back to it.
        int marketType = (int)_DefineKey.MarketType.GooglePlay;

        switch (GameDefine.BuildType)
        {
            case GameDefine.eBuildType.Korea_CultureLand:
                marketType = (int)_DefineKey.MarketType.OneStore;
                break;
            case GameDefine.eBuildType.Korea_Obnenix:
                marketType = (int)_DefineKey.MarketType.Obnenix;
                break;
            default:
                marketType = (int)_DefineKey.MarketType.GooglePlay;
                break;
        }
        return marketType;
    }
}
