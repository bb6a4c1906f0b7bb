/*
 * Tracks one run of the in-game mode from start to reward. StartGame asks the server to begin a
 * run, or skips the server offline, and StartGame_PostProcessing then builds a fresh
 * OngoingGameData. During play, GainItem, AddScore and the other adders update that object, while
 * item gains are batched and turned into quest behavior records. At the end,
 * CalcRewardApplyAbilityByGameResult applies ability bonuses, and SendGameResultToServer or
 * SendGameResultToLocal reports the run, updates episode records, opens reward and growth popups
 * and resets the data. The run is also encrypted to local storage on pause, quit and some events,
 * so CheckGameResultLeft_AndHandleIfExist can resend an unreported result at the next launch
 * through the shared callback field.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using TangentFramework;
using TangentFramework.Buff;
using ElsarixFramework;
using Tangent.Game.Buff;
using Stores;


public class OngoingGameDataMgr : MonoSingleton<OngoingGameDataMgr>, IListener
{
    /// <summary>
    /// Seconds the Update timer must exceed before a pending change flag is cleared together with
    /// the timer.
    /// </summary>
    private const float termOfSaving = 3f;

    /// <summary>
    /// Continuation stored by CheckGameResultLeft_AndHandleIfExist and invoked when a result path
    /// finishes; StartGame_PostProcessing sets it to null when a new run begins, so a continuation
    /// from an earlier check cannot run at the end of a later run.
    /// </summary>
    System.Action callback;

    /// <summary>
    /// Saves the current run whenever the game pauses or the mode or day/night setting changes, so
    /// a run that stops after those points leaves a record that can be resent. Returns true for
    /// every event, including ones it ignores.
    /// </summary>
    bool IListener.HandleEvent(string eventName, object data)
    {
        if (eventName.Equals("InGame_Pause") || eventName.Equals("SetInGameMode") || eventName.Equals("SetInGameDayAndNight"))
        {
            saveData();
        }

        return true;
    }

    /// <summary>
    /// One ability's contribution to a result total: the item and instance (UID) that granted it
    /// and the amount it adds. AddResultAccountData creates these and GetResultAccountValue sums
    /// them.
    /// </summary>
    public struct ResultAccount
    {
        public int ItemId;
        public long UID;
        public int Value;

        public ResultAccount(int id, long uid, int v)
        {
            ItemId = id;
            UID = uid;
            Value = v;
        }
    }

    /// <summary>
    /// Result totals that abilities can raise; AddResultAccountData fills contribution lists only
    /// for Score, Coin and Exp.
    /// </summary>
    public enum ResultAccountType
    {
        Score = 0,
        Coin,
        Exp,
        EventCoin,
        BMOCoin,
        None
    }

    /// <summary>
    /// Set by both GainItem overloads whenever something is recorded; Update clears it together
    /// with the save timer.
    /// </summary>
    bool isChanged = false;

    /// <summary>
    /// Team exp per unit of play time, read from the config table in Init and multiplied in
    /// calcExp.
    /// </summary>
    int TeamEXPCalculationFactor;

    /// <summary>
    /// Countdown that batches item gains: AddGainItem arms it at 0.1 seconds and Update flushes
    /// gainItemList into quest behaviors once it has run down to zero or below.
    /// </summary>
    float adduserdatatime = 0f;

    /// <summary>
    /// Set false by StartGame at the start of every run; other code reads and sets it through this
    /// property.
    /// </summary>
    public bool InGameLoad
    {
        get
        {
            return inGameInitUI;
        }
        set
        {
            inGameInitUI = value;
        }
    }

    bool inGameInitUI = false;

    /// <summary>
    /// Wraps LevelupPopup, which SendGameResultToServer sets before reporting and PlayGachaEffect
    /// reads to choose between the level-up popup and the growth check.
    /// </summary>
    public bool LevelupPopupOpen
    {
        get
        {
            return LevelupPopup;
        }
        set
        {
            LevelupPopup = value;
        }
    }

    bool LevelupPopup = false;

    /// <summary>
    /// Set true when a result report succeeds through either result path.
    /// </summary>
    public bool InGameResult
    {
        get
        {
            return inGameResult;
        }
        set
        {
            inGameResult = value;
        }
    }

    bool inGameResult = false;

    /// <summary>
    /// Makes sure the InGameRoot and PlatformPoolManager prefabs are instantiated only once per
    /// manager; later runs reactivate the existing root instead of creating another.
    /// </summary>
    bool isInstantiatedInGamePrefab = false;


    /// <summary>
    /// Per result type, the ability contributions computed by the last AddResultAccountData call
    /// for that type; a new call for the same type replaces the old list.
    /// </summary>
    Dictionary<ResultAccountType, List<ResultAccount>> dicResultAccount = new Dictionary<ResultAccountType, List<ResultAccount>>();
    /// <summary>
    /// Item counts gained since the last flush, keyed by item id, waiting to be turned into user
    /// behaviors by CalcGainItem.
    /// </summary>
    Dictionary<int, long> gainItemList = new Dictionary<int, long>();
    /// <summary>
    /// Slot name under which the whole run is encrypted and stored by saveData and read back by
    /// loadData.
    /// </summary>
    string strOngoingGameDataForSave = "OngoingGameData";
    OngoingGameData ongoingGameData = new OngoingGameData();

    /// <summary>
    /// Time accumulated since the pending change flag was last cleared.
    /// </summary>
    float curTimeForSave = 0f;

    /// <summary>
    /// Must run before any run starts, because calcExp multiplies play time by the factor read
    /// here; the listener is registered only when ListenerManager already exists.
    /// </summary>
    public override void Init()
    {
        TeamEXPCalculationFactor = ConfigTableMgr.instance.GetConfigData("TeamEXPCalculationFactor");
        if (ListenerManager.instance != null)
        {
            ListenerManager.instance.AddListener(this);
        }
    }

    void Update()
    {

        // Once more than termOfSaving seconds have passed and a change is pending, the timer and
        // the flag both reset; while no change is pending the timer keeps growing.
        curTimeForSave += Time.smoothDeltaTime;
        if(curTimeForSave > termOfSaving)
        {
            if( isChanged )
            {
                curTimeForSave = 0f;
                isChanged = false;
            }
        }

        // While the countdown is not running, pending gains are flushed every frame, and
        // CalcGainItem does nothing when the batch is empty. Example: gains at 0 and 0.05 seconds
        // share one 0.1 second window and are flushed together in the same frame.
        if (adduserdatatime <= 0f)
        {
            CalcGainItem();
        }
        else if (adduserdatatime > 0f)
        {
            adduserdatatime -= Time.deltaTime;
        }

    }

    /// <summary>
    /// Turns each batched item count into quest behaviors through AddUserBehavior(int, long) and
    /// then empties the batch. CalcRewardApplyAbilityByGameResult also calls it, so no gain is left
    /// unflushed when the run ends.
    /// </summary>
    public void CalcGainItem()
    {
        if (gainItemList.Count > 0)
        {
            var e = gainItemList.GetEnumerator();
            while (e.MoveNext())
            {
                AddUserBehavior(e.Current.Key, e.Current.Value);
            }
            gainItemList.Clear();
        }
    }

    public override void Quit()
    {
        base.Quit();
    }

    /// <summary>
    /// Only the transition into pause saves, and only while the in-game stage is current.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            SaveDataIfInGame();
        }
    }

    void OnApplicationQuit()
    {
        SaveDataIfInGame();
    }

    /// <summary>
    /// Prepares a new run: records the mode, swaps the out-game UI builder for the in-game one and
    /// asks for the run to start. The rest of the setup, including the fresh run data, happens in
    /// StartGame_PostProcessing once the start is confirmed.
    /// </summary>
    public void StartGame(PlayerData.Gamemode mode, List<OngoingGameData.ItemInfo> ListUsedItemWhileLobby = null)
    {
        PlayerData.instance.CurGamemode = mode;
        // A null list becomes empty so the later AddUsedItemWhileRunning loop always has a list to
        // walk.
        if (ListUsedItemWhileLobby == null)
        {
            ListUsedItemWhileLobby = new List<OngoingGameData.ItemInfo>();
        }
        InGameLoad = false;
        // The episode play count rises only for adventure runs outside the offline mode.
        if (!GameDefine.offlineModeWithoutSelectButton && mode == PlayerData.Gamemode.Adventure)
        {
            PlayerData.instance.m_EpisodePlayCount++;
        }

        UIBuilderMgr.SetActive("UIBuilderInGame", true);
        UIBuilderMgr.SetActive("UIBuilderOutGame", false);

        SendPacketToServer_StartGame(ListUsedItemWhileLobby);
    }

    /// <summary>
    /// Handles a run that ended without being reported. A record owned by another user is cleared
    /// and the method returns; an invalid record means nothing is left, so the callback runs at
    /// once. A valid record made in the current connection mode and under seven days old is shown
    /// in the result popup, and closing it resends the result with isFeedbackOfPopup true, which
    /// resets the data and calls the stored callback. Any other record is discarded and saved
    /// empty.
    /// </summary>
    public void CheckGameResultLeft_AndHandleIfExist(System.Action _callback)
    {
        loadData();

        // A stored userID of -1 is treated as having no owner, so it passes this check.
        if (ongoingGameData.userID != -1 && ongoingGameData.userID != PlayerData.instance.m_UserId)
        {
            // 로그인한 유저가 다른 경우 세이브 슬롯을 초기화한다.
            ClearData();
            return;
        }

        if (!ongoingGameData.IsValid)
        {
            if (_callback != null)
                _callback();
            return;
        }

        // Kept in the field because it is invoked later, from the resend callback inside
        // SendGameResultToServer, not from this method.
        if (_callback != null)
        {
            callback = _callback;
        }

        if (IsThereGameResultLeftForChangeConnectMode() && !CheckTimeWhenPassedOneWeeks())
        {
            // Sets the episode play count to the configured value before the result popup opens.
            PlayerData.instance.m_EpisodePlayCount = ConfigTableMgr.instance.GetConfigData("EpisodeAd_PlayCount");

            StageMgr.instance.OpenPopup("StageResult", null, (string str) =>
            {
                SendGameResultToServer(true);
            }, true);
        }
        else
        {
            // A connection-mode mismatch or an age of seven days or more drops the stored run
            // instead of reporting it.
            ongoingGameData = new OngoingGameData();
            saveData();
        }
    }

    /// <summary>
    /// Replaces the run with an empty one and stores it, so the next launch finds nothing to
    /// resend.
    /// </summary>
    public void ClearData()
    {
        ongoingGameData = new OngoingGameData();
        saveData();
    }

    /// <summary>
    /// Records one pickup during play and returns the count credited. The base count comes from
    /// GetGainItemNumber; a ChangeMoney buff turns coins into the score item of the same grade, and
    /// a ChangeScore buff turns score items into coins. Score pickups may also heal the runner. The
    /// final id and count go into listGainingItem, the coin total is refreshed, the food, event
    /// coin and BMO coin counters each rise by one per pickup, and the gain is queued for the quest
    /// batch.
    /// </summary>
    public int GainItem(int _id, TomRunnerController runner)
    {
        ItemInfo itemInfo = ItemTableMgr.instance.GetItemData(_id);
        if (itemInfo == null)
        {
            return 0;
        }

        // Roll from 0 to 99 compared with a configured percentage; coin and score pickups never
        // trigger the voice line.
        int soundMotionRandom = UnityEngine.Random.Range(0, 100);
        if (itemInfo.ItemType != ItemTableMgr.ItemInfo_ItemType.InGameCoin && itemInfo.ItemType != ItemTableMgr.ItemInfo_ItemType.InGameScore && soundMotionRandom <= ConfigTableMgr.instance.GetConfigData("ItemGainCharacterVoicePlayPercent"))
        {
            ListenerManager.instance.SendDirectEvent("CharacterVoice_" + CharacterVoiceMgr.CharacterVoiceType.GainItem.ToString());
        }

        int GainCount = GetGainItemNumber(itemInfo, runner);
        int value = 0;
        // itemType starts as the picked item's type and switches to the other type when a
        // conversion buff applies; it decides below whether calcCoin runs.
        ItemTableMgr.ItemInfo_ItemType itemType = itemInfo.ItemType;
        switch (itemInfo.ItemType)
        {
            case ItemTableMgr.ItemInfo_ItemType.InGameCoin:
                value = (int)runner.GetBuffValue(ItemTableMgr.Ability_Effect.ChangeMoney, 0);
                if (value > 0)
                {
                    itemType = ItemTableMgr.ItemInfo_ItemType.InGameScore;
                }
                break;
            case ItemTableMgr.ItemInfo_ItemType.InGameScore:
                value = (int)runner.GetBuffValue(ItemTableMgr.Ability_Effect.ChangeScore, 0);
                if (value > 0)
                {
                    itemType = ItemTableMgr.ItemInfo_ItemType.InGameCoin;
                }

                // healValue first holds the buff value and then the pickup count divided by it.
                // Example: a GainCount of 30 and a ChangeHp value of 10 heal 3. Without a
                // ChangeScore conversion the method returns 0 right after healing, so the score
                // item is not recorded at all.
                float healValue = (int)runner.GetBuffValue(ItemTableMgr.Ability_Effect.ChangeHp, 0);
                if (healValue > 0)
                {
                    healValue = GainCount / healValue;
                    TomInGameManager.ShowHUDText(string.Format("Heal +{0}", healValue), ColorType.Red);
                    runner.Heal(healValue);
                    if (value == 0)
                    {
                        return 0;
                    }
                }
                break;
        }

        // Conversion swaps the id for the item of the target type with the same grade, multiplying
        // the count for coins and dividing it for score items. Example: 4 coins under ChangeMoney
        // 5 become 20 score; 12 score under ChangeScore 5 become 2 coins through integer division.
        if (value > 0)
        {
            ItemInfo targetItem = ItemTableMgr.instance.GetItemsByType(itemType).Find((item) => item.Grade == itemInfo.Grade);
            _id = targetItem.ItemId;
            GainCount = itemInfo.ItemType == ItemTableMgr.ItemInfo_ItemType.InGameCoin ? GainCount * value : GainCount / value;
        }

        // Creates the entry on the first pickup of this id and stores the id in i; n accumulates
        // the counts of every later pickup.
        if (!ongoingGameData.listGainingItem.ContainsKey(_id))
        {
            ongoingGameData.listGainingItem[_id] = new OngoingGameData.ItemInfo();
            ongoingGameData.listGainingItem[_id].i = _id;
        }

        ongoingGameData.listGainingItem[_id].n += GainCount;

        // Only coin gains refresh the coin total here; the score total is recomputed when AddScore
        // runs.
        if (itemType == ItemTableMgr.ItemInfo_ItemType.InGameCoin)
        {
            calcCoin();
        }

        // 대량 패턴 획득시 미스터리 박스 갯수 증가
        if (itemInfo.InGameItemType == TomInGameObject.TYPE.MysteryBox && StageInGame.SetCount_MysteryBox_Handler != null)
        {
            StageInGame.SetCount_MysteryBox_Handler(_id);
        }

        if (itemInfo.InGameItemSubType == TomInGameObject.ItemSubType.Food)
        {
            ongoingGameData.foodCount += 1;
        }

        if (itemInfo.InGameItemType == TomInGameObject.TYPE.EventCoin)
        {
            ongoingGameData.evnetCoin += 1;
        }

        if (itemInfo.InGameItemType == TomInGameObject.TYPE.BMOCoin)
        {
            ongoingGameData.bmoCoin += 1;
        }

        // Queued for the batched quest flush rather than applied at once, so a burst of pickups
        // produces one AddUserBehavior call per id.
        AddGainItem(_id, GainCount);
        isChanged = true;
        return GainCount;
    }

    /// <summary>
    /// Adds a fixed count for an id with no buffs, conversion, voice line, healing or food, event
    /// and BMO counters. It still updates the coin total, the mystery box handler and the quest
    /// batch like the other overload.
    /// </summary>
    public void GainItem(int _id, int number)
    {
        ItemInfo itemInfo = ItemTableMgr.instance.GetItemData(_id);
        if (itemInfo == null)
        {
            return;
        }

        if (!ongoingGameData.listGainingItem.ContainsKey(_id))
        {
            ongoingGameData.listGainingItem[_id] = new OngoingGameData.ItemInfo();
            ongoingGameData.listGainingItem[_id].i = _id;
        }

        ongoingGameData.listGainingItem[_id].n += number;

        if (itemInfo.ItemType == ItemTableMgr.ItemInfo_ItemType.InGameCoin)
        {
            calcCoin();
        }

        // 대량 패턴 획득시 미스터리 박스 갯수 증가
        if (itemInfo.InGameItemType == TomInGameObject.TYPE.MysteryBox && StageInGame.SetCount_MysteryBox_Handler != null)
        {
            StageInGame.SetCount_MysteryBox_Handler(_id);
        }

        AddGainItem(_id, number);
        isChanged = true;
    }

    /// <summary>
    /// Sums the recorded counts of every gained item whose table entry is a mystery box; ids
    /// missing from the item table are skipped.
    /// </summary>
    public int GetMysteryBoxCount()
    {
        var e = ongoingGameData.listGainingItem.GetEnumerator();
        int number = 0;
        while (e.MoveNext())
        {
            ItemInfo itemInfo = ItemTableMgr.instance.GetItemData(e.Current.Value.i);
            if (itemInfo != null && itemInfo.InGameItemType == TomInGameObject.TYPE.MysteryBox)
            {
                number += e.Current.Value.n;
            }
        }

        return number;
    }

    /// <summary>
    /// Computes the base count of one pickup. Coin and score items start from their in-game yield
    /// ability, or 0 without one, add buff bonuses computed from that base, and double under the
    /// matching double buff; every other item type counts as 1. Example: a coin with yield 1, a
    /// buff adding 1 and double coin active give (1 + 1) × 2 = 4.
    /// </summary>
    int GetGainItemNumber(ItemInfo info, TomRunnerController runner)
    {
        // 기본 획득량
        int number = 1;

        if (info.ItemType == ItemTableMgr.ItemInfo_ItemType.InGameCoin)
        {
            ItemAbilityInfo ability = ItemTableMgr.instance.GetAbilityValueInGameItem(info.ItemId, ItemTableMgr.Ability_Effect.AddCoinYieldDuringIngame);
            if (ability == null)
            {
                number = 0;
            }
            else
            {
                number = ability.GetAbilityValue();
            }

            int baseNumber = number;
            number += (int)runner.GetBuffValue(ItemTableMgr.Ability_Effect.AddCoinYieldDuringIngame, info.ItemId, baseNumber);

            number += (int)runner.GetBuffValue(ItemTableMgr.Ability_Effect.AddCoinItemYieldDuringIngame, info.ItemId, baseNumber);

            number *= runner.IsDoubleCoin() ? 2 : 1;
        }
        else if (info.ItemType == ItemTableMgr.ItemInfo_ItemType.InGameScore)
        {
            ItemAbilityInfo ability = ItemTableMgr.instance.GetAbilityValueInGameItem(info.ItemId, ItemTableMgr.Ability_Effect.AddScoreYieldDuringIngame);
            if (ability == null)
            {
                number = 0;
            }
            else
            {
                number = ability.GetAbilityValue();
            }

            int baseNumber = number;
            number += (int)runner.GetBuffValue(ItemTableMgr.Ability_Effect.AddScoreYieldDuringIngame, info.ItemId, baseNumber);

            // While rangerPowermeter is set, the score item yield buff is left out.
            number += runner.rangerPowermeter ? 0 : (int)runner.GetBuffValue(ItemTableMgr.Ability_Effect.AddScoreItemYieldDuringIngame, info.ItemId, baseNumber);

            number += (int)runner.GetBuffValue(ItemTableMgr.Ability_Effect.ScoreMagnet, info.ItemId, baseNumber);

            number *= runner.IsDoubleScore() ? 2 : 1;

            // When the runner matches the item's character, the count is scaled by the configured
            // percentage and, if the base buff is positive, by that percentage too, then floored.
            // Example: count 10, config 150 and no buff give floor(10 × 1.5) = 15; a buff of 200
            // makes it floor(10 × 1.5 × 2) = 30.
            int characterScoreMatchBonus = (int)runner.GetBaseBuffValue(ItemTableMgr.Ability_Effect.CharacterScoreMatchBonus, number, false);
            if(runner.CheckToMatchCharacterWithScore(info.OriginalCharacterName) == true)
            {
                number = Mathf.FloorToInt(number * (ConfigTableMgr.instance.GetConfigData("CharacterScoreMatchBonus") * 0.01f) * (characterScoreMatchBonus > 0 ? characterScoreMatchBonus * 0.01f : 1));
            }
        }

        return number;
    }

    /// <summary>
    /// Play time alone does not update playerExp; calcExp reads it the next time AddScore runs.
    /// </summary>
    public void AddPlayTime(float t)
    {
        ongoingGameData.PlayTime += t;
    }

    /// <summary>
    /// Kept apart from scoreDistance, which AddScore feeds into the score.
    /// </summary>
    public void AddDistance(int s)
    {
        ongoingGameData.distance += s;
    }

    /// <summary>
    /// Adds distance score and recomputes both exp and the total score, so both are current after
    /// every call.
    /// </summary>
    public void AddScore(int s)
    {
        ongoingGameData.scoreDistance += s;
        calcExp();
        calcScore();
    }

    /// <summary>
    /// Stored as a fraction of the course; GetIngameScoreQuestSuccess multiplies it by 100 to
    /// compare with course-complete triggers.
    /// </summary>
    public void SetNormalizedDistance(float distance)
    {
        ongoingGameData.NormalizedDistance = distance;
    }

    public void AddCollisionCount()
    {
        ongoingGameData.collisionCount++;
    }

    /// <summary>
    /// Counts down from the value set at run start, one for the current character plus one per
    /// non-null relay character.
    /// </summary>
    public void SubtractSurviveCharacterCount()
    {
        ongoingGameData.surviveCharacter--;
    }

    public void AddStepJumpCount()
    {
        ongoingGameData.stepJumpCount++;
    }

    /// <summary>
    /// Replaces rather than adds the skill score; calcScore adds it into Score on the next
    /// AddScore.
    /// </summary>
    public void ApplyActiveSkillScore(long s)
    {
        ongoingGameData.ApplyActiveSkillScore = s;
    }

    public long GetScore()
    {
        return ongoingGameData.Score;
    }

    public long GetBMOCoin()
    {
        return ongoingGameData.bmoCoin;
    }

    public long GetLevelBonus()
    {
        return ongoingGameData.levelBonus;
    }

    public long GetHpBunus()
    {
        return ongoingGameData.HpBonus;
    }

    public long GetMyBestScore()
    {
        return ongoingGameData.MyBestScore;
    }

    public long GetIngameQuestScore()
    {
        return ongoingGameData.inGameQuestScore;
    }

    /// <summary>
    /// Sums the recorded counts of gained items of the given table type. It relies on each id in
    /// listGainingItem being in the item table, which holds for ids recorded by GainItem since both
    /// overloads return before recording an unknown id.
    /// </summary>
    public int GetItemNumberByItemType(ItemTableMgr.ItemInfo_ItemType type)
    {
        var e = ongoingGameData.listGainingItem.GetEnumerator();
        int number = 0;
        while (e.MoveNext())
        {
            ItemInfo itemInfo = ItemTableMgr.instance.GetItemData(e.Current.Value.i);
            if (itemInfo.ItemType == type)
            {
                number += e.Current.Value.n;
            }
        }

        return number;
    }

    // 패턴종류로 아이템 구한다.
    public int GetItemNumberByInGameItemType(TomInGameObject.TYPE type)
    {
        var e = ongoingGameData.listGainingItem.GetEnumerator();
        int number = 0;

        while (e.MoveNext())
        {
            ItemInfo itemInfo = ItemTableMgr.instance.GetItemData(e.Current.Value.i);
            if (itemInfo.InGameItemType == type)
            {
                number += e.Current.Value.n;
            }
        }

        return number;
    }

    /// <summary>
    /// Returns 0 for ids never gained in this run.
    /// </summary>
    public int GetItemNumber(int _id)
    {
        if (ongoingGameData.listGainingItem.ContainsKey(_id))
        {
            return ongoingGameData.listGainingItem[_id].n;
        }

        return 0;
    }

    /// <summary>
    /// Returns the live object, so any change made by the caller affects the run and what is saved.
    /// </summary>
    public OngoingGameData GetOnGoingGameData()
    {
        return ongoingGameData;
    }

    /// <summary>
    /// Builds a comma-joined list aligned with the relay characters, holding each character's
    /// equipped buddy item id when that buddy exists and is not evolved, and "0" otherwise.
    /// Example: relays 101 and 102 where only 101 has an unevolved buddy 3001 give "3001,0".
    /// </summary>
    string GetRelayBuddyStr(string relaycharacters)
    {
        string relaychararctersbuddy = string.Empty;

        int[] relaychararcterlist = TangentFramework.Utils.ConvertToIntList(relaycharacters);
        for (int i = 0; i < relaychararcterlist.Length; ++i)
        {
            var buddyinfo = PlayerData.instance.GetEquipBuddy(relaychararcterlist[i]);
            if (buddyinfo != null && buddyinfo.isEvolve == false)
                relaychararctersbuddy += buddyinfo.ItemId;
            else
                relaychararctersbuddy += "0";

            if (i < relaychararcterlist.Length - 1)
                relaychararctersbuddy += ",";
        }

        return relaychararctersbuddy;
    }

    /// <summary>
    /// Episode id captured by SetNextEpisode before any advance; GrowUpCheckforGameResult compares
    /// it with the configured episodes.
    /// </summary>
    int curEpisodeId = 0;

    //서버에서 다음 스테이지 정보 보낼때 사용을 위해서 함수화
    int CurEpisodeID
    {
        get { return curEpisodeId; }
        set { curEpisodeId = value; }
    }

    /// <summary>
    /// Decides whether the run cleared its episode and, when it did and the game is online, moves
    /// the player to the next episode if that one exists. It reads isClearEpisode from the current
    /// ongoingGameData, so it must run before the data is reset. Bonus maps return false without
    /// advancing. Each open-condition quest of the episode must have a record whose Value is 0; a
    /// quest with no record or another value makes the result false.
    /// </summary>
    private bool SetNextEpisode()
    {
        CurEpisodeID = PlayerData.instance.CurEpisodeID;

        if (EpisodeTableMgr.instance.CheckBonusMap(PlayerData.instance.CurEpisodeID)) //보너스 모드에서는 그냥 리턴
        {
            return false;
        }

        EpisodeInfo info = EpisodeTableMgr.instance.GetEpisodeInfo(PlayerData.instance.CurEpisodeID);
        int achievecount = info.AchievementMaxCount;
        int achievecountcurrent = QuestTableMgr.instance.GetQuestClearCountByEpisode(info.Id);

        //현재 에피소드를 클리어 했으면..
        bool clearepisode = GetClearEpisode();
        //오픈되어 있는 퀘스트의 수와 
        //클리어 똑같은지 체크하여서 다음 에피소드를 연다..
        for (int i = 0; i < info.OpenCondition.Length; ++i)
        {
            QuestInfo questinfo = QuestTableMgr.instance.GetQuestInfo(info.OpenCondition[i]);
            if (questinfo != null)
            {
                var openquest = PlayerData.instance.GetQuestData(questinfo.Id);
                //연동된 퀘스트 데이터가 없거나, 클리어 하지 않았으면..
                if (openquest == null || openquest.Value != 0)
                {
                    clearepisode = false;
                    break;
                }
            }
        }

        // In the offline mode the episode is not advanced here; SendGameResultToLocal advances it
        // within its own limit.
        if (clearepisode && !GameDefine.offlineModeWithoutSelectButton)
        {
            EpisodeInfo info2 = EpisodeTableMgr.instance.GetEpisodeInfo(PlayerData.instance.CurEpisodeID + 1);
            // 플레이 가능한 방이면
            if (info2 != null)
            {
                PlayerData.instance.CurEpisodeID += 1;
            }
        }
        // Can return true even when no next episode exists and the id stays the same.
        return clearepisode;
    }

    /// <summary>
    /// Reports a finished run in the offline mode. With no stored relay string nothing is reported
    /// and the trial episode map opens. On success it clears the relay record, swaps to the
    /// out-game UI, updates the episode distance record, records the play behaviors, advances the
    /// episode within TrialModeEpisodeoOpenLimit or marks the last episode as first cleared, resets
    /// and saves the run, and opens the trial map with the clear flags.
    /// </summary>
    public void SendGameResultToLocal()
    {
        string relaychararcters = PlayerPrefs.GetString("Relay_PlayedItemId");
        string chooseCharacters = PlayerData.instance.GetChooseCharacters();
        string relaychararctersbuddy = !string.IsNullOrEmpty(relaychararcters) ? GetRelayBuddyStr(relaychararcters) : string.Empty;

        // PlayerPrefs.GetString returns an empty string for a missing key, so this branch needs
        // the relay record written for the played run.
        if (relaychararcters != string.Empty)
        {
            PlayerDataMgr.instance.GameResult(ongoingGameData.PlayCode, ongoingGameData.DateNameOfDB, ongoingGameData.PlayTime, ongoingGameData.TotalScore, ongoingGameData.Coin,
                                                                                                        chooseCharacters, relaychararcters, relaychararctersbuddy,
                                                                                                        GetUseItemList(ongoingGameData.listUsedItemWhileRunning), GetResultItemList(ongoingGameData.listGainingItem), PlayerData.instance.m_RandomBooster,
                                                                                                        ongoingGameData.playerExp, ongoingGameData.characterExp, PlayerData.instance.CurEpisodeID, PlayerData.instance.GetPlatformFriendList(),
                                                                                                        ongoingGameData.MileStone,
                                                                                                        (TangentFramework.HttpNetwork.Packet p, bool success) =>
                                                                                                        {
                                                                                                            if (success)
                                                                                                            {
                                                                                                                InGameResult = true;
                                                                                                                relaychararcters = string.Empty;
                                                                                                                PlayerPrefs.SetString("Relay_PlayedItemId", relaychararcters);

                                                                                                                UIBuilderMgr.SetActive("UIBuilderOutGame", true);
                                                                                                                UIBuilderMgr.SetActive("UIBuilderInGame", false);

                                                                                                                ListenerManager.instance.SendDirectEvent("OpenUI_StageLobby_AfterInGameEnd");
                                                                                                                // 부름이 받은 값 초기화
                                                                                                                PlayerData.instance.m_RelayCharacterId = 0;

                                                                                                                // The stored pair holds the longest milestone and
                                                                                                                // the last one reached. Example: a stored 9 and 3
                                                                                                                // with this run at 5 update only the last value,
                                                                                                                // giving 9 and 5; an episode with no record gets
                                                                                                                // this run's milestone as both values.
                                                                                                                PlayerData.EpisodeBestScore beforeEpsiodeInfo = PlayerData.instance.GetMyEpisodeDistance(PlayerData.instance.CurEpisodeID);
                                                                                                                if (beforeEpsiodeInfo != null)
                                                                                                                {
                                                                                                                    if (beforeEpsiodeInfo.LastDistance < ongoingGameData.MileStone)
                                                                                                                    {
                                                                                                                        PlayerData.instance.SetMyEpisodeDistance(PlayerData.instance.CurEpisodeID, beforeEpsiodeInfo.LongestDistance, ongoingGameData.MileStone);/*직전에 도달한 이정표를 남기고 가장 높은 기록 갱신*/
                                                                                                                    }
                                                                                                                    if (beforeEpsiodeInfo.LongestDistance < ongoingGameData.MileStone)
                                                                                                                    {
                                                                                                                        PlayerData.instance.SetMyEpisodeDistance(PlayerData.instance.CurEpisodeID, ongoingGameData.MileStone, beforeEpsiodeInfo.LastDistance);/*직전 이정표는 대표 값이 가지고, 도달한 이정표를 기록*/
                                                                                                                    }
                                                                                                                }
                                                                                                                else
                                                                                                                {
                                                                                                                    PlayerData.instance.SetMyEpisodeDistance(PlayerData.instance.CurEpisodeID, ongoingGameData.MileStone, ongoingGameData.MileStone);
                                                                                                                }

                                                                                                                //UserBehavior 넣는 부분 
                                                                                                                AddUserBehavior(QuestTableMgr.PostconditionType.ReachScore_PlayInGame, ongoingGameData.TotalScore);
                                                                                                                AddUserBehavior(QuestTableMgr.PostconditionType.ReachCount_PlayInGame, 1);
                                                                                                                AddUserBehavior(QuestTableMgr.PostconditionType.ReachTime_PlayInGame, (int)ongoingGameData.PlayTime);
                                                                                                                // Runs after the behaviors are recorded and before
                                                                                                                // the data is reset, since it reads the clear flag
                                                                                                                // from ongoingGameData.
                                                                                                                bool clearEpisode = SetNextEpisode();
                                                                                                                UserBehaviorMgr.instance.OnInGameUserBehavior(ongoingGameData.listUserBehaviorOfGainingItem);

                                                                                                                if (clearEpisode && GameDefine.offlineModeWithoutSelectButton)
                                                                                                                {
                                                                                                                    // Advances only while the next id stays within the
                                                                                                                    // configured trial limit; past it, the first-clear
                                                                                                                    // key is set once and kept for the popup below.
                                                                                                                    if (PlayerData.instance.CurEpisodeID + 1 <= ConfigTableMgr.instance.GetConfigData("TrialModeEpisodeoOpenLimit"))
                                                                                                                    {
                                                                                                                        PlayerData.instance.CurEpisodeID++;
                                                                                                                    }
                                                                                                                    else
                                                                                                                    {
                                                                                                                        Debug.LogError("CurEpisodeID : " + PlayerData.instance.CurEpisodeID);
                                                                                                                        if (PlayerPrefs.HasKey("TrialModeLastEpisodeFirstClear") == false)
                                                                                                                        {
                                                                                                                            PlayerPrefs.SetInt("TrialModeLastEpisodeFirstClear", 1);
                                                                                                                        }
                                                                                                                    }
                                                                                                                }

                                                                                                                // Reset and saved so the finished run is not found
                                                                                                                // again at the next launch.
                                                                                                                ongoingGameData = new OngoingGameData();
                                                                                                                saveData();
                                                                                                                StageMgr.instance.SetCurStage("StageBI");

                                                                                                                StageMgr.instance.OpenPopup("StageEpisodeMapAdv_TrialMode", UTIL.Hash("ClearEpisode", clearEpisode, "TrialModeLastEpisodeFirstClear", PlayerPrefs.GetInt("TrialModeLastEpisodeFirstClear"), "Wait", null), (string str) =>
                                                                                                                {
                                                                                                                }, false);

                                                                                                            }
                                                                                                        }
            );
        }
        else
        {
            StageMgr.instance.SetCurStage("StageBI");

            StageMgr.instance.OpenPopup("StageEpisodeMapAdv_TrialMode", null, (string str) =>
            {
            }, false);
        }
    }

    /// <summary>
    /// Reports a finished run to the server. Offline mode returns at once, and without a stored
    /// relay string the lobby opens without any report. On success it swaps to the out-game UI,
    /// hides the best score effect and updates the episode distance record. A resend
    /// (isFeedbackOfPopup true) then resets the data and calls the stored callback; a normal end
    /// shows a notice when the packet's hackUser is 1, starts PlayGachaEffect otherwise, or returns
    /// to the lobby when the reply is not a GAMERESULT.
    /// </summary>
    public void SendGameResultToServer(bool isFeedbackOfPopup = false)
    {
        if (GameDefine.offlineModeWithoutSelectButton)
        {
            return;
        }

        // Predicts a level-up before sending by looking up the level for current exp plus this
        // run's exp. Example: at level 5, with the summed exp mapping to level 6 and a max level
        // above 5, the flag is set and PlayGachaEffect later opens the level-up popup.
        if (PlayerData.instance.PlayerLevel < ConfigTableMgr.instance.GetConfigData("MaxPlayerLevel") && PlayerData.instance.PlayerLevel < PlayerLevelUpInfoTableMgr.instance.GetPlayerLevelInfoFromExp(PlayerData.instance.PlayerExp + ongoingGameData.playerExp).Level)
        {
            LevelupPopup = true;
        }

        string relaychararcters = PlayerPrefs.GetString("Relay_PlayedItemId");
        string chooseCharacters = PlayerData.instance.GetChooseCharacters();
        string relaychararctersbuddy = !string.IsNullOrEmpty(relaychararcters) ? GetRelayBuddyStr(relaychararcters) : string.Empty;

        if (relaychararcters != string.Empty)
        {
            PlayerDataMgr.instance.GameResult(ongoingGameData.PlayCode, ongoingGameData.DateNameOfDB, ongoingGameData.PlayTime, ongoingGameData.TotalScore, ongoingGameData.Coin,
                                                                                                        chooseCharacters, relaychararcters, relaychararctersbuddy,
                                                                                                        GetUseItemList(ongoingGameData.listUsedItemWhileRunning), GetResultItemList(ongoingGameData.listGainingItem), PlayerData.instance.m_RandomBooster,
                                                                                                        ongoingGameData.playerExp, ongoingGameData.characterExp, PlayerData.instance.CurEpisodeID, PlayerData.instance.GetPlatformFriendList(),
                                                                                                        ongoingGameData.MileStone,
                                                                                                        (TangentFramework.HttpNetwork.Packet p, bool success) =>
                                                                                                        {
                                                                                                            if (success)
                                                                                                            {
                                                                                                                InGameResult = true;
                                                                                                                // The analytics event is logged only when a packet
                                                                                                                // came back.
                                                                                                                if (p != null)
                                                                                                                    GAHelper.GALogEvent(GAHelper.GAEventCategory.InGame, "AdvOver", string.Empty, ongoingGameData.TotalScore);

                                                                                                                relaychararcters = string.Empty;
                                                                                                                PlayerPrefs.SetString("Relay_PlayedItemId", relaychararcters);

                                                                                                                UIBuilderMgr.SetActive("UIBuilderOutGame", true);
                                                                                                                UIBuilderMgr.SetActive("UIBuilderInGame", false);

                                                                                                                ListenerManager.instance.SendDirectEvent("OpenUI_StageLobby_AfterInGameEnd");
                                                                                                                // 부름이 받은 값 초기화
                                                                                                                PlayerData.instance.m_RelayCharacterId = 0;

                                                                                                                StageLobby.instance.GetEffect_NeedToCommonEffect_Handler(StringConfigTableMgr.instance.GetStringConfigData("ScoreBestEffect"), Vector3.zero, Vector3.one).SetActive(false);

                                                                                                                // Same distance bookkeeping as in
                                                                                                                // SendGameResultToLocal: longest and last milestones
                                                                                                                // are compared with this run's MileStone.
                                                                                                                PlayerData.EpisodeBestScore beforeEpsiodeInfo = PlayerData.instance.GetMyEpisodeDistance(PlayerData.instance.CurEpisodeID);
                                                                                                                if (beforeEpsiodeInfo != null)
                                                                                                                {
                                                                                                                    if (beforeEpsiodeInfo.LastDistance < ongoingGameData.MileStone)
                                                                                                                    {
                                                                                                                        PlayerData.instance.SetMyEpisodeDistance(PlayerData.instance.CurEpisodeID, beforeEpsiodeInfo.LongestDistance, ongoingGameData.MileStone);/*직전에 도달한 이정표를 남기고 가장 높은 기록 갱신*/
                                                                                                                    }
                                                                                                                    if (beforeEpsiodeInfo.LongestDistance < ongoingGameData.MileStone)
                                                                                                                    {
                                                                                                                        PlayerData.instance.SetMyEpisodeDistance(PlayerData.instance.CurEpisodeID, ongoingGameData.MileStone, beforeEpsiodeInfo.LastDistance);/*직전 이정표는 대표 값이 가지고, 도달한 이정표를 기록*/
                                                                                                                    }
                                                                                                                }
                                                                                                                else
                                                                                                                {
                                                                                                                    PlayerData.instance.SetMyEpisodeDistance(PlayerData.instance.CurEpisodeID, ongoingGameData.MileStone, ongoingGameData.MileStone);
                                                                                                                }

                                                                                                                // Only the resend path resets the data here; the
                                                                                                                // normal path resets it inside PlayGachaEffect after
                                                                                                                // recording behaviors.
                                                                                                                if (isFeedbackOfPopup)
                                                                                                                {
                                                                                                                    ongoingGameData = new OngoingGameData();
                                                                                                                    saveData();
                                                                                                                    if (callback != null)
                                                                                                                        callback();
                                                                                                                }
                                                                                                                if (isFeedbackOfPopup == false)
                                                                                                                {
                                                                                                                    CustomNetwork.GAMERESULT packet = p as CustomNetwork.GAMERESULT;
                                                                                                                    if (packet != null)
                                                                                                                    {
                                                                                                                        // 해킹자 체크, 가차를 제공하지 않는다.
                                                                                                                        if (packet.hackUser == 1)
                                                                                                                        {
                                                                                                                            // When the packet's hackUser is 1, the lobby opens
                                                                                                                            // with a one-button message popup and the reward
                                                                                                                            // coroutine is skipped; the stored callback still
                                                                                                                            // runs.
                                                                                                                            StageMgr.instance.SetCurStage("StageLobby");
                                                                                                                            StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(-408)), (string str) =>
                                                                                                                            {
                                                                                                                                if (str == "No")
                                                                                                                                {
                                                                                                                                    string isAgeGate = PlayerPrefs.GetInt("Player_AgeGate") >= GameDefine.CheckMinAge ? "no" : "yes";
                                                                                                                                    Dictionary<string, object> param = new Dictionary<string, object>()
                                                                                                                                    {
                                                                                                                                        { "enableFullPrivacy", isAgeGate },
                                                                                                                                        { "hideNameAndEmail", isAgeGate },
                                                                                                                                    };
                                                                                                                                }
                                                                                                                            }, false);
                                                                                                                            if (callback != null)
                                                                                                                                callback();

                                                                                                                        }
                                                                                                                        else
                                                                                                                            StartCoroutine(PlayGachaEffect(packet));
                                                                                                                    }
                                                                                                                    else
                                                                                                                    {
                                                                                                                        // A reply that is not a GAMERESULT skips the reward
                                                                                                                        // flow and returns to the lobby before calling the
                                                                                                                        // stored callback.
                                                                                                                        StageMgr.instance.SetCurStage("StageLobby");
                                                                                                                        if (callback != null)
                                                                                                                            callback();
                                                                                                                    }
                                                                                                                }
                                                                                                            }
                                                                                                        }
            );
        }
        else
        {
            // Without a relay record the run is not reported and the lobby opens directly.
            StageMgr.instance.SetCurStage("StageLobby");
        }
    }

    /// <summary>
    /// Finishes a normally reported run. It records the play behaviors, plus the box count when
    /// boxes were awarded, submits the run's behaviors, captures the gained item ids, settles the
    /// episode clear, and then resets and saves the data. If boxes were awarded it opens the box
    /// popup and waits frame by frame until IsEndGachaEffect is set; it then returns to the lobby,
    /// clears that flag and opens the level-up or growth popup before calling the stored callback.
    /// </summary>
    IEnumerator PlayGachaEffect(CustomNetwork.GAMERESULT resultinfo)
    {
        Debug.Log("PlayGachaEffect couroutine start");
        AddUserBehavior(QuestTableMgr.PostconditionType.ReachScore_PlayInGame, ongoingGameData.TotalScore);
        AddUserBehavior(QuestTableMgr.PostconditionType.ReachCount_PlayInGame, 1);
        AddUserBehavior(QuestTableMgr.PostconditionType.ReachTime_PlayInGame, (int)ongoingGameData.PlayTime);
        if (resultinfo.getrewardrandomboxs != null && resultinfo.getrewardrandomboxs.Length > 0)
        {
            AddUserBehavior(QuestTableMgr.PostconditionType.InGameGetGachaBox, resultinfo.getrewardrandomboxs.Length);
        }
        UserBehaviorMgr.instance.OnInGameUserBehavior(ongoingGameData.listUserBehaviorOfGainingItem);

        // The ids are copied now because the reset below replaces ongoingGameData.
        var itemList = new List<int>();
        itemList.AddRange(ongoingGameData.listGainingItem.Keys.ToList());

        // Must precede the reset, since SetNextEpisode reads the clear flag of the current data.
        bool clearEpisode = SetNextEpisode();

        ongoingGameData = new OngoingGameData();
        saveData();

        // 완료되었다고 플래그가 설정될때까지 기다린다. 
        // 만약 스킵했으면 바로 PlayerData.instance.IsEndGachaEffect 가 true로 되일것이다.

        if (resultinfo.getrewardrandomboxs != null && resultinfo.getrewardrandomboxs.Length > 0)
        {
            StageMgr.instance.OpenPopup("StagePopupResultBoxOpen", UTIL.Hash("CustomNetworkResultInfo", resultinfo, "GainItemIdList", itemList), (string str) => {
            }, false);

            while (PlayerData.instance.IsEndGachaEffect == false)
            {
                yield return null;
            }
        }

        StageMgr.instance.SetCurStage("StageLobby");

        // Cleared so the next run's box popup waits again instead of passing at once.
        PlayerData.instance.IsEndGachaEffect = false;

        // After a level-up popup, the growth check waits until that popup closes with "No";
        // without one it runs at once. The callback below runs right after a popup opens, not when
        // it closes.
        if (LevelupPopup)
        {
            StageMgr.instance.OpenPopup("StagePlayerLevelUp", null, (string str) =>
            {
                if (str == "No")
                {
                    GrowUpCheckforLevelup(clearEpisode);
                }
            }, false);
        }
        else
        {
            GrowUpCheckforGameResult(clearEpisode);
        }
        

        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Adds to the batch and starts the 0.1 second countdown only if it is not already running, so
    /// a burst of pickups shares the first pickup's window.
    /// </summary>
    public void AddGainItem(int itemid, long number)
    {
        if (!gainItemList.ContainsKey(itemid))
            gainItemList[itemid] = number;
        else
            gainItemList[itemid] += number;

        if (adduserdatatime <= 0f)
            adduserdatatime = 0.1f;
    }

    /// <summary>
    /// Turns an item gain into quest behavior records. Each quest postcondition type linked to the
    /// item gets a record keyed by item id and type; existing records grow and new ones are
    /// appended. AllItemId types count 1 per call instead of the item count. Example: 5 coins under
    /// the types AllItemId and one other add 1 and 5 to the two records. Each touched record is
    /// then checked for the in-game quest notice.
    /// </summary>
    public void AddUserBehavior(int itemid, long number)
    {
        var postconditionList = QuestTableMgr.instance.GetPostConditionTypeList(itemid);
        if (postconditionList == null)
        {
            return;
        }

        // 아이템 정보
        ItemInfo itemInfo = ItemTableMgr.instance.GetItemData(itemid);

        for (int i = 0; i < postconditionList.Count; ++i)
        {
            //퀘스트 타입
            var type = postconditionList[i];

            // 스프링코인의 경우 해당 아이템을 POGO상태로 획득했는지 카운트
            if (i == 0 && itemInfo.ItemType == ItemTableMgr.ItemInfo_ItemType.InGameCoin)
            {
                TomInGameManager manager = (TomInGameManager)InGameManager.Instance;
                if (manager.GetMainCharacter() != null && manager.GetMainCharacter().GetPrevJumpType() == TomRunnerController.JUMPTYPE.POGO)
                {
                    AddUserBehavior(QuestTableMgr.PostconditionType.CollectCount_SpringCoin, number, itemid);
                }
            }


            //퀘스트의 목표이미지 아이디가 all이면 1로, 아닌 경우는 값 그대로를 사용한다
            long anum = (type == QuestTableMgr.PostconditionType.AllItemId) ? 1 : number;

            // Records merge by item id and type, so the same quest type under two different items
            // stays in two records.
            int instanceid = ongoingGameData.listUserBehaviorOfGainingItem.FindIndex(item => item.m_ItemId == itemid && item.m_BehaviorType == type);
            if (instanceid == -1)
            {
                ongoingGameData.listUserBehaviorOfGainingItem.Add(new UserBehavior(type, itemid, anum));
                instanceid = ongoingGameData.listUserBehaviorOfGainingItem.Count - 1;
            }
            else
            {
                ongoingGameData.listUserBehaviorOfGainingItem[instanceid].m_Number += anum;
            }
            GetUpdateUserBehaviorUIinfo(ongoingGameData.listUserBehaviorOfGainingItem[instanceid]);
        }
    }

    /// <summary>
    /// Records a behavior not tied to an item table lookup; itemid 0 keys behaviors that have no
    /// item. Records merge by item id and type as in the other overload, and each call also checks
    /// the in-game quest notice.
    /// </summary>
    public void AddUserBehavior(QuestTableMgr.PostconditionType type, long number = 1, int itemid = 0)
    {
        {
            int instanceid = ongoingGameData.listUserBehaviorOfGainingItem.FindIndex(item => item.m_ItemId == itemid && item.m_BehaviorType == type);
            if (instanceid == -1)
            {
                ongoingGameData.listUserBehaviorOfGainingItem.Add(new UserBehavior(type, itemid, number));
                instanceid = ongoingGameData.listUserBehaviorOfGainingItem.Count - 1;
            }
            else
            {
                ongoingGameData.listUserBehaviorOfGainingItem[instanceid].m_Number += number;
            }
            GetUpdateUserBehaviorUIinfo(ongoingGameData.listUserBehaviorOfGainingItem[instanceid]);
        }
    }

    /// <summary>
    /// Shows the in-game quest notice when a behavior pushes a quest across its target, and does
    /// nothing off the in-game stage. For each configured behavior of the same type,
    /// CheckUpdateQuest must match and the quest's postcondition item id must be 0 or equal the
    /// behavior's item. The notice fires when the target is above the stored quest value and within
    /// the stored value plus this run's count. Example: target 100, stored 80 and a run count of 25
    /// give 100 &gt; 80 and 100 ≤ 105, so it fires.
    /// </summary>
    public void GetUpdateUserBehaviorUIinfo(UserBehavior behavior)
    {
        if (StageMgr.instance.CurStageName != "StageInGame")
        {
            return;
        }
        //설정되어 있는 퀘스트 획득한 유저 행동중에서 PostconditionType이 일치하게 반복한다
        List<UserBehavior> behaviorlist = UserBehaviorMgr.instance.GetListUserBehaviorByType(behavior.m_BehaviorType, behavior.m_ItemId);
        if (behaviorlist == null)
        {
            return;
        }

        for (int i = 0; i < behaviorlist.Count; ++i)
        {
            UserBehavior ubinfo = behaviorlist[i];
            if (ubinfo.m_BehaviorType != behavior.m_BehaviorType)
            {
                continue;
            }

            QuestInfo questinfo = QuestTableMgr.instance.GetQuestInfo(ubinfo.m_QuestId);

            bool find = PlayerData.instance.CheckUpdateQuest(ubinfo, questinfo.Postcondition.Id, ubinfo.m_Number, true, string.Empty);

            if (find && questinfo.Postcondition.Id == 0) //아이템 ID가 All이지만 특별히 퀘스트 아이디도 있는 경우 적용
            {
                find = true;
            }
            //아이템 ID가 All에서만 true
            else if (find && questinfo.Postcondition.Id == behavior.m_ItemId)
            {
                find = true;
            }
            else
            {
                find = false;
            }
            

            if (find)
            {
                PlayerData.UserQuest old = PlayerData.instance.GetQuestData(ubinfo.m_QuestId);
                long tempforhud = 0L;
                if (old != null)
                {
                    tempforhud = old.Value;
                }
                // This run's count for the behavior's item and type, taken from the run's own
                // record rather than the configured behavior.
                long playerTemp = behavior.m_Number;

                // Monster kill quests count kills across every item id of that type in this run,
                // not only the one in this behavior.
                if (ubinfo.m_BehaviorType == QuestTableMgr.PostconditionType.KillCount_Monsters)
                {
                    List<UserBehavior> sameTypeBehaviorsAllStage = ongoingGameData.listUserBehaviorOfGainingItem.FindAll(item => item.m_BehaviorType == ubinfo.m_BehaviorType);
                    playerTemp = 0;
                    if (sameTypeBehaviorsAllStage != null)
                    {
                        for (int j = 0; j < sameTypeBehaviorsAllStage.Count; j++)
                        {
                            playerTemp += sameTypeBehaviorsAllStage[j].m_Number;
                        }
                    }
                }

                if (questinfo.Postcondition.Value > tempforhud && questinfo.Postcondition.Value <= (playerTemp + tempforhud))
                {
                    // 외부로 쏠때는 진행이 처리되지 않은 퀘스트 데이터는 모두 클리어 가능하고 진행다타 1 등으로 처리되어서 표현할것.
                    if (StageInGame.m_SetActive_QuestUI_Handler != null)
                        StageInGame.m_SetActive_QuestUI_Handler(questinfo);
                }
            }
        }
    }

    /// <summary>
    /// Read by SetNextEpisode and by the in-game score quests that require a clear.
    /// </summary>
    public void SetClearEpisode(bool clear)
    {
        ongoingGameData.isClearEpisode = clear;
    }

    public bool GetClearEpisode()
    {
        return ongoingGameData.isClearEpisode;
    }

    /// <summary>
    /// Records a StageOpen behavior under this component's name and opens the character popup for
    /// the given id.
    /// </summary>
    void OpenCharacterInfo(int id)
    {
        int charId = id;
        UserBehaviorMgr.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.StageOpen, 1, 0, name);
        StageMgr.instance.OpenPopup("StageSetCharacter", UTIL.Hash("Id", charId), (string t) =>
        {
        }, false);
    }

    /// <summary>
    /// Runs after the level-up popup closes with "No" and picks one growth popup or, by default,
    /// the episode map. Type A targets players with few treasure slots, enough coins and few
    /// characters; its "Yes" opens the first of three listed character types the player does not
    /// own. Type B offers the treasure screen at configured levels when treasure slots are few and
    /// enough treasures are owned. Type C offers character 110 at its configured level when it is
    /// not owned.
    /// </summary>
    void GrowUpCheckforLevelup(bool clearEpisode)
    {
        string isCheckFirstGameOverOneForcharacter = PlayerPrefs.GetString("FirstGameOverCondition1");
        string isCheckFirstGameOverTrForcharacter = PlayerPrefs.GetString("FirstGameOverCondition2");
        string isCheckFirstGameOverFrForcharacter = PlayerPrefs.GetString("FirstGameOverCondition3");

        //게임 종료시 조건별로 캐릭터 구해오기 핀,제이크,버블검 순으로 소지하지 않았을때 1회만 팝업 노출, 이외의 캐릭터 소지 유저는 팝업 노출하지 않음.
        if (!clearEpisode && PlayerData.instance.PlayerLevel >= ConfigTableMgr.instance.GetConfigData("GrowthPopUpTypeA_TeamLv")
            && PlayerData.instance.m_TreasureSlotNumber <= ConfigTableMgr.instance.GetConfigData("GrowthPopUpTypeA_Slot")
            && PlayerData.instance.Coin >= ConfigTableMgr.instance.GetConfigData("GrowthPopUpTypeA_Coin")
            && PlayerData.instance.GetUserCharacterList().Count <= ConfigTableMgr.instance.GetConfigData("GrowthPopUpTypeA_HaveCharacter"))
        {
            StageMgr.instance.OpenPopup("StagePopupGrowUp", UTIL.Hash("Text", ItemLocalizationTableMgr.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.GrowthPopUp, 10000)), (string s) =>
            {
                if (s == "Yes")
                {
                    ItemTableMgr.CharacterType[] charList =
                        new ItemTableMgr.CharacterType[] { ItemTableMgr.CharacterType.Finn, ItemTableMgr.CharacterType.Jake, ItemTableMgr.CharacterType.Bublegum };
                    int index = 0;
                    for (int i = 0; i < charList.Length; i++)
                    {
                        var c =
                            PlayerData.instance.GetUserCharacterList()
                                .Find((PlayerData.UserCharacterItem u) => u.ItemId == (int) charList[i]);
                        if (c == null)
                        {
                            index = i;
                            break;
                        }
                    }
                    // index stays 0 when every listed character is owned, so the first one opens.
                    OpenCharacterInfo((int)charList[index]);
                }
            }, false);
        }
        else if (!clearEpisode && (PlayerData.instance.PlayerLevel == ConfigTableMgr.instance.GetConfigData("GrowthPopUpTypeB_TeamLv1") && PlayerData.instance.m_TreasureSlotNumber <= 2 && PlayerData.instance.GetUserTreasureList().Count >= 2) ||
            (PlayerData.instance.PlayerLevel == ConfigTableMgr.instance.GetConfigData("GrowthPopUpTypeB_TeamLv2") && PlayerData.instance.m_TreasureSlotNumber <= 3 && PlayerData.instance.GetUserTreasureList().Count >= 3))
        {
            StageMgr.instance.OpenPopup("StagePopupGrowUp", UTIL.Hash("Text", ItemLocalizationTableMgr.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.GrowthPopUp, 10001)), (string s) =>
            {
                if (s == "Yes")
                {
                    UserBehaviorMgr.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.StageOpen, 1, 0, name);
                    // Keeps the treasure screen from opening over itself.
                    if (StageMgr.instance.CurPopupName != "StageSetTreasure")
                    {
                        StageMgr.instance.OpenPopup("StageSetTreasure", null, (string t) =>
                        {
                        }, false);
                    }
                }
            }, false);
        }
        else if (!clearEpisode && (PlayerData.instance.PlayerLevel == ConfigTableMgr.instance.GetConfigData("GrowthPopUpTypeC_TeamLv1") && PlayerData.instance.GetUserCharacterInfo(110) == null))
        {
            StageMgr.instance.OpenPopup("StagePopupGrowUp", UTIL.Hash("Text", ItemLocalizationTableMgr.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.GrowthPopUp, 10002)), (string s) =>
            {
                if (s == "Yes")
                {
                    OpenCharacterInfo(110);
                }
            }, false);
        }
        else
        {
            StageMgr.instance.OpenPopup("StageEpisodeMapAdv", UTIL.Hash("ClearEpisode", clearEpisode), (string str) =>
            {
            }, false);
        }
    }

    /// <summary>
    /// Chooses the growth popup after a result with no level-up. The offline mode always goes to
    /// the trial map. Type A matches GrowUpCheckforLevelup. Type D fires once per stored key for
    /// each of two configured episodes at or below a configured player level, using CurEpisodeID,
    /// the episode played before any advance; its "Yes" opens the run's character with the most
    /// skill levels left to gain. Otherwise the episode map opens.
    /// </summary>
    void GrowUpCheckforGameResult(bool clearEpisode)
    {
        if (GameDefine.offlineModeWithoutSelectButton)
        {
            StageMgr.instance.OpenPopup("StageEpisodeMapAdv_TrialMode", UTIL.Hash("ClearEpisode", clearEpisode), (string str) =>
            {
            }, false);
            return;
        }

        string isCheckFirstGameOverOneForcharacter = PlayerPrefs.GetString("FirstGameOverCondition1");
        string isCheckFirstGameOverTrForcharacter = PlayerPrefs.GetString("FirstGameOverCondition2");
        string isCheckFirstGameOverFrForcharacter = PlayerPrefs.GetString("FirstGameOverCondition3");
        //게임 종료시 조건별로 캐릭터 구해오기 핀,제이크,버블검 순으로 소지하지 않았을때 1회만 팝업 노출, 이외의 캐릭터 소지 유저는 팝업 노출하지 않음.
        if (!clearEpisode && PlayerData.instance.PlayerLevel >= ConfigTableMgr.instance.GetConfigData("GrowthPopUpTypeA_TeamLv")
            && PlayerData.instance.m_TreasureSlotNumber <= ConfigTableMgr.instance.GetConfigData("GrowthPopUpTypeA_Slot")
            && PlayerData.instance.Coin >= ConfigTableMgr.instance.GetConfigData("GrowthPopUpTypeA_Coin")
            && PlayerData.instance.GetUserCharacterList().Count <= ConfigTableMgr.instance.GetConfigData("GrowthPopUpTypeA_HaveCharacter"))
        {
            StageMgr.instance.OpenPopup("StagePopupGrowUp", UTIL.Hash("Text", ItemLocalizationTableMgr.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.GrowthPopUp, 10000)), (string s) =>
            {
                if (s == "Yes")
                {
                    ItemTableMgr.CharacterType[] charList =
                        new ItemTableMgr.CharacterType[] { ItemTableMgr.CharacterType.Finn, ItemTableMgr.CharacterType.Jake, ItemTableMgr.CharacterType.Bublegum };
                    int index = 0;
                    for (int i = 0; i < charList.Length; i++)
                    {
                        var c =
                            PlayerData.instance.GetUserCharacterList()
                                .Find((PlayerData.UserCharacterItem u) => u.ItemId == (int)charList[i]);
                        if (c == null)
                        {
                            index = i;
                            break;
                        }
                    }
                    OpenCharacterInfo((int)charList[index]);
                }
            }, false);
        }
        else if (!clearEpisode && CurEpisodeID == ConfigTableMgr.instance.GetConfigData("GrowthPopUpTypeD_Episode1") && String.IsNullOrEmpty(isCheckFirstGameOverOneForcharacter) && PlayerData.instance.PlayerLevel <= ConfigTableMgr.instance.GetConfigData("GrowthPopUpTypeD_UserLevel"))
        {
            // The key is written before the popup opens, so the popup is shown once even if it is
            // dismissed.
            PlayerPrefs.SetString("FirstGameOverCondition1", "1");
            StageMgr.instance.OpenPopup("StagePopupGrowUp", UTIL.Hash("Text", ItemLocalizationTableMgr.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.GrowthPopUp, 10003)), (string s) =>
            {
                if (s == "Yes")
                {
                    var runnerlist = GetRunnerPlayers();
                    var sid = BiggestSkillLevelSum(runnerlist);
                    OpenCharacterInfo(sid);
                }
            }, false);
        }
        else if (!clearEpisode && CurEpisodeID == ConfigTableMgr.instance.GetConfigData("GrowthPopUpTypeD_Episode2") && String.IsNullOrEmpty(isCheckFirstGameOverTrForcharacter) && PlayerData.instance.PlayerLevel <= ConfigTableMgr.instance.GetConfigData("GrowthPopUpTypeD_UserLevel"))
        {
            PlayerPrefs.SetString("FirstGameOverCondition2", "1");
            StageMgr.instance.OpenPopup("StagePopupGrowUp", UTIL.Hash("Text", ItemLocalizationTableMgr.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.GrowthPopUp, 10003)), (string s) =>
            {
                if (s == "Yes")
                {
                    var runnerlist = GetRunnerPlayers();
                    var sid = BiggestSkillLevelSum(runnerlist);
                    OpenCharacterInfo(sid);
                }
            }, false);
        }
        else
        {
            StageMgr.instance.OpenPopup("StageEpisodeMapAdv", UTIL.Hash("ClearEpisode", clearEpisode), (string str) =>
            {
            }, false);
        }
    }

    /// <summary>
    /// The current character followed by the relay list in order; null relay entries are kept here
    /// and skipped by BiggestSkillLevelSum.
    /// </summary>
    List<PlayerData.UserCharacterItem> GetRunnerPlayers()
    {
        List<PlayerData.UserCharacterItem> runnerlist = new List<PlayerData.UserCharacterItem>();
        runnerlist.Add(PlayerData.instance.GetCharacter(PlayerData.instance.m_CurCharacterUID));
        for (int i = 0; i < PlayerData.instance.m_RelayCharacterList.Count; ++i)
        {
            runnerlist.Add(PlayerData.instance.m_RelayCharacterList[i]);
        }
        return runnerlist;
    }

    /// <summary>
    /// Picks the character with the most skill levels still to gain. Each skill's ceiling is the
    /// upgrade table maximum for SkillLevel skills, falling back to the ability MaxLevel when that
    /// is not positive, or the ability MaxLevel otherwise; skills with no ability or a ceiling of 0
    /// add nothing. Example: A with skills at 4 of 10 and 5 of 5 scores 6, B at 2 of 10 scores 8,
    /// so B is returned. Ties keep the earlier character, and 101 is returned when no character
    /// scores above 0.
    /// </summary>
    int BiggestSkillLevelSum(List<PlayerData.UserCharacterItem> relayList)
    {
        int sum = 0;
        int itemId = 0;
        for (int i = 0; i < relayList.Count; i++)
        {
            if (relayList[i] == null) continue;
            int mySkillMaxLevelSum = 0;
            for (int j = 0; j < relayList[i].CharacterSkillList.Count; j++)
            {
                int key = relayList[i].ItemId;
                int userdata = relayList[i].CharacterSkillList[j].EnhanceLevel;
                int grade = relayList[i].Grade;
                Dictionary<int, List<ItemAbilityInfo>> itemAbilityTable = ItemTableMgr.instance.GetItemAbilityTable();
                int enhancemax = 0;
                if (itemAbilityTable.ContainsKey(key))
                {
                    int temp = 0;
                    List<ItemAbilityInfo> ability = itemAbilityTable[key];
                    ItemAbilityInfo itemAbilityInfo = ability.Find(u => u.ItemAbilityId == relayList[i].CharacterSkillList[j].ItemAbilityId);
                    if (itemAbilityInfo == null)
                    {
                        temp = 0;
                    }
                    else if(itemAbilityInfo.EnhanceType == ItemTableMgr.ItemAbility_EnhanceType.SkillLevel)
                    {
                        temp = ItemTableMgr.instance.GetCharacterUpgradeMaxLevel(itemAbilityInfo.ItemId, itemAbilityInfo.ItemAbilityId, relayList[i].Grade);
                        if (temp <= 0)
                        {
                            temp = itemAbilityInfo.MaxLevel;
                        }
                    }
                    else
                    {
                        temp = itemAbilityInfo.MaxLevel;
                    }
                    if (itemAbilityInfo != null)
                    {
                        enhancemax = temp;
                    }
                }
                if (enhancemax != 0)
                    mySkillMaxLevelSum += (enhancemax - userdata);
            }
            if (sum < mySkillMaxLevelSum)
            {
                sum = mySkillMaxLevelSum;
                itemId = relayList[i].ItemId;
            }
        }
        return itemId == 0 ? 101 : itemId;
    }

    /// <summary>
    /// Returns null when the item was not used in this run.
    /// </summary>
    public OngoingGameData.ItemInfo GetUseItemInfo(int id)
    {
        if (ongoingGameData.listUsedItemWhileRunning.ContainsKey(id) == false)
        {
            return null;
        }

        return ongoingGameData.listUsedItemWhileRunning[id];
    }

    public Dictionary<int, OngoingGameData.ItemInfo> GetUseItemList()
    {
        return ongoingGameData.listUsedItemWhileRunning;
    }

    /// <summary>
    /// Starts the in-game manager and then stores the just-built run data, so a run that stops
    /// early leaves a stored record with IsValid set that the next launch can resend.
    /// </summary>
    public void ExcuteToStartGame()
    {
        TomInGameManager manager = (TomInGameManager)InGameManager.Instance;
        manager.StartGame();

        saveData();
    }

    /// <summary>
    /// Encrypts the whole current run under the slot name; called on resets, at run start, on pause
    /// and quit in game, and on the listened events.
    /// </summary>
    public void saveData()
    {
        TangentFramework.Utils.SaveWithEncrypt(ongoingGameData, strOngoingGameDataForSave);
    }

    /// <summary>
    /// Passes the slot name and the current object to the decrypting loader. If loading throws, the
    /// run is reset and stored only on the Live server type; other server types keep the current
    /// data.
    /// </summary>
    void loadData()
    {
        try
        {
            TangentFramework.Utils.LoadWithDecrypt(strOngoingGameDataForSave, ongoingGameData);
        }
        catch
        {
            if(PlayerData.instance.ServerType == GamePath.EnumServerType.Live)
            {
                ongoingGameData = new OngoingGameData();
                saveData();
            }
        }
    }

    /// <summary>
    /// Copies each entry into a new ItemInfo so the list sent with the result does not share
    /// objects with the live dictionary.
    /// </summary>
    List<OngoingGameData.ItemInfo> GetUseItemList(Dictionary<int, OngoingGameData.ItemInfo> dicitemlist)
    {
        List<OngoingGameData.ItemInfo> listUsedItemWhileRunning = new List<OngoingGameData.ItemInfo>();

        var it = dicitemlist.GetEnumerator();
        while (it.MoveNext())
        {
            OngoingGameData.ItemInfo itemInfo = new OngoingGameData.ItemInfo();
            itemInfo.i = it.Current.Value.i;
            itemInfo.n = it.Current.Value.n;
            listUsedItemWhileRunning.Add(itemInfo);
        }

        return listUsedItemWhileRunning;
    }

    /// <summary>
    /// Same copy as GetUseItemList, applied to the gained items sent with the result.
    /// </summary>
    List<OngoingGameData.ItemInfo> GetResultItemList(Dictionary<int, OngoingGameData.ItemInfo> dicitemlist)
    {
        List<OngoingGameData.ItemInfo> listGainingItem = new List<OngoingGameData.ItemInfo>();

        var it = dicitemlist.GetEnumerator();
        while (it.MoveNext())
        {
            OngoingGameData.ItemInfo itemInfo = new OngoingGameData.ItemInfo();
            itemInfo.i = it.Current.Value.i;
            itemInfo.n = it.Current.Value.n;
            listGainingItem.Add(itemInfo);
        }

        return listGainingItem;
    }

    /// <summary>
    /// Saves only while StageMgr exists and the in-game stage is current.
    /// </summary>
    void SaveDataIfInGame()
    {
        if (StageMgr.instance && StageMgr.instance.CurStageName.Equals("StageInGame"))
        {
            saveData();
        }
    }

    /// <summary>
    /// Offline mode and the run tutorial skip the server and go straight to post-processing as a
    /// success with no packet. Otherwise the server is asked to start with the mode, episode and
    /// character, where BMO episodes use the BMO map character; the reply is processed, and the
    /// start is logged whether or not it succeeded.
    /// </summary>
    void SendPacketToServer_StartGame(List<OngoingGameData.ItemInfo> listUsedItemWhileLobby)
    {
        if (GameDefine.offlineModeWithoutSelectButton || PlayerData.instance.CurGamemode == PlayerData.Gamemode.AdventureRunTutorial)
        {
            StartCoroutine(StartGame_PostProcessing(listUsedItemWhileLobby, null, true));
        }
        else
        {
            int curCharacterId = PlayerData.instance.GetCurCharacterID();
            if (PlayerData.instance.IsBMOEpisode)
                curCharacterId = PlayerData.instance.m_BMOMapCharacterId;

            PlayerDataMgr.instance.GameStart((int)PlayerData.instance.CurGamemode, PlayerData.instance.CurEpisodeID, curCharacterId, listUsedItemWhileLobby, (TangentFramework.HttpNetwork.Packet p, bool success) =>
            {
                StartCoroutine(StartGame_PostProcessing(listUsedItemWhileLobby, p, success));

                GAHelper.GALogEvent(GAHelper.GAEventCategory.InGame, "AdvStart", string.Empty, PlayerData.instance.CurEpisodeID);                
            });
        }
    }

    /// <summary>
    /// Does nothing when the start failed. Outside a tutorial it first waits for the loading stage
    /// to signal its tip timing and consumes that signal. It then creates or reactivates the
    /// in-game root, builds a fresh run marked valid and owned by the current user, copies the
    /// lobby items into the used list, prepares platforms for the episode and switches to the
    /// in-game stage before starting the game.
    /// </summary>
    IEnumerator StartGame_PostProcessing(List<OngoingGameData.ItemInfo> ListUsedItemWhileLobby, TangentFramework.HttpNetwork.Packet p, bool success)
    {
        if (success)
        {
            if (TutorialMgr.instance.GetCurTutorialInfo() == null)
            {
                // StageInGameLoading 에서 SetTipTextTime( 10, 20 ) 초마다 Set 해주기로 되어있다.
                while (StageInGameLoading.Get_SetTipTextTime == false)
                {
                    yield return null;
                }

                StageInGameLoading.Get_SetTipTextTime = false;
            }
            yield return null;

            //---------------------------  인게임 스테이지를 초기화한다.

            if (isInstantiatedInGamePrefab == false && !GameDefine.WhetherUseResourceScene)
            {
                isInstantiatedInGamePrefab = true;

                Instantiate(ObjectMgr.instance.GetObject("InGameRoot"));

                // 리워드 Effect 시스템 & 풀 매니져
                Instantiate(ObjectMgr.instance.GetObject("PlatformPoolManager"));
            }
            else
            {
                InGameRootController.SetActiveRoot(true);
            }

            CustomNetwork.GAMESTART gamestart = null;
            if (p != null)
                gamestart = p as CustomNetwork.GAMESTART;

            callback = null;
            ongoingGameData = new OngoingGameData();
            ongoingGameData.IsValid = true;
            ongoingGameData.userID = PlayerData.instance.m_UserId;

            // The play code, start time and counters are set only from a server GAMESTART reply;
            // without one they keep the fresh object's values and gainItemList is not cleared.
            if (gamestart != null)
            {
                ongoingGameData.PlayCode = gamestart.PlayCode;
                ongoingGameData.DateNameOfDB = gamestart.DateNameOfDB;

                ongoingGameData.StartSaveTime = System.DateTime.Now;
                ongoingGameData.MileStone = 0; // 해당 스토리에서 단계를 구분하는 이정표
                ongoingGameData.NormalizedDistance = 0f;
                ongoingGameData.collisionCount = 0;
                ongoingGameData.foodCount = 0;
                ongoingGameData.inGameQuestScore = 0;
                ongoingGameData.stepJumpCount = 0;
                // One for the current character plus one per non-null relay character;
                // SubtractSurviveCharacterCount counts down from here.
                ongoingGameData.surviveCharacter = 1;
                ongoingGameData.evnetCoin = 0;
                ongoingGameData.bmoCoin = 0;

                for (int i = 0; i < PlayerData.instance.m_RelayCharacterList.Count; i++)
                {
                    if (PlayerData.instance.m_RelayCharacterList[i] != null)
                    {
                        ongoingGameData.surviveCharacter += 1;
                    }
                }

                ongoingGameData.isClearEpisode = false;
                StageEpisodeMapAdv.isClear = false;

                PlayerData.UserFriend friend = PlayerData.instance.GetFriendMyRank();
                if (friend != null)
                {
                    ongoingGameData.MyBestScore = friend.BestScroe;
                }

                gainItemList.Clear();
            }

            // Lobby items are added after the reset above, so they belong to the new run.
            AddUsedItemWhileRunning(ListUsedItemWhileLobby);

            PlatformPoolManager.Instance.PreparePlatformPool( PlayerData.instance.CurEpisodeID );

            StageMgr.instance.SetCurStage("StageInGame");

            OngoingGameDataMgr.instance.ExcuteToStartGame();
        }
    }

    /// <summary>
    /// True when the stored run's connection mode matches the current one: a play code of 0 while
    /// offline or a positive play code while online.
    /// </summary>
    bool IsThereGameResultLeftForChangeConnectMode()
    {
        if ((ongoingGameData.PlayCode == 0 && !PlayerDataMgr.instance.OnlineMode) ||
              (ongoingGameData.PlayCode > 0 && PlayerDataMgr.instance.OnlineMode))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Compares local time with the run's start time. Example: a run started eight days ago gives 8
    /// total days, so the result is true and the caller drops the run.
    /// </summary>
    bool CheckTimeWhenPassedOneWeeks()
    {
        if (ongoingGameData == null)
        {
            return false;
        }

        TimeSpan diff = System.DateTime.Now - ongoingGameData.StartSaveTime;
        if (diff.TotalDays >= 7)
        {
            return true;
        }

        return false;
    }
    //-------------------------------아이템 이펙트 사용 관련 함수---------------------------------------//
    void AddUsedItemWhileRunning(List<OngoingGameData.ItemInfo> itemlist)
    {
        // Keyed by item id through Dictionary.Add, so each id may appear only once in the lobby
        // list or Add throws.
        for (int i = 0; i < itemlist.Count; ++i)
        {
            ongoingGameData.listUsedItemWhileRunning.Add(itemlist[i].i, itemlist[i]);
        }
    }
    //-------------------------------아이템 이펙트 사용 관련 함수---------------------------------------//

    // 코인
    void calcCoin()
    {
        // Coin is recomputed from all gained coin items rather than added to, so repeated calls
        // give the same value.
        ongoingGameData.Coin = GetItemNumberByItemType(ItemTableMgr.ItemInfo_ItemType.InGameCoin);
    }

    // 경험치
    public void calcExp()
    {
        // Example: if RoundValue(PlayTime, 1) gives 42.5 and the factor is 2, playerExp becomes 85
        // after truncation to int.
        ongoingGameData.playerExp = (int)(TangentFramework.Utils.RoundValue(ongoingGameData.PlayTime,1) * TeamEXPCalculationFactor);
    }

    // 점수
    void calcScore()
    {
        // Example: scoreDistance 1000, 30 score items and a skill score of 200 give a Score of
        // 1230.
        ongoingGameData.Score = ongoingGameData.scoreDistance + GetItemNumberByItemType(ItemTableMgr.ItemInfo_ItemType.InGameScore) + ongoingGameData.ApplyActiveSkillScore;
    }

    /// <summary>
    /// Called at the end of a run, before the result is sent. Pending gains are flushed first so
    /// the behavior records are complete. Gold and BMO episodes use their own rules; other episodes
    /// add ability bonuses to coin, score and exp. Each bonus is computed from the total it raises,
    /// so a second call adds the bonuses again on top of the raised totals.
    /// </summary>
    public void CalcRewardApplyAbilityByGameResult()
    {
        CalcGainItem();

        if (PlayerData.instance.IsGoldEpisode)
        {
            calcGoldMap();
        }
        else if (PlayerData.instance.IsBMOEpisode)
        {
            calcBMOMap();
        }
        else
        {
            calcCoinApplyAbility();
            calcScoreApplyAbility();
            calcTeamExpApplyAbility();
        }
    }

    public void IncreaseScoreMileStone()
    {
        // 에피소드에서 도달한 이정표 수
        ongoingGameData.MileStone++;
    }

    void calcGoldMap()
    {
        // Coin rises by one on an uncleared run or by the table's clear bonus on a cleared one,
        // and score and exp are zeroed. Example: 50 coins without a clear end at 51.
        ongoingGameData.Coin = ongoingGameData.Coin + (ongoingGameData.isClearEpisode ? CalcClearGoldMapCoin( ongoingGameData.Coin ) : 1);
        ongoingGameData.Score = 0L;
        ongoingGameData.playerExp = 0;
    }

    void calcBMOMap()
    {
        ongoingGameData.bmoCoin = ongoingGameData.bmoCoin;
        // Score and exp are zeroed; bmoCoin keeps the collected count.
        ongoingGameData.Score = 0L;
        ongoingGameData.playerExp = 0;
    }

    int CalcClearBMOMapCoin(int bmoCoin)
    {
        int calcBmoCoin = PatternsTableMgr.instance.CalcClearBMOMapCoin(bmoCoin);

        return calcBmoCoin;

    }

    int CalcClearGoldMapCoin(int coin)
    {
        int calcCoin = PatternsTableMgr.instance.CalcClearGoldMapCoin(coin);

        return calcCoin;
    }

    void calcCoinApplyAbility()
    {
        // The bonus is computed from the current coin total and then added to it.
        AddResultAccountData(ResultAccountType.Coin);
        ongoingGameData.Coin = ongoingGameData.Coin + GetResultAccountValue(ResultAccountType.Coin);
    }

    void calcScoreApplyAbility()
    {
        // The bonus is computed from the current score, which already includes item and skill
        // score, and then added to it.
        AddResultAccountData(ResultAccountType.Score);
        ongoingGameData.Score = ongoingGameData.Score + GetResultAccountValue(ResultAccountType.Score);

    }

    void calcTeamExpApplyAbility()
    {
        AddResultAccountData(ResultAccountType.Exp);
        ongoingGameData.playerExp = ongoingGameData.playerExp + GetResultAccountValue(ResultAccountType.Exp);
    }

    /// <summary>
    /// Sum of the amounts from the last AddResultAccountData for the type; 0 if none was computed.
    /// </summary>
    int GetResultAccountValue( ResultAccountType type )
    {
        int value = 0;
        if (dicResultAccount.ContainsKey( type ) )
        {
            for( int i = 0 ; i < dicResultAccount[type].Count; ++i )
            {
                value += dicResultAccount[type][i].Value;
            }
        }

        return value;
    }

    /// <summary>
    /// Omits entries whose item id is 0; returns null for types never computed.
    /// </summary>
    public List<ResultAccount> GetResultAccountList(ResultAccountType type)
    {
        if (dicResultAccount.ContainsKey(type))
        {
            return dicResultAccount[type].FindAll(item => item.ItemId != 0);
        }
        return null;
    }

    /// <summary>
    /// Rebuilds the contribution list for one type from the current character's additive abilities.
    /// Percentage abilities give value × Value2 / 10000, with the factor rounded to three decimals
    /// first; flat abilities give Value2. Example: a score of 2000 with a percentage Value2 of 1500
    /// gives 2000 × 0.15 = 300. ResultAccountType.None leaves the ability list empty and adds
    /// nothing.
    /// </summary>
    void AddResultAccountData(ResultAccountType type)
    {
        if (dicResultAccount.ContainsKey(type))
        {
            dicResultAccount[type].Clear();
        }

        if (dicResultAccount.ContainsKey(type) == false)
        {
            dicResultAccount[type] = new List<ResultAccount>();
        }

        List<ItemAbilityValueInfo> listabilityvalue = new List<ItemAbilityValueInfo>();
        long value = 0;
        switch( type )
        {
            case ResultAccountType.Score:
                {
                    value = ongoingGameData.Score;
                    listabilityvalue = ItemTableMgr.instance.GetAdditiveAbilityList(PlayerData.instance.GetCurCharacterID(), 0, ItemTableMgr.Ability_Effect.AddScoreYield, ongoingGameData.Score);

                }
                break;
            case ResultAccountType.Coin:
                {
                    value = ongoingGameData.Coin;
                    listabilityvalue = ItemTableMgr.instance.GetAdditiveAbilityList(PlayerData.instance.GetCurCharacterID(), 0, ItemTableMgr.Ability_Effect.AddCoinYield, ongoingGameData.Coin);

                }
                break;
            case ResultAccountType.Exp:
                {
                    value = ongoingGameData.playerExp;
                    listabilityvalue = ItemTableMgr.instance.GetAdditiveAbilityList(PlayerData.instance.GetCurCharacterID(),0, ItemTableMgr.Ability_Effect.AddTeamExp, ongoingGameData.playerExp);
                }
                break;
        }

        for( int i = 0; i < listabilityvalue.Count; ++i )
        {
            int resultValue = 0;
            if (listabilityvalue[i].UseAblePercent == 1)
            {
                resultValue = (int)(value * TangentFramework.Utils.RoundValue(listabilityvalue[i].Value2 * 0.0001f, 3));
            }
            else
            {
                resultValue = listabilityvalue[i].Value2;
            }


            dicResultAccount[type].Add(new ResultAccount(listabilityvalue[i].itemid, listabilityvalue[i].UID, resultValue));
        }
    }

    /// <summary>
    /// Scores the in-game score quests for the run. Each table entry is checked against its type's
    /// condition, and for each type the highest-level passing entry is kept, with later entries
    /// winning ties. inGameQuestScore is reset and rebuilt as the sum of flat values, or of Score ×
    /// scoreValue / 10000 for percentage entries. Example: a Score of 10000 and a percentage value
    /// of 500 add 500. Returns the kept entry per type.
    /// </summary>
    public Dictionary<InGameScoreQuestTableMgr.QuestType, IngameScoreQuestInfo> GetIngameScoreQuestSuccess()
    {
        ongoingGameData.inGameQuestScore = 0L;
        Dictionary<InGameScoreQuestTableMgr.QuestType, IngameScoreQuestInfo> temp = new Dictionary<InGameScoreQuestTableMgr.QuestType, IngameScoreQuestInfo>();
        for (int i = 0; i < InGameScoreQuestTableMgr.instance.GetIngameScoreQuestInfo().Count; ++i)
        {
            bool isSuccess = false;
            switch (InGameScoreQuestTableMgr.instance.GetIngameScoreQuestInfo()[i].questType)
            {
                case InGameScoreQuestTableMgr.QuestType.CourseComplete:
                    // Example: a NormalizedDistance of 0.85 gives 85, which passes a trigger of
                    // 80; a cleared episode passes regardless of distance.
                    if (ongoingGameData.NormalizedDistance * 100 > InGameScoreQuestTableMgr.instance.GetIngameScoreQuestInfo()[i].TriggerValue)
                    {
                        isSuccess = true;
                    }
                    else if (ongoingGameData.isClearEpisode == true)
                    {
                        isSuccess = true;
                    }
                    break;
                case InGameScoreQuestTableMgr.QuestType.GetFood:
                    if (ongoingGameData.foodCount >= InGameScoreQuestTableMgr.instance.GetIngameScoreQuestInfo()[i].TriggerValue)
                    {
                        isSuccess = true;
                    }
                    break;
                case InGameScoreQuestTableMgr.QuestType.GetWing:
                    if (GetItemNumber(500038) >= InGameScoreQuestTableMgr.instance.GetIngameScoreQuestInfo()[i].TriggerValue)
                    {
                        isSuccess = true;
                    }
                    break;
                case InGameScoreQuestTableMgr.QuestType.NumberOfCollision:
                    // Collision and survival quests need a cleared episode as well as the count
                    // condition.
                    if (ongoingGameData.isClearEpisode == true && ongoingGameData.collisionCount <= InGameScoreQuestTableMgr.instance.GetIngameScoreQuestInfo()[i].TriggerValue)
                    {
                        isSuccess = true;
                    }
                    break;
                case InGameScoreQuestTableMgr.QuestType.StepJump:
                    if (ongoingGameData.stepJumpCount >= InGameScoreQuestTableMgr.instance.GetIngameScoreQuestInfo()[i].TriggerValue)
                    {
                        isSuccess = true;
                    }
                    break;
                case InGameScoreQuestTableMgr.QuestType.SurviveCharacter:
                    if (ongoingGameData.isClearEpisode == true && ongoingGameData.surviveCharacter >= InGameScoreQuestTableMgr.instance.GetIngameScoreQuestInfo()[i].TriggerValue)
                    {
                        isSuccess = true;
                    }
                    break;

                default:
                    break;
            }

            if (isSuccess)
            {
                if (temp.ContainsKey(InGameScoreQuestTableMgr.instance.GetIngameScoreQuestInfo()[i].questType))
                {
                    // Uses <=, so of two passing entries with the same level the later one
                    // replaces the earlier.
                    if (temp[InGameScoreQuestTableMgr.instance.GetIngameScoreQuestInfo()[i].questType].level <= InGameScoreQuestTableMgr.instance.GetIngameScoreQuestInfo()[i].level)
                    {
                        temp[InGameScoreQuestTableMgr.instance.GetIngameScoreQuestInfo()[i].questType] = InGameScoreQuestTableMgr.instance.GetIngameScoreQuestInfo()[i];
                    }
                }
                else
                {
                    temp[InGameScoreQuestTableMgr.instance.GetIngameScoreQuestInfo()[i].questType] = InGameScoreQuestTableMgr.instance.GetIngameScoreQuestInfo()[i];
                }
            }
        }

        if (temp.Count > 0)
        {
            foreach (var it in temp)
            {
                if (it.Value.usePercent == false)
                {
                    ongoingGameData.inGameQuestScore += it.Value.scoreValue;
                }
                else
                {
                    ongoingGameData.inGameQuestScore += (long)(ongoingGameData.Score * (it.Value.scoreValue * 0.0001f));
                }
            }
        }

        return temp;
    }
}
