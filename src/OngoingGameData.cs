/*
 * Keeps the figures of one game run, with score, coin, experience, distance and milestone values
 * stored XOR-masked under a random per-instance key instead of in plain fields. The constructor
 * picks the mask Securekey and a slot index SecureBufferKey. Each masked property then writes
 * SecureData(value) into that one slot of its ten-element buffer and unmasks it on read.
 * levelBonus and HpBonus derive bonuses from Score and from live singletons for player level,
 * stage characters, the main runner and config values.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;


[Serializable]
public class OngoingGameData
{
    public int userID = -1;
    public bool IsValid;

    public long PlayCode;
    public String DateNameOfDB;
    public long MyBestScore;
    public float PlayTime;
    public float NormalizedDistance;
    public int collisionCount;
    public int foodCount;
    public int surviveCharacter;
    public int stepJumpCount;
    public int evnetCoin;
    public int bmoCoin;
    public long ApplyActiveSkillScore;
    public DateTime StartSaveTime;
    public bool isClearEpisode;
    /// <summary>
    /// Score uses only scorebuffer[SecureBufferKey]. SecureData(long) sign-extends the negative int
    /// key, so masking flips the high 32 bits too.
    /// </summary>
    long[] scorebuffer = new long[10];
    public long inGameQuestScore;

    [Serializable]
    public class ItemInfo
    {
        public long u;
        public int i;
        public int n;
    }

    // public values -> get
    public long Score
    {
        get
        {
            // A never-written slot holds 0, which unmasks to Securekey, so it reads as 0.
            if(SecureData(scorebuffer[SecureBufferKey]) ==Securekey)
            {
                return 0;
            }
            return SecureData(scorebuffer[SecureBufferKey]);
            
        }
        set 
        { 
            // With key -5, a Score of 1200 is stored as 1200 ^ -5 = -1205, and reading gives -1205
            // ^ -5 = 1200.
            scorebuffer[SecureBufferKey] = SecureData(value); 
        }
    }

    /// <summary>
    /// Coin and the int properties below repeat Score's pattern, each with its own buffer but the
    /// same key and slot.
    /// </summary>
    int[] coinbuffer = new int[10];
    public int Coin
    {
        get
        {
            if(SecureData(coinbuffer[SecureBufferKey]) ==Securekey)
            {
                return 0;
            }
            return SecureData(coinbuffer[SecureBufferKey]);
            
        }
        set 
        { 
            coinbuffer[SecureBufferKey] = SecureData(value);
        }
    }

    int[] playerexpbuffer = new int[10];
    public int playerExp
    {
        get
        {
            if(SecureData(playerexpbuffer[SecureBufferKey]) ==Securekey)
            {
                return 0;
            }
            return SecureData(playerexpbuffer[SecureBufferKey]);
            
        }
        set 
        { 
            playerexpbuffer[SecureBufferKey] = SecureData(value);
        }
    }

    int[] characterexpbuffer = new int[10];
    public int characterExp
    {
        get
        {
            if(SecureData(characterexpbuffer[SecureBufferKey]) ==Securekey)
            {
                return 0;
            }
            return SecureData(characterexpbuffer[SecureBufferKey]);
            
        }
        set 
        { 
            characterexpbuffer[SecureBufferKey] = SecureData(value);
        }
    }


    int[] scoredistancebuffer = new int[10];
    public int scoreDistance
    {
        get
        {
            if(SecureData(scoredistancebuffer[SecureBufferKey]) ==Securekey)
            {
                return 0;
            }
            return SecureData(scoredistancebuffer[SecureBufferKey]);
            
        }
        set 
        { 
            scoredistancebuffer[SecureBufferKey] = SecureData(value);
        }
    }

    int[] distancebuffer = new int[10];
    public int distance
    {
        get
        {
            if(SecureData(distancebuffer[SecureBufferKey]) ==Securekey)
            {
                return 0;
            }
            return SecureData(distancebuffer[SecureBufferKey]);
            
        }
        set 
        { 
            distancebuffer[SecureBufferKey] = SecureData(value);
        }
    }

    int[] milestonebuffer = new int[10];
    public int MileStone
    {
        get
        {
            if(SecureData(milestonebuffer[SecureBufferKey]) ==Securekey)
            {
                return 0;
            }
            return SecureData(milestonebuffer[SecureBufferKey]);
            
        }
        set 
        { 
            milestonebuffer[SecureBufferKey] = SecureData(value);
        }
    }
    


    public long levelBonus
    {
        get
        {
            // PlayerLevel 11 gives (11 - 1) * 0.01 = 0.1, and a Score of 5000 then yields 500.
            // Level 1 yields 0, and the long cast drops fractions.
            float bonusRate = (float)TangentFramework.Utils.RoundValue((ElsarixFramework.MonoSingleton<PlayerData>.instance.PlayerLevel - 1) * 0.01f, 3);
            long calcLevelBonus = (long)(Score * bonusRate);
            return calcLevelBonus;
        }
    }



    public long HpBonus
    {
        get
        {
            float bonusHP = 0.0f;
            GameObject go = ElsarixFramework.MonoSingleton<ElsarixFramework.StageMgr>.instance.GetStageObj("StageInGame");
            StageInGame stage = go.GetComponent<StageInGame>();
            // If the stage object has no StageInGame, one is added rather than failing, and its
            // m_Characterlist is read next.
            if(stage == null)
                stage = go.AddComponent<StageInGame>();

            List<ListItemInGameSwitch> listChracter = stage.m_Characterlist.GetList();
            for(int i = 0; i < listChracter.Count; i++)
            {
                bonusHP += listChracter[i].GetHp();
            }

            ATBattleManager battleMgr = Tangent.Game.BattleManager.Instance as ATBattleManager;
            TomRunnerController mainplayer = battleMgr.GetMain();
            // Without a main runner, the summed character HP stays unscaled. With one, its HP
            // joins the sum and the total is multiplied by ResultHPScoreBase plus
            // ResultHPScoreEpisode times CurEpisodeID.
            if(mainplayer != null)
            {
                bonusHP += battleMgr.GetMain().GetHP();
                bonusHP *= (ElsarixFramework.MonoSingleton<ConfigTableMgr>.instance.GetConfigData("ResultHPScoreBase") + ElsarixFramework.MonoSingleton<ConfigTableMgr>.instance.GetConfigData("ResultHPScoreEpisode") * ElsarixFramework.MonoSingleton<PlayerData>.instance.CurEpisodeID);
            }

            // An uncleared episode zeroes the bonus whatever the HP. The flag comes from
            // OngoingGameDataMgr, not from isClearEpisode.
            if(!ElsarixFramework.MonoSingleton<OngoingGameDataMgr>.instance.GetClearEpisode())
                bonusHP = 0;

            return (long)bonusHP;
        }
    }


    public Dictionary<int, ItemInfo> listGainingItem = new Dictionary<int, ItemInfo>(); //td_item id ,num
    public Dictionary<int, ItemInfo> listUsedItemWhileRunning = new Dictionary<int, ItemInfo>();
    public List<UserBehavior> listUserBehaviorOfGainingItem = new List<UserBehavior>();

    /// <summary>
    /// Field initializers have already built the zero-filled buffers. The keys must be set before
    /// any property runs, since with a key of 0 values would sit unmasked in slot 0.
    /// </summary>
    public OngoingGameData()
    {
        MakeSecureKey();
        MakeSecureBufferKey();
    }



    int Securekey;
    int SecureBufferKey;
    void MakeSecureKey()
    {
        System.Random rand = new System.Random();
        // Securekey falls in -999..-1, below any count or score that a run keeps, so that only a
        // never-written slot unmasks to it.
        Securekey = -1 - rand.Next(0 , 999);
    }

    void MakeSecureBufferKey()
    {
        System.Random rand = new System.Random();
        // Slot 0 to 9 fits the ten-element buffers. It stays fixed for the instance's life, so
        // each value is read back from the slot it was written to.
        SecureBufferKey = rand.Next(0 ,10);
    }

    /// <summary>
    /// XOR is its own inverse, so the same call masks on write and unmasks on read.
    /// </summary>
    int SecureData(int data)
    {
        int Check = data ^ Securekey;
        return (Check);
    }

    long SecureData(long data)
    {
        long Check = data ^ Securekey;
        return (Check);
    }

    public long TotalScore
    {
        get 
        {
            // inGameQuestScore is a plain field, added unmasked to the unmasked Score.
            return (Score + inGameQuestScore);
        }
    }
}
