/*
 * Runs one round of the runner game on top of BattleManager. It builds and caches the stat
 * parameters for the player's runners and for spawned enemies, switches the round between the
 * normal track and the special portal modes, and drives the sky, fog, lighting and music for each
 * mode. OnBattleStart picks the opening mode, creates the main runner and makes the first switch
 * through SetMode; each OnBattleUpdate then prunes objects, advances the day and night cycle and
 * toggles the barren debuff. Mode switches run as one ChangeMode_Coroutine at a time. The main
 * runner in m_runner is swapped by tag, relay or revival coroutines that reuse runners cached per
 * character id in m_friends.
 */
using ElsarixFramework;
using TangentFramework;
using Tangent.Game;
using Tangent.Game.Pattern;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeveloperIDs;
using static TomRunnerController;

public class ATBattleManager : BattleManager
{
    /// <summary>
    /// Sky latitude at the boundary between the two halves of the cycle. The first half maps
    /// progress onto 0..120; the second half maps it onto 120..300 (see SetDayAndNight).
    /// </summary>
    const int dayLatitudeMax = 120;
    /// <summary>
    /// Upper end of the latitude range used by the second half of the day and night cycle.
    /// </summary>
    const int nightLatitudeMax = 300;
    public enum MODE
    {
        NORMAL,
        CHASE,
        BATTLE,
        RUSH,
        WATERLINE,
        COIN,
        BOSS,
        BMO,       //BMO 이벤트맵
        MAX
    }

    public enum BarrenType
    {
        /// <summary>
        /// These values double as item ids: AddBarrenDistance casts an incoming item id straight to
        /// this enum, so only items with exactly these ids reach a debuff.
        /// </summary>
        TagDebuff = 800001,
        AbilityDebuff = 800002,
        None = 800003,
    }

    /// <summary>
    /// Team ids handed out by CreateTwoSides in OnInitializationBattle; every runner and ally is
    /// created on m_ourTeam and every enemy on m_enemyTeam.
    /// </summary>
    int m_ourTeam;
    int m_enemyTeam;
    /// <summary>
    /// The runner currently under the player's control. Tag, relay and revival coroutines replace
    /// it, and GetMain returns it.
    /// </summary>
    TomRunnerController m_runner;
    ATInGameCutScene m_cutScene;
    TomInGameItem m_cutSceneEndingItem;

    /// <summary>
    /// Worker used only as the per-mode countdown. Its remaining and normalized execution time feed
    /// GetRemainingTimeForCurrentMode and the portal gauge in the timed modes.
    /// </summary>
    public class ModeChanger : SimpleWorker
    {
    }

    /// <summary>
    /// Starts true, so OnBattleStart plays the intro cut scene in every mode except COIN and BMO.
    /// </summary>
    bool cutScene = true;
    int stageId;
    int stageHpReduce;
    float stageSpeedVariation;

    MODE m_gameMode = MODE.NORMAL;
    ModeChanger m_modeTimer;
    /// <summary>
    /// Heal amounts for the revivals left, one entry per revival. It is filled by
    /// SetRevivalCountByAbility or SetRevivalCountByCashOrAds and consumed one entry per
    /// ReviveAnimation.
    /// </summary>
    Queue<int> qRevivalCount = new Queue<int>();
    int m_EnterModeNumber = 0;
    PlatformBuilder.PLATFORM_ARRANGE_TYPE curNormalPlatformType;


    /// <summary>
    /// Runner cache keyed by character id. InitCharacter reuses an entry instead of building a new
    /// runner, and OnBattleFinish deactivates and clears all of them.
    /// </summary>
    Dictionary<int, TomRunnerController> m_friends = new Dictionary<int, TomRunnerController>();
    /// <summary>
    /// One counter per input type, indexed by the enum's integer value. AddInputCount ignores types
    /// whose value is 4 or more.
    /// </summary>
    int[] InputCount = new int[4];

    /// <summary>
    /// Enemy and ally parameters cached by (prefab name, level), so each combination is read from
    /// the tables only once per manager.
    /// </summary>
    GenericPool<Tuple<string, int>, InGameObject.Parameter> m_paramPool = new GenericPool<Tuple<string, int>, InGameObject.Parameter>();

    /// <summary>
    /// One wave controller per special mode: BATTLE, CHASE, RUSH, WATERLINE, COIN and BOSS. NORMAL
    /// and BMO have no entry, so GetModeWave returns null for them.
    /// </summary>
    Dictionary<MODE, ATModeWave> m_ModeWave = new Dictionary<MODE, ATModeWave>();
    List<TomInGameObject.TYPE> m_portalPool = new List<TomInGameObject.TYPE>();

    #region GradientKey
    /// <summary>
    /// Saved copies of the day gradient keys, taken by SetPrizmoSkyColor before it repaints the sky
    /// and written back by SetupSkyColor.
    /// </summary>
    UnityEngine.GradientColorKey[] skyColor;
    UnityEngine.GradientColorKey[] AmbientColor;
    UnityEngine.GradientColorKey[] cloudColor;
    #endregion

    /// <summary>
    /// Holds only TagDebuff and AbilityDebuff, registered in SetupActionsOnce; BarrenType.None
    /// never gets an entry.
    /// </summary>
    Dictionary<BarrenType, BarrenDebuff> m_barrenDebuffs = new Dictionary<BarrenType, BarrenDebuff>();

    float timer;
    int m_modeSeqIndex;
    /// <summary>
    /// Last seen executing state of the ability debuff. UpdateBarrenDebuff reacts only when this
    /// changes.
    /// </summary>
    bool isBarrenDebuff;
    Vector3 prevPortalPos;
    /// <summary>
    /// Distance run on the normal track since the last portal reset; GetNormalizedPortalDistance
    /// turns it into the portal gauge.
    /// </summary>
    float portalDistance;
    /// <summary>
    /// Distance run inside BATTLE or BOSS mode, measured against the same portal distance to fill
    /// the exit gauge.
    /// </summary>
    float exitportalDistance;
    /// <summary>
    /// Distance run in the current half of the day and night cycle. It is reset when
    /// CheckNextDayAndNight reports that a new half begins.
    /// </summary>
    float dayAndNightDistance;
    /// <summary>
    /// The running tag, relay or revival coroutine, kept so ChangeCharacter can stop it before
    /// starting another.
    /// </summary>
    IEnumerator changeCharacter_co;


    protected override void OnInitializationBattle()
    {
        // Creates the player's side and the enemy side once, before any runner or enemy is spawned
        // on them.
        m_teamManager.CreateTwoSides(out m_ourTeam, out m_enemyTeam);
    }

    public TomRunnerController GetMain()
    {
        return m_runner;
    }

    /// <summary>
    /// Builds a fresh parameter set for a playable character. The character type chooses the
    /// parameter class: Finn and Jake get their own, and the nine listed others share PBParameter.
    /// Equipment prefabs are applied only when equip data exists. Speed, attack range and critical
    /// chance are multiplied by 0.01, so a table speed of 850 becomes 8.5. Unlike GetParameter, the
    /// result is not cached here; InitCharacter keeps the runner built from it instead.
    /// </summary>
    InGameObject.Parameter BuildInGameObjectParameters(int characterID)
    {
        TomRunnerController.Parameter param = null;

        var item = ingameManager.GetItemInfo(characterID);
        if (item.characterType == ItemTableMgr.CharacterType.Finn)
            param = new FinnParameter();
        else if (item.characterType == ItemTableMgr.CharacterType.Jake) 
            param = new JakeParameter();
        else if (item.characterType == ItemTableMgr.CharacterType.Bublegum || 
            item.characterType == ItemTableMgr.CharacterType.Marceline ||
            item.characterType == ItemTableMgr.CharacterType.Flame ||
            item.characterType == ItemTableMgr.CharacterType.LemonGrab ||
            item.characterType == ItemTableMgr.CharacterType.Fionna ||
            item.characterType == ItemTableMgr.CharacterType.Cake ||
            item.characterType == ItemTableMgr.CharacterType.Marshalllee||
            item.characterType == ItemTableMgr.CharacterType.HuntressWizard || 
            item.characterType == ItemTableMgr.CharacterType.IceKing)
        {
            param = new PBParameter();
        }
        else
            CLog.LogError("invalid characterType/ID: " + item.characterType + " / " + characterID);

        var characterEquipInfo = ingameManager.GetCharacterEquipData(characterID);
        if( characterEquipInfo != null)
        {
            param.SetWeapon(characterEquipInfo.EquipmentItemInfo.PrefabName);
            param.SetMissile(characterEquipInfo.BulletItemInfo.PrefabName);
            param.SetExplosion(characterEquipInfo.ExplosionPrefab);
        }
        var stat = ingameManager.GetCharacterStat(characterID);
        float hp = stat.GetStatInfo(ItemTableMgr.StatType.HP).GetAbilityValue();
        param.InitHP(hp);
        param.SetLevel(PlayerData.instance.GetUserCharacterInfo(characterID).EnhanceLevel);
        param.SetAttack(stat.GetStatAbilityValue(ItemTableMgr.StatType.Damage));
        param.SetDefense(stat.GetStatAbilityValue(ItemTableMgr.StatType.Armor));
        param.SetCooltime(stat.GetAbilityMinCoolTime(ItemTableMgr.StatType.Damage), stat.GetAbilityMaxCoolTime(ItemTableMgr.StatType.Damage));
        param.SetDuration(stat.GetAbilityEffectiveTime(ItemTableMgr.StatType.Damage));
        param.SetExecutionChance(stat.GetExecuteChange(ItemTableMgr.StatType.Damage));
        param.SetMoveSpeed(stat.GetStatAbilityValue(ItemTableMgr.StatType.Speed) * 0.01f);
        param.SetHPDrainPerSec(stat.GetStatAbilityValue(ItemTableMgr.StatType.ReduceHPSpeed));
        param.SetPortalSystemData(null);
        param.SetAttackRange(stat.GetStatAbilityValue(ItemTableMgr.StatType.AttackRange)*0.01f);
        param.SetCriticalChance(stat.GetStatAbilityValue(ItemTableMgr.StatType.CriticalChance) * 0.01f);
        param.SetRadius(item.Radius);

        return param;
    }

    /// <summary>
    /// Returns the cached parameter for (name, level), or builds one from the item and equip
    /// tables. Stats come from the item at level 1 with its first ability's enhance type; HP,
    /// attack, defense and critical chance are then scaled to the requested level. A name with no
    /// item still caches a default parameter, so the error is logged only for the first request.
    /// </summary>
    public override InGameObject.Parameter GetParameter(string name, int level)
    {
        var tuple = new Tangent.Game.Tuple<string, int>(name, level);
        var p = m_paramPool.Find(tuple);
        if (p != null)
            return p;

        InGameObject.Parameter param = new InGameObject.Parameter();
        var item = ingameManager.GetItemInfo(name);
        if (item != null)
        {
            var characterEquipInfo = ingameManager.GetCharacterEquipData(item.ItemId);
            if (characterEquipInfo != null)
            {
                if (characterEquipInfo.EquipmentItemInfo != null)
                    param.SetWeapon(characterEquipInfo.EquipmentItemInfo.PrefabName);

                if (characterEquipInfo.BulletItemInfo != null)
                    param.SetMissile(characterEquipInfo.BulletItemInfo.PrefabName);
                param.SetAI(characterEquipInfo.AI);

                param.SetExplosion(characterEquipInfo.ExplosionPrefab);

                var getcharacterequip = ingameManager.GetCharacterEquipData(item.ItemId);
                param.SetEnemyMoveType(getcharacterequip == null ? CharacterEquipmentInfoTableMgr.MoveType.close : getcharacterequip.MoveType);
            }

            // An item with no abilities is looked up with enhance type None.
            var statType = item.ListItemAbility.Count == 0 ? ItemTableMgr.ItemAbility_EnhanceType.None : item.ListItemAbility[0].EnhanceType;
            var stat = ingameManager.GetItemStat(item.ItemId, 1, statType);
            var hp = GetLevelWithIncreaseStatValue(stat.GetStatAbilityValue(ItemTableMgr.StatType.HP), level);
            param.InitHP(hp);
            param.SetLevel(level);
            param.SetAttack(GetLevelWithIncreaseStatValue(stat.GetStatAbilityValue(ItemTableMgr.StatType.Damage), level));
            param.SetCooltime(stat.GetAbilityMinCoolTime(ItemTableMgr.StatType.Damage), stat.GetAbilityMaxCoolTime(ItemTableMgr.StatType.Damage));
            param.SetDuration(stat.GetAbilityEffectiveTime(ItemTableMgr.StatType.Damage));
            param.SetExecutionChance(stat.GetExecuteChange(ItemTableMgr.StatType.Damage));
            param.SetDefense(GetLevelWithIncreaseStatValue(stat.GetStatAbilityValue(ItemTableMgr.StatType.Armor), level));
            // Speed and attack range are scaled with level 1, which leaves them unchanged by
            // level. They are converted from table units by 0.01 and rounded to three decimals,
            // e.g. 1234 becomes 12.34.
            float speed = Utils.RoundValue((GetLevelWithIncreaseStatValue(stat.GetStatAbilityValue(ItemTableMgr.StatType.Speed), 1)) * 0.01f, 3);
            param.SetMoveSpeed(speed);
            param.SetAttackRange(Utils.RoundValue((GetLevelWithIncreaseStatValue(stat.GetStatAbilityValue(ItemTableMgr.StatType.AttackRange), 1)) * 0.01f, 3));
            param.SetScore(stat.GetStatAbilityValue(ItemTableMgr.StatType.Score));
            param.SetCriticalChance(Utils.RoundValue(GetLevelWithIncreaseStatValue(stat.GetStatAbilityValue(ItemTableMgr.StatType.CriticalChance), level) * 0.01f, 3));
            param.SetRadius(item.Radius);
        }
        else
            CLog.LogError("Invalid name:" + name);

        m_paramPool.Add(tuple, param);
        return param;
    }

    /// <summary>
    /// Adds a percentage per level above 1. The config value is in hundredths of a percent, rounded
    /// to three decimals as a fraction. Example: value 100, config 1000 gives 0.1; level 3 adds 100
    /// * 2 * 0.1, so the result is 120. Levels 0 and 1 both return the value unchanged.
    /// </summary>
    int GetLevelWithIncreaseStatValue(int value, int level)
    {
        if (level == 0)
            return value;
        int Percent = ingameManager.GetConfigData("MonsterLvWithIncreaseStatValueByPacent");
        value += (int)(value * ((level - 1) * Utils.RoundValue((Percent * 0.0001f), 3)));
        return value;
    }

    /// <summary>
    /// Float version of the same level scaling, with the same config key and the same treatment of
    /// levels 0 and 1.
    /// </summary>
    float GetLevelWithIncreaseStatValue(float value, int level)
    {
        if (level == 0)
            return value;
        int Percent = ingameManager.GetConfigData("MonsterLvWithIncreaseStatValueByPacent");
        value += (int)(value * ((level - 1) * Utils.RoundValue((Percent * 0.0001f), 3)));
        return value;
    }

    /// <summary>
    /// The level is capped at the MaxMonsterLevel config before the cache lookup, so every level
    /// above the cap shares one cached parameter.
    /// </summary>
    public InGameObject CreateEnemy(string name, int level)
    {
        level = Mathf.Min(ingameManager.GetConfigData("MaxMonsterLevel"), level);
        return New(name, m_enemyTeam, GetParameter(name, level));
    }

    public InGameObject CreateAlly(string name, int level)
    {
        return New(name, m_ourTeam, GetParameter(name, level));
    }

    public MODE GetMode()
    {
        return m_gameMode;
    }

    /// <summary>
    /// Deletes every object hostile to the main runner, not only spawned wave enemies.
    /// </summary>
    public void DeleteAllEnemies()
    {
        var enemies = GetAllEnemies();
        for (int i = 0; i < enemies.Count; ++i)
            Delete(enemies[i]);
    }

    public List<InGameObject> GetAllEnemies()
    {
        return GetHostileObjects(GetMain());
    }

    /// <summary>
    /// Only meaningful in the timed special modes, where a wave has started the timer.
    /// </summary>
    public float GetRemainingTimeForCurrentMode()
    {
        return m_modeTimer.GetRemainingExecutionTime();
    }

    public ModeChanger GetModeTimer()
    {
        return m_modeTimer;
    }


    /// <summary>
    /// Registers every worker in the action pool: the mode timer, one wave per special mode, the
    /// cut scene and both barren debuffs. The cut scene starts disabled and is started from
    /// OnBattleStart.
    /// </summary>
    protected override void SetupActionsOnce()
    {
        m_modeTimer = AddToActionPool(new ModeChanger());
        m_ModeWave[MODE.BATTLE] = AddToActionPool(new ATBattleModeWave());
        m_ModeWave[MODE.CHASE] = AddToActionPool(new ATChaseModeWave());
        m_ModeWave[MODE.RUSH] = AddToActionPool(new ATRushModeWave());
        m_ModeWave[MODE.WATERLINE] = AddToActionPool(new ATWaterLineModeWave());
        m_ModeWave[MODE.COIN] = AddToActionPool(new ATCoinWave());
        m_ModeWave[MODE.BOSS] = AddToActionPool(new ATBossModeWave());

        m_cutScene = AddToActionPool(new ATInGameCutScene());
        m_cutScene.Disable();

        m_barrenDebuffs[BarrenType.TagDebuff] = AddToActionPool(new BarrenDebuff());
        m_barrenDebuffs[BarrenType.AbilityDebuff] = AddToActionPool(new BarrenDebuff());
    }

    /// <summary>
    /// Adds a barren stretch of track to the debuff whose BarrenType value equals the item id; any
    /// other id is ignored.
    /// </summary>
    public void AddBarrenDistance(int itemid, int graphicId, float start, float end)
    {
        if(m_barrenDebuffs.ContainsKey((BarrenType)itemid))
        {
            m_barrenDebuffs[(BarrenType)itemid].AddBarrenDist(graphicId, start, end);
        }
    }

    /// <summary>
    /// Returns null for BarrenType.None, which has no debuff.
    /// </summary>
    public BarrenDebuff GetBareenData(BarrenType type)
    {
        if(m_barrenDebuffs.ContainsKey(type))
        {
            return m_barrenDebuffs[type];
        }
        return null;
    }

    /// <summary>
    /// Pushes the current m_gameMode to the main runner. Callers invoke it after m_gameMode changes
    /// or after a new runner becomes main.
    /// </summary>
    private void ApplyModeToMainCharacter()
    {
        GetMain().SetControlMode(m_gameMode);
    }

    /// <summary>
    /// In a Prismo episode the sky is repainted wholesale by SetPrizmoSkyColor. Otherwise any keys
    /// saved by that method are restored first, and then only the last key of the sky gradient and
    /// the last key of the ambient gradient are overwritten. COIN mode uses a red pair of colors;
    /// every other mode uses a warm white over plain white.
    /// </summary>
    void SetupSkyColor(MODE m)
    {
        if (PlayerData.instance.IsPrismoEpisode == true)
        {
            SetPrizmoSkyColor();
            return;
        }
        Color topPrizmoColor;
        Color bottomPrizmoColor;
        if (m == MODE.COIN)
        {
            topPrizmoColor = new Color(246 / 255f, 36 / 255f, 36 / 255f);
            bottomPrizmoColor = new Color(227 / 255f, 184 / 255f, 184 / 255f);
        }
        else
        {
            topPrizmoColor = new Color(255 / 255f, 243 / 255f, 234 / 255f);
            bottomPrizmoColor = Color.white;
        }
        RenderSettings.fogMode = FogMode.Linear;
        RenderSettings.fogColor = new Color(240 / 255f, 251 / 255f, 254 / 255f);

        // Saved keys exist only after SetPrizmoSkyColor has run once; without them the current
        // gradients are edited in place.
        if(skyColor != null && skyColor.Length> 0)
        {
            Debug.Log(skyColor[0].color);
            TOD_Sky.Instance.Day.SkyColor.SetKeys(skyColor, TOD_Sky.Instance.Day.SkyColor.alphaKeys);
            TOD_Sky.Instance.Day.AmbientColor.SetKeys(AmbientColor, TOD_Sky.Instance.Day.AmbientColor.alphaKeys);
            TOD_Sky.Instance.Day.CloudColor.SetKeys(cloudColor, TOD_Sky.Instance.Day.CloudColor.alphaKeys);
        }

        UnityEngine.GradientColorKey[] skyColors = TOD_Sky.Instance.Day.SkyColor.colorKeys;
        skyColors[skyColors.Length - 1].color = topPrizmoColor;
        TOD_Sky.Instance.Day.SkyColor.SetKeys(skyColors, TOD_Sky.Instance.Day.SkyColor.alphaKeys);

        UnityEngine.GradientColorKey[] ambientColors = TOD_Sky.Instance.Day.AmbientColor.colorKeys;
        ambientColors[ambientColors.Length - 1].color = bottomPrizmoColor;
        TOD_Sky.Instance.Day.AmbientColor.SetKeys(ambientColors, TOD_Sky.Instance.Day.AmbientColor.alphaKeys);
    }

    public void SetPrizmoSkyColor()
    {
        // Original keys are saved here once, before the first overwrite, so SetupSkyColor can
        // restore them later.
        if (skyColor == null || skyColor.Length == 0)
        {
            skyColor = TOD_Sky.Instance.Day.SkyColor.colorKeys;
            AmbientColor = TOD_Sky.Instance.Day.AmbientColor.colorKeys;
            cloudColor = TOD_Sky.Instance.Day.CloudColor.colorKeys;
        }

        // Every key of the sky, ambient and cloud gradients gets one flat color, so the gradients
        // no longer vary over the cycle.
        Color topPrizmoColor = new Color(255 / 255f, 50 / 255f, 247 / 255f);
        Color bottomPrizmoColor = new Color(255 / 255f, 204 / 255f, 245 / 255f);
        RenderSettings.fogMode = FogMode.Exponential;
        RenderSettings.fogColor = new Color(242 / 255f, 50 / 255f, 247 / 255f);

        UnityEngine.GradientColorKey[] SkyColors = TOD_Sky.Instance.Day.SkyColor.colorKeys;
        for (int i=0; i< SkyColors.Length; ++i)
        {
            SkyColors[i].color = topPrizmoColor;
        }
        TOD_Sky.Instance.Day.SkyColor.SetKeys(SkyColors, TOD_Sky.Instance.Day.SkyColor.alphaKeys);

        UnityEngine.GradientColorKey[] ambientColors = TOD_Sky.Instance.Day.AmbientColor.colorKeys;
        for (int i = 0; i < ambientColors.Length; ++i)
        {
            ambientColors[i].color = bottomPrizmoColor;
        }
        TOD_Sky.Instance.Day.AmbientColor.SetKeys(ambientColors, TOD_Sky.Instance.Day.AmbientColor.alphaKeys);

        UnityEngine.GradientColorKey[] cloudColors = TOD_Sky.Instance.Day.CloudColor.colorKeys;
        for (int i = 0; i < cloudColors.Length; ++i)
        {
            cloudColors[i].color = topPrizmoColor;
        }
        TOD_Sky.Instance.Day.CloudColor.SetKeys(cloudColors, TOD_Sky.Instance.Day.CloudColor.alphaKeys);
    }

    /// <summary>
    /// The running mode switch, kept so SetMode can stop it before starting a new one.
    /// </summary>
    IEnumerator changeMode;
    /// <summary>
    /// Performs one mode switch. With a cause portal it first fades to dark: 0.2 s when returning
    /// to NORMAL, 1 s with the runner's portal entry otherwise. It then clears reserved spawns,
    /// enemies and every wave's state, and sets the new mode on the runner, camera and platform
    /// builder. The per-mode branch rebuilds the track and places the runner and the wave.
    /// Lighting, fog and music follow, then an intro for CHASE and the portal exit sequence. When
    /// cause is null and the mode is not CHASE, nothing yields, so the whole switch finishes inside
    /// the StartCoroutine call.
    /// </summary>
    IEnumerator ChangeMode_Coroutine(MODE m, InGameObject cause, bool ingameStart)
    {
        SetupSkyColor(m);
        if (cause != null)
        {
            if (m == MODE.NORMAL)
            {
                float transitionDuration = 0.2f;
                InGameLightManager.Instance.SetColor(Color.black, Color.grey, Color.black, transitionDuration);
                yield return new WaitForSeconds(transitionDuration);
            }
            else
            {
                TomRunnerController runner = GetMain();

                runner.OnEnteringPortal(cause.GetPosition());
                float transitionDuration = 1.0f;
                InGameLightManager.Instance.SetColor(Color.black, Color.grey, Color.black, transitionDuration);
                yield return new WaitForSeconds(transitionDuration);
            }
        }

        // Read before m_gameMode is overwritten, because the exit sequence below needs to know
        // which mode was left.
        var prevmode = m_gameMode;

        // The return position is remembered, and the normal track's pieces not yet run from there
        // kept to come again, only when leaving normal mode or at the first start of the round. A
        // portal taken between two special modes must not overwrite them.
        if ((m != MODE.NORMAL && m_gameMode == MODE.NORMAL)
            || ingameStart == true) // 인게임시작 1회
        {
            GetMain().RememberCurPosbyEnterPortal(ingameStart);
            DynamicPlatform.Instance.RequeueUnrunPlatforms(GetMain().GetPosition());
        }

        // Every reserved spawn from PORTAL up to NONE is cancelled, so that nothing from the old
        // mode appears after the switch.
        for (PlatformBuilder.RESERVEED_TYPE type = PlatformBuilder.RESERVEED_TYPE.PORTAL; type < PlatformBuilder.RESERVEED_TYPE.NONE; ++type)
            DynamicPlatform.Instance.m_builder.CancelReservedItem(type);

        // Runs after the reserved spawns are cancelled, so no leftover from the old mode survives
        // the switch.
        DeleteAllEnemies();

        // NORMAL keeps system id 0; every other mode asks GetPortalSystemId, which also returns 0
        // for COIN and BMO.
        int portalsystemId = 0;
        if(m != MODE.NORMAL)
        { 
            portalsystemId = GetPortalSystemId(m);
        }

        GetMain().SetChangeMode(portalsystemId, ingameStart);
        // The callback from the previous mode's timer is dropped, so an old mode cannot fire its
        // completion after the switch.
        m_modeTimer.SetExecutionCompletionCallback(null);
        foreach (var kvp in m_ModeWave)
            kvp.Value.ClearMode();
        m_gameMode = m;
        TomInGameCamera.Instance.SetMode(m);
        DynamicPlatform.Instance.SetMode(m);

        Color ambientLightColor = Color.white;
        Color pointLightColor = Color.white;
        Color skyboxColor = ambientLightColor * 0.7f;
        float fog = InGameLightManager.cameraFogStart;
        float untwirlDuration = 0f;
        bool fogEnable = false;
        bool lightEnable = false;
        float lightHeight = 5f;
        float lightRange = 100f;
        float lightIntensity = 0.5f;
        // Resets the normal-track portal gauge on every switch.
        portalDistance = 0f;
        switch (m)
        {
            // The track is rebuilt from 50 units behind the platform center, and the chase wave is
            // placed 50 units ahead of it.
            case MODE.CHASE:
                fogEnable = true;
                lightEnable = true;
                pointLightColor = Color.black;
                Vector3 pos = ingameManager.GetPlatformCenter() + Vector3.forward * 50f;
                DynamicPlatform.Instance.ReplacePlatformByModeChange(ingameManager.GetPlatformCenter() - Vector3.forward * 50f);
                m_ModeWave[MODE.CHASE].EnterMode(pos);

                ambientLightColor = Color.white * 0.8f;
                skyboxColor = ambientLightColor * 0.5f;
                break;
            // Both share the same track rebuild, 10 behind the center, and wave placement, 70
            // ahead. They differ only in which wave controller is entered.
            case MODE.BATTLE:
            case MODE.BOSS:
                fogEnable = true;
                lightEnable = true;

                Vector3 Pos = ingameManager.GetPlatformCenter() + Vector3.forward * 70f;
                DynamicPlatform.Instance.ReplacePlatformByModeChange(ingameManager.GetPlatformCenter() - Vector3.forward * 10f);

                if (m == MODE.BATTLE)
                    m_ModeWave[MODE.BATTLE].EnterMode(Pos);
                else
                    m_ModeWave[MODE.BOSS].EnterMode(Pos);


                pointLightColor = new Color32(191, 196, 232, 255);
                ambientLightColor = new Color32(55, 41, 110, 255);
                skyboxColor = new Color32(30, 31, 46, 255);
                fog = 30f;
                lightHeight = 5f;
                lightRange = 110f;
                lightIntensity = 0.8f;
                break;
            case MODE.RUSH:
                fogEnable = true;
                lightEnable = false;
                DynamicPlatform.Instance.ReplacePlatformByModeChange(ingameManager.GetPlatformCenter() - Vector3.forward * 10f);
                m_ModeWave[MODE.RUSH].EnterMode(ingameManager.GetPlatformCenter());
                break;
            // The runner is lifted 5 units so it starts above the water track.
            case MODE.WATERLINE:
                fogEnable = true;
                lightEnable = false;
                DynamicPlatform.Instance.ReplacePlatformByModeChange(ingameManager.GetPlatformCenter() - Vector3.forward * 10f);
                m_ModeWave[MODE.WATERLINE].EnterMode(ingameManager.GetPlatformCenter());
                Vector3 startpos = m_runner.GetPosition();
                startpos.y += 5f;
                m_runner.SetPosition(startpos);
                break;
            // The runner is moved to the fixed point (0, 0, 5), not kept at its current position.
            case MODE.COIN:
                fogEnable = true;
                lightEnable = false;
                DynamicPlatform.Instance.ReplacePlatformByModeChange(ingameManager.GetPlatformCenter() - Vector3.forward * 10f);
                m_ModeWave[MODE.COIN].EnterMode(ingameManager.GetPlatformCenter());
                Vector3 spos = Vector3.zero;
                spos.z += 5f;
                m_runner.SetPosition(spos);
                break;
            // NORMAL and BMO both land here; BMO only turns off fog and light. Both restore the
            // position remembered on leaving the track, restart the platforms around the center,
            // and reserve three food pickups, each in a random lane x of -1, 0 or 1 at its
            // reserved spawn distance ahead.
            default:
                if (m == MODE.BMO)
                {
                    fogEnable = false;
                    lightEnable = false;
                }
                else
                {
                    fogEnable = true;
                    lightEnable = true;
                    untwirlDuration = 0f;
                    pointLightColor = isday ? Color.black : Color.white;
                    lightIntensity = InGameLightManager.Instance.GetNormalNightLightIntensity();
                }
                GetMain().ApplyRememberbyChangeMode();

                DynamicPlatform.Instance.Restart(ingameManager.GetPlatformCenter() - Vector3.forward * 10f, ingameManager.GetPlatformCenter());
                // If the last map is already at the runner's position, the runner is placed at the
                // start of the episode's last platform node.
                bool finish = ((ATBattleManager)ATBattleManager.Instance).IsFinish(0f);
                if (finish)
                {
                    PlatformNode node = DynamicPlatform.Instance.GetEpisodeLastPlatformNode();
                    GetMain().SetPosition(node.GetMin());
                }

                Vector3 portalPos = new Vector3(UnityEngine.Random.Range(-1,2), 0, ingameManager.GetPlatformCenter().z + DynamicPlatform.Instance.m_builder.GetReservedGenDistance(PlatformBuilder.RESERVEED_TYPE.FOOD1));
                DynamicPlatform.Instance.m_builder.SetReservedItem(PlatformBuilder.RESERVEED_TYPE.FOOD1, portalPos, TomInGameObject.TYPE.Food1);
                portalPos = new Vector3(UnityEngine.Random.Range(-1, 2), 0, ingameManager.GetPlatformCenter().z + DynamicPlatform.Instance.m_builder.GetReservedGenDistance(PlatformBuilder.RESERVEED_TYPE.FOOD2));
                DynamicPlatform.Instance.m_builder.SetReservedItem(PlatformBuilder.RESERVEED_TYPE.FOOD2, portalPos, TomInGameObject.TYPE.Food2);
                portalPos = new Vector3(UnityEngine.Random.Range(-1, 2), 0, ingameManager.GetPlatformCenter().z + DynamicPlatform.Instance.m_builder.GetReservedGenDistance(PlatformBuilder.RESERVEED_TYPE.FOOD3));
                DynamicPlatform.Instance.m_builder.SetReservedItem(PlatformBuilder.RESERVEED_TYPE.FOOD3, portalPos, TomInGameObject.TYPE.Food3);

                break;
        }
        ApplyModeToMainCharacter();

        // Special modes get their fog, colors and music here and switch off any barren screen
        // effect. NORMAL and BMO change only the music, and not at round start.
        if (m != MODE.NORMAL && m != MODE.BMO)
        {
            InGameLightManager.Instance.SetFog(fog, 0.5f);
            InGameLightManager.Instance.SetColor(ambientLightColor, pointLightColor, skyboxColor, untwirlDuration);
            PlayInGameSoundBGM(m);
            SetBarrenEnvironment(false, false);
        }
        else if(!ingameStart)
        {
            PlayInGameNormalSoundBGM(stageId);
        }

        InGameLightManager.Instance.Light = lightEnable;
        InGameLightManager.Instance.Fog(fogEnable);
        InGameLightManager.Instance.SetLight(Vector3.up * lightHeight, lightRange, lightIntensity);


        // Chase intro: the camera moves to the chase target's camera dummy, time is paused for 2
        // seconds with a sepia flash and a message, and then the camera returns to the runner.
        if (m == MODE.CHASE)
        {
            float transitionDuration = 0.5f;
            TomInGameCamera.Instance.SetCameraTransformOverride(
                ((ATChaseModeWave)m_ModeWave[MODE.CHASE]).GetIceKing().transform.FindChildIncludingDeactivated("Dummy_cam"), true, transitionDuration);
            yield return new WaitForSeconds(transitionDuration);
            float pausingDuration = 2.0f;
            TimeManager.PauseAndResumeTime(pausingDuration);
            TomInGameCamera.Instance.SepiaTone(true);
            ATEffectAnimator.SetText(LocalizationMgr.GetMessage(11113));
            yield return new WaitForSeconds(0.1f);
            TomInGameCamera.Instance.SepiaTone(false);
            TomInGameCamera.Instance.RestoreCameraTransformOverride(0.5f);
        }

        // Leaving to NORMAL from another mode, or entering BMO from outside BMO, plays the full
        // exit: the portal is placed 3 units left of the runner at height 6 and the camera is held
        // for about 3 seconds. Any other portal switch only heals 5 HP and ends the portal
        // process.
        if (cause != null)
        {
            TomRunnerController runner = GetMain();
            if ((m == MODE.NORMAL && prevmode != MODE.NORMAL)
                || (m == MODE.BMO && prevmode != MODE.BMO))
            {
                Vector3 pos = runner.GetPosition();
                pos.x -= 3f;
                pos.y = 6f;
                cause.SetPosition(pos);
                runner.OnExitingFromPortal();
                TomInGameCamera.Instance.SetCameraTransformOverride(runner.transform.FindChildIncludingDeactivated("Dummy_cam"), false, 0f, false);
                runner.SetNormalSpeedDuration(1.5f);
                yield return new WaitForSeconds(1.0f);
                runner.FinishPortalProcess();
                TomInGameCamera.Instance.RestoreCameraTransformOverride(0.5f);
                yield return new WaitForSeconds(2.0f);
                runner.SetNormalSpeedDuration(0.1f);
            }
            else
            {
                runner.AddHP((int)5.0f);
                runner.FinishPortalProcess();
            }
        }

        GetMain().SetControllable(true);
        // Abilities are paused in every mode except NORMAL and resumed on return to it.
        GetMain().OnPauseAbility(!(m == MODE.NORMAL));
        yield break;
    }

    public void PlayInGameNormalSoundBGM(int id)
    {
        ATEffectAnimator.ChangeBGM(ingameManager.GetEpisodeStageBgmName(id));
    }
    /// <summary>
    /// Picks a named track for each special mode; NORMAL gets an empty name and leaves the music
    /// unchanged.
    /// </summary>
    private void PlayInGameSoundBGM(ATBattleManager.MODE m)
    {
        string bgmname = string.Empty;
        switch (m)
        {
            case ATBattleManager.MODE.BATTLE:
            case ATBattleManager.MODE.BOSS:
                bgmname = "Shooting";
                break;
            case ATBattleManager.MODE.RUSH:
                bgmname = "Rush";
                break;
            case ATBattleManager.MODE.CHASE:
                bgmname = "Escape";
                break;
            case ATBattleManager.MODE.WATERLINE:
                bgmname = "Water";
                break;
            case ATBattleManager.MODE.COIN:
            case ATBattleManager.MODE.BMO:
                bgmname = "GoldRun";
                break;
            default:
                bgmname = string.Empty;
                break;
        }

        if (bgmname != string.Empty)
            ATEffectAnimator.ChangeBGM(bgmname);
    }

    /// <summary>
    /// Sends the mode event first, then stops any unfinished switch, so only the latest request
    /// completes. An interrupted switch stops at its last yield, and whatever it had not yet done
    /// is skipped.
    /// </summary>
    public void SetMode(MODE m, InGameObject cause = null, bool ingameStart = false)
    {
        MonoSingleton<ListenerManager>.instance.SendDirectEvent("SetInGameMode");
        if (changeMode != null)
            StopCoroutine(changeMode);
        changeMode = ChangeMode_Coroutine(m, cause, ingameStart);
        StartCoroutine(changeMode);
    }

    /// <summary>
    /// Throws for NORMAL and BMO, which have no wave entry.
    /// </summary>
    public void SetBattleModePortalSize(MODE mode, bool large)
    {
        m_ModeWave[mode].SetLargePortal(large);
    }

    public ATModeWave GetModeWave(MODE mode)
    {
        if (m_ModeWave.ContainsKey(mode))
            return m_ModeWave[mode];
        else
            return null;
    }

    public ATRushModeWave GetRushModeWave()
    {
        return GetModeWave(MODE.RUSH) as ATRushModeWave;
    }

    public ATWaterLineModeWave GetWaterLineModeWave()
    {
        return GetModeWave(MODE.WATERLINE) as ATWaterLineModeWave;
    }

    public ATCoinWave GetCoinModeWave()
    {
        return GetModeWave(MODE.COIN) as ATCoinWave;
    }

    /// <summary>
    /// Starts a round. The episode flags choose COIN, BMO (with its own character id) or NORMAL.
    /// The runner is created at z = 5, all waves are initialized, and the first switch runs with
    /// ingameStart set. It then either starts the intro cut scene or starts running at once.
    /// Counters, the revival queue and the prefab pool are reset for the stage last stored by
    /// SetCurStage. The first mode switch completes inside SetMode, so the distance counters reset
    /// below it are the ones play starts with.
    /// </summary>
    protected override void OnBattleStart()
    {
        var characterID = ingameManager.GetMainCharacterID();
        if (PlayerData.instance.IsGoldEpisode == true)
            m_gameMode = MODE.COIN;
        else if (PlayerData.instance.IsBMOEpisode == true)
        {
            m_gameMode = MODE.BMO;
            characterID = PlayerData.instance.m_BMOMapCharacterId;
        }
        else
            m_gameMode = MODE.NORMAL;

        var sourceItem = ingameManager.GetItemInfo(characterID);

        ClearCutSceneEndingItem();

        var startPos = Vector3.forward * 5f;
        ingameManager.SetInGameCenterReturnNormalMode(startPos, Vector3.zero, Quaternion.identity);
        m_runner = InitCharacter(characterID, startPos, Vector3.forward);

        using (var iter = m_ModeWave.GetEnumerator())
            while (iter.MoveNext())
                iter.Current.Value.InitMode();

        SetMode(m_gameMode, null, true);

        // Overrides the lighting set during the mode switch: round start always begins with white
        // light and latitude 0.
        InGameLightManager.Instance.SetColor(Color.white, Color.white, Color.white, 0f);
        TomInGameCamera.Instance.SepiaTone(false);
        TomInGameCamera.Instance.ResetPrizmoCamera();
        isday = true;
        TOD_Sky.Instance.SetLatitude(0f);

        // COIN and BMO rounds skip the cut scene even when cutScene is set and start running
        // immediately.
        if (cutScene && m_gameMode != MODE.COIN && m_gameMode != MODE.BMO)
        {
            ATEffectAnimator.Instance.HideTextDayAndNight();
            ATEffectAnimator.Instance.HideText();
            ATEffectAnimator.Instance.HideInverse();
            m_runner.StopRunning();
            m_cutScene.StartCutScene(ingameManager.IsTutorial() ? ATInGameCutScene.Phase.Tutorial : ATInGameCutScene.Phase.Regular);
        }
        else
        {
            m_runner.SetStartRun();
            m_runner.StartNormalRunning();
            m_runner.SetAbilityStat(false);
            ((ATBattleManager)ATBattleManager.Instance).ShowChangeDayAndNightText();
            MonoSingleton<ListenerManager>.instance.SendDirectEvent("StartToRun");
        }

        portalDistance = 0;
        dayAndNightDistance = 0;
        changeDayAndNightCount = 1;
        prevPortalPos = Vector3.zero;
        prevDayAndNightPos = Vector3.zero;
        isBarrenDebuff = false;
        ResetInputCount();
        SetBarrenEnvironment(false, true);
        m_modeSeqIndex = 0;
        m_EnterModeNumber = 0;
        SetRevivalCountByAbility();

        PlayerData.instance.usedRevival = false;
        PlayerData.instance.revivalCount = 0;

        PoolSetting(stageId);
    }

    /// <summary>
    /// Prewarms the object pool. It collects each distinct non-empty prefab path from every row of
    /// every pattern for the stage, then for each path creates an instance and despawns it, up to
    /// 20 times. Prefabs whose name contains any of the listed substrings are skipped, and portal
    /// types stop after the first instance. Paths with no item info are passed over.
    /// </summary>
    void PoolSetting(int stageid)
    {
        List<string> prefabname = new List<string>();
        Dictionary<string, List<PlatformPatternInfo>> inGamePatterns = MonoSingleton<PatternsTableMgr>.instance.GetInGamePatterns(stageid);
        foreach (string key in inGamePatterns.Keys)
        {
            List<PlatformPatternInfo> platformListByDrawLevel = inGamePatterns[key];
            for (int i = 0; i < platformListByDrawLevel.Count; i++)
            {
                for (int l = 0; l < platformListByDrawLevel[i].rows.Length; l++)
                {
                    PatternRowInfo patternRowInfo = platformListByDrawLevel[i].rows[l];
                    if (!string.IsNullOrEmpty(patternRowInfo.path0) && !prefabname.Contains(patternRowInfo.path0))
                        prefabname.Add(patternRowInfo.path0);
                    if (!string.IsNullOrEmpty(patternRowInfo.path1) && !prefabname.Contains(patternRowInfo.path1))
                        prefabname.Add(patternRowInfo.path1);
                    if (!string.IsNullOrEmpty(patternRowInfo.path2) && !prefabname.Contains(patternRowInfo.path2))
                        prefabname.Add(patternRowInfo.path2);
                }
            }
        }

        for (int j = 0; j < prefabname.Count; ++j)
        {
            for (int k = 0; k < 20; ++k)
            {
                ItemInfo itemInfo = MonoSingleton<ItemTableMgr>.instance.GetItemInfoByPrefabName(prefabname[j]);
                if (itemInfo != null)
                {
                    if (!itemInfo.PrefabName.Contains("Jc") && !itemInfo.PrefabName.Contains("Js") && !itemInfo.PrefabName.Contains("Hc") && !itemInfo.PrefabName.Contains("Hic") && !itemInfo.PrefabName.Contains("Pan01")
                        && !itemInfo.PrefabName.Contains("Pan02") && !itemInfo.PrefabName.Contains("Pan03") && !itemInfo.PrefabName.Contains("Pan04") && !itemInfo.PrefabName.Contains("Pan05") && !itemInfo.PrefabName.Contains("Pan06") && !itemInfo.PrefabName.Contains("Pan07")
                        && !itemInfo.PrefabName.Contains("Pan08") && !itemInfo.PrefabName.Contains("Pan09") && !itemInfo.PrefabName.Contains("Pan10") && !itemInfo.PrefabName.Contains("cS") && !itemInfo.PrefabName.Contains("Sc") && !itemInfo.PrefabName.Contains("SS")
                        && !itemInfo.PrefabName.Contains("CC") && !itemInfo.PrefabName.Contains("Cs") && !itemInfo.PrefabName.Contains("Cs2") && !itemInfo.PrefabName.Contains("Random") && !itemInfo.PrefabName.Contains("ss"))
                    {
                        InGameObject obj = ATBattleManager.Instance.UnmanagedNew(itemInfo.PrefabName);
                        Pool.Despawn(obj.gameObject);

                        if (itemInfo.InGameItemType == TomInGameObject.TYPE.BattlePortal ||
                            itemInfo.InGameItemType == TomInGameObject.TYPE.BattlePortal_Big ||
                            itemInfo.InGameItemType == TomInGameObject.TYPE.EscapePortal ||
                            itemInfo.InGameItemType == TomInGameObject.TYPE.EscapePortal_Big ||
                            itemInfo.InGameItemType == TomInGameObject.TYPE.ExitPortal ||
                            itemInfo.InGameItemType == TomInGameObject.TYPE.RandomPortal ||
                            itemInfo.InGameItemType == TomInGameObject.TYPE.RandomPortal_Big ||
                            itemInfo.InGameItemType == TomInGameObject.TYPE.RushPortal ||
                            itemInfo.InGameItemType == TomInGameObject.TYPE.RushPortal_Big ||
                            itemInfo.InGameItemType == TomInGameObject.TYPE.WaterLinePortal ||
                            itemInfo.InGameItemType == TomInGameObject.TYPE.WaterLinePortal_Big)
                            break;
                    }
                }
            }
        }
    }

    protected override void OnBattleFinish()
    {

        InGameLightManager.Instance.SetColor(Color.white, Color.white, Color.white, 0f);

        // The run's runners leave the play as they are forgotten.
        foreach (TomRunnerController runner in m_friends.Values)
            runner.gameObject.SetActive(false);
        m_friends.Clear();
    }

    /// <summary>
    /// Returns only runners already built this round; null for any id not yet in the cache.
    /// </summary>
    public TomRunnerController GetCharacter(int itemID)
    {
        TomRunnerController runner;
        if (m_friends.TryGetValue(itemID, out runner))
            return runner;

        return null;
    }

    /// <summary>
    /// Returns the cached runner for the id, reactivated with its buffs cleared except the base
    /// stat, or builds a new one. A new runner starts at the parking position
    /// TomInGameObject.andromeda and records its base stat once. Either way it is placed at pos
    /// facing dir, and its tag heal is zeroed, its model set and any ability cancelled. Platform
    /// data is reset only at game start, so tags and revivals keep the current track.
    /// </summary>
    private TomRunnerController InitCharacter(int characterID, Vector3 pos, Vector3 dir, bool gameStart = true)
    {
        TomRunnerController runner;
        if(m_friends.ContainsKey(characterID))
        {
            runner = m_friends[characterID];
            runner.gameObject.SetActive(true);
            runner.ClearBuffDataIgnoreBaseStat();
        }
        else
        {
            var obj = New("Runner", characterID, m_ourTeam, BuildInGameObjectParameters(characterID));
            obj.transform.position = TomInGameObject.andromeda;
            runner = obj.GetComponent<TomRunnerController>();
            m_friends[characterID] = runner;
            runner.SetAbilityBaseStat();
        }

        if(gameStart == false)
        {
            runner.SetAbilityStat(false);
        }

        runner.SetPosition(pos, dir, Vector3.up);
        runner.SetTagHealValue(0);
        runner.InitModel(ingameManager.GetBMOPrefabName(characterID));
        runner.CancelAbility();
        if (PlayerData.instance.ServerType == GamePath.EnumServerType.QA)
            MonoSingleton<ListenerManager>.instance.SendDirectEvent("InGameDevView", runner);

        if (gameStart == true)
        {
            DynamicPlatform.Instance.InitPlatformData();
        }

        return runner;
    }

    /// <summary>
    /// Forces a return to NORMAL before the relay character is brought in as a revival, so revived
    /// runners always start on the normal track.
    /// </summary>
    protected override void OnBattleRevive()
    {
        if (m_gameMode != MODE.NORMAL)
            SetMode(MODE.NORMAL, null);

        ChangeCharacter(ingameManager.GetRelayCharacterID(), true);
    }

    /// <summary>
    /// On NORMAL and BMO near the end, within 60 units of the last map, pickups that reach 30 units
    /// into the last map are deleted, except MagicStone and BMOitem ones. In BATTLE and BOSS,
    /// enemies more than 10 units behind the runner are killed and removed. The day and night cycle
    /// and the barren check run in every mode.
    /// </summary>
    protected override void OnBattleUpdate()
    {
        if (m_gameMode == MODE.NORMAL || m_gameMode == MODE.BMO)
        {
            if( IsFinish(60))
            {
                int i = 0;
                // The index is not advanced after RemoveAt or DeleteMe; it only moves on when the
                // entry at i is kept.
                while (i < TomInGameItem.m_items.Count)
                {
                    if (TomInGameItem.m_items[i] == null)
                    {
                        TomInGameItem.m_items.RemoveAt(i);
                        continue;
                    }
                    if (TomInGameItem.m_items[i].name.Contains("MagicStone") ||
                        TomInGameItem.m_items[i].name.Contains("BMOitem"))
                    {
                        ++i;
                        continue;
                    }
                    if (IsFinish(TomInGameItem.m_items[i].GetPosition(), 30))
                        TomInGameItem.m_items[i].DeleteMe();
                    else
                        ++i;
                }
            }
        }
        else if (m_gameMode == MODE.BATTLE || m_gameMode == MODE.BOSS)
        {
            var enemies = GetHostileObjects(GetMain());
            var pos = GetMain().GetPosition();

            for (int i = 0; i < enemies.Count; ++i)
            {
                //안보이는 거리에 있는 적을 제거.
                if (enemies[i].GetPosition().z < pos.z - 10f)
                {
                    ATMob atmob = enemies[i] as ATMob;
                    if ((atmob != null) && (MonoSingleton<TutorialMgr>.instance.GetCurTutorialInfo() != null))
                    {
                        MonoSingleton<ListenerManager>.instance.SendDirectEvent("KillMonster");
                    }

                    enemies[i].SetHP(0);
                    enemies[i].DeleteMe();
                }
            }
        }
        CheckDayAndNightDistance();
        UpdateBarrenDebuff();
    }

    /// <summary>
    /// Acts only when the ability debuff's executing state changes. If the debuff starts while the
    /// runner holds the weather defence effect, the current barren stretch is removed and the
    /// debuff counts as off. The runner's ability pause and the screen effect then follow the new
    /// state.
    /// </summary>
    void UpdateBarrenDebuff()
    {
        if (CheckBarrenDebuff(BarrenType.AbilityDebuff) && GetBareenData(BarrenType.AbilityDebuff) != null)
        {
            if(isBarrenDebuff != GetBareenData(BarrenType.AbilityDebuff).IsExecuting())
            {
                isBarrenDebuff = GetBareenData(BarrenType.AbilityDebuff).IsExecuting();

                //기후 디버프 회피 어빌리티 체크
                if (isBarrenDebuff == true)
                {
                    bool checkwheatherDeffenceEffect = GetMain().CheckBuffEffect(ItemTableMgr.Ability_Effect.WheatherEffectDeffence);
                    if (checkwheatherDeffenceEffect)
                    {
                        isBarrenDebuff = false;
                        GetBareenData(BarrenType.AbilityDebuff).RemoveCurBarren();
                    }
                }

                GetMain().OnPauseAbility(isBarrenDebuff, true);
                SetBarrenEnvironment(isBarrenDebuff, false);
            }
        }
    }

    /// <summary>
    /// Turns on the screen effect that matches the stage's GraphicEffectId (1, 2 or 3); any other
    /// id shows nothing. Turning off clears all three. With immediately set the fade takes 0 s
    /// instead of 0.5 s.
    /// </summary>
    public void SetBarrenEnvironment(bool active, bool immediately = false)
    {
        float duration = immediately ? 0f : 0.5f;
        if (active)
        {
            EpisodeStageInfo info = ingameManager.GetEpisodeStageInfo(stageId);
            if (info != null)
            {
                switch (info.GraphicEffectId)
                {
                    case 1: //Ice
                        ATEffectAnimator.Frosteffect(true, duration);
                        break;
                    case 2: //Fire
                        ATEffectAnimator.Fireeffect(true, duration);
                        break;
                    case 3: //Desert
                        ATEffectAnimator.Deserteffect(true, duration);
                        break;
                }
            }
        }
        else
        {
            ATEffectAnimator.Frosteffect(false, duration);
            ATEffectAnimator.Fireeffect(false, duration);
            ATEffectAnimator.Deserteffect(false, duration);
        }
    }

    /// <summary>
    /// A barren debuff may apply only on the normal track while the runner is running, not tagging,
    /// controllable, and the last map is not within 31 units ahead.
    /// </summary>
    public bool CheckBarrenDebuff(BarrenType type)
    {
        if (m_gameMode != MODE.NORMAL)
            return false;

        if (!GetMain().running)
            return false;

        //태그 및 부활 연출일시 정지
        if (GetMain().tagging)
            return false;

        if (IsFinish(31))
        {
            return false;
        }
        if (!GetMain().GetControllable())
            return false;

        return true;
    }

    /// <summary>
    /// Iterates the enum values from TagDebuff up to but not including None, which are exactly the
    /// two registered debuffs.
    /// </summary>
    public void ClearBarrenData()
    {
        for(BarrenType type = BarrenType.TagDebuff; type < BarrenType.None; ++type)
        {
            m_barrenDebuffs[type].Clear();
        }
    }

    /// <summary>
    /// Casts the global in-game manager on every access.
    /// </summary>
    TomInGameManager ingameManager { get { return (TomInGameManager)InGameManager.Instance; } }

    /// <summary>
    /// Last runner position seen by the exit-portal gauge. The normal branch keeps it updated too,
    /// so the exit gauge starts from where the runner entered the special mode.
    /// </summary>
    Vector3 prevBattlePartalPos = Vector3.zero;
    Vector3 prevDayAndNightPos = Vector3.zero;
    /// <summary>
    /// Counts halves of the day and night cycle, starting at 1 each round.
    /// ShowChangeDayAndNightText turns it into a day number and alternating text.
    /// </summary>
    int changeDayAndNightCount = 1;
    /// <summary>
    /// Returns the portal gauge from 1 (just reset) to 0 (portal reached) and reports which portal
    /// type it tracks. In NORMAL the distance run is added each call: with a portal distance of 200
    /// and 50 run, it returns (200 - 50) / 200 = 0.75. On a Portal_Phase node both distances reset
    /// and 0 is returned. BATTLE and BOSS fill toward the exit portal by distance; the other modes
    /// use the remaining fraction of the mode timer.
    /// </summary>
    public float GetNormalizedPortalDistance(out TomInGameObject.TYPE type)
    {
        var runner = GetMain();
        if (!runner)
        {
            type = TomInGameObject.TYPE.None;
            return 1;
        }

        Vector3 pos = runner.GetPosition();

        if (m_gameMode == MODE.NORMAL)
        {
            type = TomInGameObject.TYPE.None;
            var portalMax = DynamicPlatform.Instance.GetPortalDistance();
            portalDistance += pos.z - prevPortalPos.z;
            prevPortalPos = prevBattlePartalPos = pos;
            PlatformNode node = DynamicPlatform.Instance.GetNode(pos);

            if (node != null && node.name.Equals("Portal_Phase"))
            {
                portalDistance = exitportalDistance = 0f;
                return portalDistance;
            }
            exitportalDistance = 0f;
            return Mathf.Clamp01((portalMax - portalDistance) / portalMax);
        }
        else if (m_gameMode == MODE.BATTLE || m_gameMode == MODE.BOSS)
        {
            type = TomInGameObject.TYPE.ExitPortal;
            var portalMax = DynamicPlatform.Instance.GetPortalDistance();
            exitportalDistance += pos.z - prevBattlePartalPos.z;
            prevBattlePartalPos = pos;

            return Mathf.Clamp01((portalMax - exitportalDistance) / portalMax);
        }
        else // chase, rush, waterline, coin
        {
            type = TomInGameObject.TYPE.ExitPortal;
            return 1 - m_modeTimer.GetNormalizedExecutionTime();
        }
    }

    /// <summary>
    /// Goal progress as the runner's z over the goal distance, clamped to 0..1: z 250 of 1000 gives
    /// 0.25. Special modes outside the gold and BMO episodes report 1.
    /// </summary>
    public float GetNormalizedGoalDistance()
    {
        var runner = GetMain();
        if( !runner)
            return 1;

        if (m_gameMode == MODE.NORMAL || PlayerData.instance.IsGoldEpisode == true || PlayerData.instance.IsBMOEpisode == true)
        {
            var portalMax = DynamicPlatform.Instance.GetGoalDistance();

            return Mathf.Clamp01(runner.GetPosition().z / portalMax);
        }
        else
            return 1;
    }

    public List<float> GetPotalPosition()
    {
        return DynamicPlatform.Instance.GetPortalPosition();
    }

    public List<PlatformBuilder.MapChangeInfo> GetMapChangeData()
    {
        return DynamicPlatform.Instance.GetChangeMapData();
    }

    /// <summary>
    /// Feeds the day and night cycle in NORMAL. If the runner did not move forward, the previous
    /// position is set to the current one so no negative distance is added. Progress is (max - run)
    /// / max clamped to 0..1: max 500 and 100 run gives 0.8. A max of -1 or less skips the update
    /// and returns 0; other modes pin the cycle with value 1.
    /// </summary>
    public float CheckDayAndNightDistance()
    {
        var runner = GetMain();
        float value =  0.0f;
        if (!runner)
            return 0.0f;

        Vector3 pos = runner.GetPosition();
        if (m_gameMode == MODE.NORMAL)
        {
            if (pos.z - prevDayAndNightPos.z <= 0)
                prevDayAndNightPos.z = pos.z;
            var dayAndNightMax = DynamicPlatform.Instance.GetDayAndNightDistance();
            if (dayAndNightMax > -1)
            {
                dayAndNightDistance += pos.z - prevDayAndNightPos.z;
                value = Mathf.Clamp01((dayAndNightMax - dayAndNightDistance) / dayAndNightMax);
                SetDayAndNight(value);
                prevDayAndNightPos = pos; 
            }
        }
        else
            SetDayAndNight(1f);
        return value;
    }

    public int GetEnemyLevel()
    {
        return ((ATBattleModeWave)m_ModeWave[MODE.BATTLE]).GetEnemyLevel();
    }

    public int GetBossModeEnemyLevel()
    {
        return ((ATBossModeWave)m_ModeWave[MODE.BOSS]).GetEnemyLevel();
    }

    public Vector3 GetBackStepLimit()
    {
        return ((ATBattleModeWave)m_ModeWave[MODE.BATTLE]).GetBackStepLimit();
    }

    public Vector3 GetBackStepLimitForBossMode()
    {
        return ((ATBossModeWave)m_ModeWave[MODE.BOSS]).GetBackStepLimit();
    }

    public void SetCurNormalPlatformType(string name)
    {
        curNormalPlatformType = PlatformPoolManager.GetPlatformGroup(name);
    }

    public PlatformBuilder.PLATFORM_ARRANGE_TYPE GetCurNormalPlatformType()
    {
        return curNormalPlatformType;
    }

    /// <summary>
    /// Stops any running character swap and cancels the current runner's ability, then picks the
    /// swap. A revival with entries left in the revival queue uses ReviveAnimation; a revival with
    /// an empty queue uses ChangeCharacterAnimation; anything else is a tag.
    /// </summary>
    public void ChangeCharacter(int characterId, bool revival)
    {
        if (changeCharacter_co != null)
            StopCoroutine(changeCharacter_co);

        GetMain().CancelAbility();

        if ( qRevivalCount.Count > 0 && revival == true)
        {
            changeCharacter_co = ReviveAnimation(characterId);
        }
        else if(revival == true)
        {
            changeCharacter_co = ChangeCharacterAnimation(characterId); 
        }
        else
        {
            changeCharacter_co = TagAnimation(characterId);
        }
        StartCoroutine(changeCharacter_co);

    }

    /// <summary>
    /// The previous runner is first healed by its tag recovery buff, then starts its tag. The new
    /// runner appears 2 units behind, uncontrollable, and runs forward while the camera stays on
    /// the old one. When it reaches the old runner's z it takes control and the camera target.
    /// After that, once it is 3 units ahead, the old runner is hidden and the loop ends. Runner ids
    /// 130 and 131 play a named skill animation on takeover.
    /// </summary>
    IEnumerator TagAnimation(int characterId)
    {
        Vector3 MainPos = GetMain().GetPosition();
        Vector3 revivePos = MainPos + Vector3.back * 2.0f;

        TomRunnerController prevrunner = m_runner;
        float value = prevrunner.GetBuffValue(ItemTableMgr.Ability_Effect.AddTagHPRecovery, (long)prevrunner.GetHP());
        if (value > 0)
        {
            TomInGameManager.ShowHUDText(string.Format("Heal +{0}", value), Tangent.Game.Buff.ColorType.Red);
            prevrunner.Heal(value);
        }

        prevrunner.StartTag();
        prevrunner.DestroyAbility();
        TomInGameCamera.Instance.SetTarget(null);
        m_runner = InitCharacter(characterId, revivePos, Vector3.forward, false);
        TomInGameCamera.Instance.SetTarget(prevrunner);
        m_runner.SetVulnerable(false);
        m_runner.SetControllable(false);
        m_runner.Rerun(true);
        while (true)
        {
            yield return new WaitForEndOfFrame();
            if (TomInGameCamera.Instance.GetTarget() != m_runner)
            {
                if (m_runner.GetPosition().z >= prevrunner.GetPosition().z)
                {
                    ApplyModeToMainCharacter();
                    m_runner.SetControllable(true);
                    TomInGameCamera.Instance.SetTarget(m_runner);
                    ((TomInGameManager)InGameManager.Instance).CharacterChange(m_runner);

                    if (m_runner.GetID() == 130 || m_runner.GetID() == 131)
                        m_runner.PlayAnimation("finn_ranger_skill01", 0.2f);
                }
            }
            else if (m_runner.GetPosition().z - 3f >= prevrunner.GetPosition().z)
            {
                prevrunner.gameObject.SetActive(false);
                break;
            }
        }
        // Tag buff triggers fire only after the swap has finished.
        m_runner.NotifyConditionBuff(ItemTableMgr.Ability_TriggerCondition.Behavior_TagAction, 0);
        m_runner.NotifyConditionBuff(ItemTableMgr.Ability_TriggerCondition.Behavior_Tag, m_runner.GetID());
    }

    /// <summary>
    /// The character is swapped only when the queue head equals the current runner's rounded max HP
    /// and a different character is asked for. The new runner appears 2 units back, plus 4 up in
    /// episode 10. It is healed by the queue head, or to full max HP when swapped, and restarts
    /// running. The entry is dequeued only after 1 second, so IsRevival stays true during the
    /// animation.
    /// </summary>
    private IEnumerator ReviveAnimation(int characterId)
    {
        bool characterChange = false;
        TomRunnerController prevRunner = null;
        if (qRevivalCount.Peek() == Mathf.RoundToInt(m_runner.GetMaxHP()) && m_runner.GetID() != characterId)
        {
            Vector3 MainPos = GetMain().GetPosition();
            Vector3 revivePos = MainPos + Vector3.back * 2.0f;
            if (PlayerData.instance.CurEpisodeID == 10)//끝판왕 인경우 부활 높이 변경 
            {
                revivePos += Vector3.up * 4f;
            }

            prevRunner = m_runner;
            m_runner = InitCharacter(characterId, revivePos, Vector3.forward, false);
            TomInGameCamera.Instance.SetTarget(m_runner);
            characterChange = true;
        }


        if (PlayerData.instance.CurEpisodeID == 10)//끝판왕 인경우 부활 높이 변경
        {
            m_runner.SetPosition(GetMain().GetPosition() + Vector3.back * 2.0f + Vector3.up * 4f);
        }

        float value = qRevivalCount.Peek();
        if (value > 0)
        {
            TomInGameManager.ShowHUDText(string.Format("Heal +{0}", value), Tangent.Game.Buff.ColorType.Red);
            if (!characterChange)
                m_runner.Revive(value);
            else
                m_runner.Revive(m_runner.GetMaxHP());
        }

        if (PlayerData.instance.CurEpisodeID == 10)//끝판왕에서는 캐릭터 툭 올리기
            m_runner.SetControllable(true);

        m_runner.SetStartRun();
        m_runner.StartNormalRunning();
        m_runner.OnPauseAbility(false);
        m_runner.Revive(true);

        yield return new WaitForSeconds(1.0f);
        qRevivalCount.Dequeue();
        if (prevRunner != null)
            prevRunner.gameObject.SetActive(false);
    }

    /// <summary>
    /// True while at least one revival entry remains, including one still being played by
    /// ReviveAnimation.
    /// </summary>
    public bool IsRevival()
    {
        return qRevivalCount.Count > 0;
    }

    /// <summary>
    /// Relay without a revival entry: the new runner starts 5 units behind (plus 4 up in episode
    /// 10) and takes over, with the old runner hidden, once it reaches the old runner's starting z.
    /// </summary>
    private IEnumerator ChangeCharacterAnimation(int characterId)
    {
        Vector3 MainPos = GetMain().GetPosition();
        Vector3 revivePos = MainPos + Vector3.back * 5.0f;
        if (PlayerData.instance.CurEpisodeID == 10)//끝판왕 인경우 부활 높이 변경 
        {
            revivePos += Vector3.up * 4f;
        }
        TomInGameCamera.Instance.SetTarget(null);
        TomRunnerController prevrunner = m_runner;
        m_runner = InitCharacter(characterId, revivePos, Vector3.forward, false);
        m_runner.SetVulnerable(false);
        m_runner.SetControllable(false);
        m_runner.Rerun(true);

        while (true)
        {
            yield return new WaitForEndOfFrame();
            if (m_runner.GetPosition().z >= MainPos.z)
            {
                prevrunner.gameObject.SetActive(false);
                ApplyModeToMainCharacter();
                m_runner.SetControllable(true);
                TomInGameCamera.Instance.SetTarget(m_runner);
                break;
            }
        }
    }

    /// <summary>
    /// Maps cycle progress (1 at the start of a half, 0 at its end) onto sky latitude in NORMAL.
    /// When isday is set the latitude runs from 0 up to 120; otherwise from 120 up to 300. isday is
    /// then recomputed as false for latitudes in [120, 300), so it flips when a half ends. At
    /// progress 0 the platform builder decides whether a new half starts. NaN progress is treated
    /// as 0; other modes use fixed latitudes.
    /// </summary>
    void SetDayAndNight(float value)
    {
        if (ingameManager.GetState() == InGameManager.STATE.START_INGAME)
        {
            InGameLightManager.Instance.Light = true;
            InGameLightManager.Instance.SetFog(80f, 0.5f);
        }
        else if (InGameManager.Instance.GetState() == InGameManager.STATE.INGAME_PLAYING)
        {
            if (m_gameMode == MODE.COIN)
            {
                InGameLightManager.Instance.SetFog(90f, 0.5f);
                TOD_Sky.Instance.SetLatitude(290.5f);
            }
            else if (m_gameMode == MODE.BMO)
                TOD_Sky.Instance.SetLatitude(290.5f);
            else if (m_gameMode == MODE.NORMAL)
            {
                if (isday == true)
                    TOD_Sky.Instance.SetLatitude(dayLatitudeMax - (float.IsNaN(value) ? 0f : value * dayLatitudeMax));
                else
                    TOD_Sky.Instance.SetLatitude(dayLatitudeMax + ((nightLatitudeMax - dayLatitudeMax) - (float.IsNaN(value) ? 0f : value * (nightLatitudeMax - dayLatitudeMax))));
                // Example: progress 0 with isday set gives latitude 120, which falls in [120,
                // 300), so isday becomes false and the next half uses the 120..300 range.
                isday = ((TOD_Sky.Instance.GetLatitude() >= dayLatitudeMax) && (TOD_Sky.Instance.GetLatitude() < nightLatitudeMax)) ? false : true;
                if (value == 0)
                {
                    var result = DynamicPlatform.Instance.CheckNextDayAndNight();
                    if (result == true)
                    {
                        dayAndNightDistance = 0;
                        ++changeDayAndNightCount;
                        ShowChangeDayAndNightText();
                    }
                }
                SetWeatherAndEnvironment();
            }
            else if (m_gameMode == MODE.BATTLE || m_gameMode == MODE.BOSS)
            {
                InGameLightManager.Instance.SetFog(90f, 0.5f);
                TOD_Sky.Instance.SetLatitude(279.5f);
            }
            else
                TOD_Sky.Instance.SetLatitude(0.0f);
        }
    }

    bool isday = true;
    public bool IsDay()
    {
        return isday;
    }

    #region ShowInverseText
    /// <summary>
    /// Shows the inverse text after a 0.1 s delay.
    /// </summary>
    public void ShowInverseText()
    {
        StopCoroutine(ShowInverseText_Coroutine());
        StartCoroutine(ShowInverseText_Coroutine());
    }

    IEnumerator ShowInverseText_Coroutine()
    {
        yield return new WaitForSeconds(0.1f);
        ATEffectAnimator.ShowTextInverse(null);
    }

    #endregion
    #region ShowChangeDayAndNight
    /// <summary>
    /// Sends the day and night event and restarts the coroutine that shows the title for the
    /// current half of the cycle.
    /// </summary>
    public void ShowChangeDayAndNightText()
    {
        MonoSingleton<ListenerManager>.instance.SendDirectEvent("SetInGameDayAndNight");
        StopCoroutine(ShowChangeDayAndNightText_Coroutine());
        StartCoroutine(ShowChangeDayAndNightText_Coroutine());
    }

    /// <summary>
    /// Builds the title for the current half of the cycle, colored by the current track group. The
    /// day number is count / 2 + count % 2, so counts 1, 2, 3 and 4 give days 1, 1, 2 and 2. Odd
    /// counts use message 11115 and even counts 11116. Outside Korean, days 1 to 3 use messages
    /// 10258 to 10260 and later days use 10261 with the number. Gold and BMO episodes build the
    /// text but never show it.
    /// </summary>
    IEnumerator ShowChangeDayAndNightText_Coroutine()
    {
        string name = DynamicPlatform.Instance.m_builder.GetCurNormalPlatformName();
        PlatformBuilder.PLATFORM_ARRANGE_TYPE type = PlatformPoolManager.GetPlatformGroup(name);
        EpisodeStageInfo episodeInfo = MonoSingleton<EpisodeTableMgr>.instance.GetEpisodeStageInfo(stageId);
        if (episodeInfo != null)
        {
            Color32 color = Color.white;
            switch (type)
            {
                case PlatformBuilder.PLATFORM_ARRANGE_TYPE.CandyKingdom:
                    color = new Color32(247, 171, 255, 255);
                    break;
                case PlatformBuilder.PLATFORM_ARRANGE_TYPE.IceKingdom:
                    color = new Color32(117, 186, 255, 255);
                    break;
                case PlatformBuilder.PLATFORM_ARRANGE_TYPE.MountainKingdom:
                    color = new Color32(191, dayLatitudeMax, 94, 255);
                    break;
                case PlatformBuilder.PLATFORM_ARRANGE_TYPE.NightoSphere:
                    color = new Color32(255, 47, 0, 255);
                    break;
                case PlatformBuilder.PLATFORM_ARRANGE_TYPE.BMO:
                    color = new Color32(85, 124, 11, 255);
                    break;
                default:
                    color = new Color32(101, 48, 28, 255);
                    break;
            }
            int daycount = (changeDayAndNightCount / 2 + changeDayAndNightCount % 2);
            // The quest behavior is recorded only for day number 1 while IsDay is false.
            if (!IsDay() && daycount == 1)
                MonoSingleton<OngoingGameDataMgr>.instance.AddUserBehavior(QuestTableMgr.PostconditionType.PlayInGameDayCount, daycount);
            int textid = (changeDayAndNightCount % 2 == 1) ? 11115 : 11116;
            string text = string.Empty;
            if(GameDefine.SelectedLanguage == LocalizationMgr.ELanguage.Korean)
            {
                text = string.Format("{0}, {1}{2} {3}", episodeInfo.Name, daycount, LocalizationMgr.GetMessage(11117), LocalizationMgr.GetMessage(textid));
            }
            else
            {
                if(daycount < 4)
                {
                    int languageId = 10258 + (daycount - 1);
                    text = string.Format("{0}, {1} {2}", episodeInfo.Name, LocalizationMgr.GetMessage(languageId), LocalizationMgr.GetMessage(textid));
                }
                else
                {
                    text = string.Format("{0}, {1} {2}", episodeInfo.Name, LocalizationMgr.GetMessage(10261, new object[] { daycount }), LocalizationMgr.GetMessage(textid));
                }
            }

            if (PlayerData.instance.IsGoldEpisode == false && PlayerData.instance.IsBMOEpisode == false)
            {
                ATEffectAnimator.SetTextDayAndNight(color);
                yield return new WaitForSeconds(0.1f);
                ATEffectAnimator.ShowTextDayAndNight(text);
            }
        }
    }
    #endregion

    /// <summary>
    /// Latitudes below 120 or at or above 280 get fog 80 and a black point light over 0.5 s.
    /// Latitudes in [120, 280) fade to all white over 3 s with fog 40. The light is enabled only
    /// when the current light color is not black.
    /// </summary>
    public void SetWeatherAndEnvironment()
    {
        bool isnight = ((TOD_Sky.Instance.GetLatitude() >= dayLatitudeMax) && (TOD_Sky.Instance.GetLatitude() < 280f)) ? false : true;
        InGameLightManager.Instance.Light = (InGameLightManager.Instance.GetLightColor() != Color.black);
        if (isnight)
        {
            InGameLightManager.Instance.SetFog(80f, 0.5f);
            InGameLightManager.Instance.SetColor(Color.white, Color.black, Color.white
                , 0.5f);
        }
        else
        {
            InGameLightManager.Instance.SetColor(Color.white, Color.white, Color.white, 3f);
            InGameLightManager.Instance.SetFog(40f, 0.5f);
        }
    }

    void SetFogAndLighting()
    {
    }

    #region Final

    /// <summary>
    /// Records the episode clear first, then restarts the finish sequence by its coroutine name.
    /// </summary>
    public void FinishGame()
    {
        MonoSingleton<OngoingGameDataMgr>.instance.AddUserBehavior(QuestTableMgr.PostconditionType.Achieve_Episode, 1);
        MonoSingleton<OngoingGameDataMgr>.instance.SetClearEpisode(true);
        StopCoroutine("FinishiAnimation");
        StartCoroutine("FinishiAnimation");
    }

    /// <summary>
    /// Camera sequence of about 3.5 seconds: pull back, play the ending item's effect if one is
    /// set, move in, show the message, then hand over to the runner's own FinishGame.
    /// </summary>
    IEnumerator FinishiAnimation()
    {
        TomInGameCamera.Instance.SetCustomView(new Vector3(0.15f, 2, -8.0f), 0.8f);
        yield return new WaitForSeconds(1.5f);

        if (m_cutSceneEndingItem != null)
            m_cutSceneEndingItem.SetEffect("FX_Obj_CutScenending",0f);
        TomInGameCamera.Instance.SetCustomView(new Vector3(0.0f, 2, 0.0f), 0.5f);

        yield return new WaitForSeconds(0.5f);
        TomInGameCamera.Instance.SetCustomView(5, 0.3f);
        ATEffectAnimator.SetText(LocalizationMgr.GetMessage(11114));
        yield return new WaitForSeconds(1.5f);
        m_runner.FinishGame();
    }
    #endregion

    /// <summary>
    /// Random portals are resolved to a concrete type first. Escape, battle, rush, water line and
    /// desert boss portals map to CHASE, BATTLE, RUSH, WATERLINE and BOSS in either size, and any
    /// other type falls back to BATTLE.
    /// </summary>
    public static ATBattleManager.MODE GetTargetMode(TomInGameObject.TYPE type)
    {
        if (type == TomInGameObject.TYPE.RandomPortal
            || type == TomInGameObject.TYPE.RandomPortal_Big)
            type = ATBattleManager.GetPortalRandomType(type);

        switch (type)
        {
            case TomInGameObject.TYPE.EscapePortal:
            case TomInGameObject.TYPE.EscapePortal_Big:
                return MODE.CHASE;
            case TomInGameObject.TYPE.BattlePortal:
            case TomInGameObject.TYPE.BattlePortal_Big:
                return MODE.BATTLE;
            case TomInGameObject.TYPE.RushPortal:
            case TomInGameObject.TYPE.RushPortal_Big:
                return MODE.RUSH;
            case TomInGameObject.TYPE.WaterLinePortal:
            case TomInGameObject.TYPE.WaterLinePortal_Big:
                return MODE.WATERLINE;
            case TomInGameObject.TYPE.DesertBossPortal:
            case TomInGameObject.TYPE.DesertBossPortal_Big:
                return MODE.BOSS;
        }
        return MODE.BATTLE;
    }

    /// <summary>
    /// Draws an integer 0 to 4. With no type given, the draw is passed to
    /// GetPortalTypeRandomBigSize. For RandomPortal it picks the small form of the drawn type and
    /// for any other type the big form; a draw of 0 gives battle.
    /// </summary>
    public static TomInGameObject.TYPE GetPortalRandomType(TomInGameObject.TYPE type = TomInGameObject.TYPE.None)
    {
        int selected = UnityEngine.Random.Range(0, 5);
        if (type == TomInGameObject.TYPE.None)
            return GetPortalTypeRandomBigSize(selected);
        else
        {
            switch (selected)
            {
                case 1: return type == TomInGameObject.TYPE.RandomPortal ? TomInGameObject.TYPE.EscapePortal : TomInGameObject.TYPE.EscapePortal_Big;
                case 2: return type == TomInGameObject.TYPE.RandomPortal ? TomInGameObject.TYPE.RushPortal : TomInGameObject.TYPE.RushPortal_Big;
                case 3: return type == TomInGameObject.TYPE.RandomPortal ? TomInGameObject.TYPE.WaterLinePortal : TomInGameObject.TYPE.WaterLinePortal_Big;
                case 4: return type == TomInGameObject.TYPE.RandomPortal ? TomInGameObject.TYPE.DesertBossPortal : TomInGameObject.TYPE.DesertBossPortal_Big;
                default: return type == TomInGameObject.TYPE.RandomPortal ? TomInGameObject.TYPE.BattlePortal : TomInGameObject.TYPE.BattlePortal_Big;
            }
        }
    }

    /// <summary>
    /// Maps the draw to a base portal type and lets CheckPortalSize choose small or big.
    /// </summary>
    public static TomInGameObject.TYPE GetPortalTypeRandomBigSize(int selected)
    {
        switch(selected)
        {
            case 1: return CheckPortalSize(TomInGameObject.TYPE.EscapePortal);
            case 2: return CheckPortalSize(TomInGameObject.TYPE.RushPortal);
            case 3: return CheckPortalSize(TomInGameObject.TYPE.RandomPortal);
            case 4: return CheckPortalSize(TomInGameObject.TYPE.DesertBossPortal);
            default: return CheckPortalSize(TomInGameObject.TYPE.BattlePortal);
        }
    }

    /// <summary>
    /// Rolls 0 to 100 and keeps the small type when the roll is at or below that type's configured
    /// chance. A chance of 30 keeps it small about 30% of the time and otherwise returns the _Big
    /// variant. Battle and desert boss share the sPortalChance setting.
    /// </summary>
    public static TomInGameObject.TYPE CheckPortalSize(TomInGameObject.TYPE type)
    {
        float rnd = UnityEngine.Random.Range(0.0f, 100);
        switch (type)
        {
            case TomInGameObject.TYPE.RushPortal:
                return rnd <= TomInGameManager.ingameSetting.rPortalChance ? TomInGameObject.TYPE.RushPortal : TomInGameObject.TYPE.RushPortal_Big;
            case TomInGameObject.TYPE.EscapePortal:
                return rnd <= TomInGameManager.ingameSetting.ePortalChance ? TomInGameObject.TYPE.EscapePortal : TomInGameObject.TYPE.EscapePortal_Big;
            case TomInGameObject.TYPE.WaterLinePortal:
                return rnd <= TomInGameManager.ingameSetting.wPortalChance ? TomInGameObject.TYPE.WaterLinePortal : TomInGameObject.TYPE.WaterLinePortal_Big;
            case TomInGameObject.TYPE.RandomPortal:
                return rnd <= TomInGameManager.ingameSetting.randomPortalChance ? TomInGameObject.TYPE.RandomPortal : TomInGameObject.TYPE.RandomPortal_Big;
            case TomInGameObject.TYPE.DesertBossPortal:
                return rnd <= TomInGameManager.ingameSetting.sPortalChance ? TomInGameObject.TYPE.DesertBossPortal : TomInGameObject.TYPE.DesertBossPortal_Big;
            default:
                return rnd <= TomInGameManager.ingameSetting.sPortalChance ? TomInGameObject.TYPE.BattlePortal : TomInGameObject.TYPE.BattlePortal_Big;
        }
    }

    /// <summary>
    /// BATTLE and BOSS share one system id; modes without a configured id get 0.
    /// </summary>
    public int GetPortalSystemId(MODE m)
    {
        switch(m)
        {
            case MODE.BATTLE:
            case MODE.BOSS:
                return TomInGameManager.ingameSetting.sPortalSystemId;
            case MODE.CHASE:
                return TomInGameManager.ingameSetting.ePortalSystemId;
            case MODE.RUSH:
                return TomInGameManager.ingameSetting.rPortalSystemId;
            case MODE.WATERLINE:
                return TomInGameManager.ingameSetting.wPortalSystemId;
        }
        return 0;
    }

    public bool IsCutScene()
    {
        return cutScene;
    }

    #region 게임 종료

    /// <summary>
    /// Checks the newest platform node, not the one under pos. It is true once pos shifted forward
    /// by gap reaches that node's start and the node, with Unity's "(Clone)" suffix removed, is the
    /// episode's last map. Returns false when no node exists yet.
    /// </summary>
    public bool IsFinish(UnityEngine.Vector3 pos, float gap)
    {
        pos.z += gap;
        var node = DynamicPlatform.Instance.TheLatest();
        if (node == null)
            return false;

        string name = node.GetPlatformName();
        int cloneIndex = name.IndexOf("(Clone)");
        if (cloneIndex != -1)
            name = name.Remove(cloneIndex);

        bool equalSavedPos = (pos.z >= node.GetMin().z);
        return equalSavedPos && name.Equals(ingameManager.GetCurEpisodeLastMapName());
    }

    /// <summary>
    /// True when the node gap units ahead of the main runner, with its "(Clone)" suffix removed, is
    /// the episode's last map. A gap beyond the built track finds no node and gives false.
    /// </summary>
    public bool IsFinish(float gap = 30f)
    {
        Vector3 pos = GetMain().GetPosition();
        pos.z += gap;

        var node = DynamicPlatform.Instance.GetNode(pos);
        if (node == null)
            return false;

        string name = node.GetPlatformName();
        int cloneIndex = name.IndexOf("(Clone)");
        if (cloneIndex != -1)
            name = name.Remove(cloneIndex);


        return name.Equals(ingameManager.GetCurEpisodeLastMapName());
    }

    /// <summary>
    /// Only in NORMAL and BMO, and only once the next platform to be built is the last map. It is
    /// true when distance reaches the current node's end minus gap: a node ending at z 400 with gap
    /// 50 gives true from 350 on.
    /// </summary>
    public bool CheckFinishDistance(float distance , float gap = 50)
    {
        string willbemadename = DynamicPlatform.Instance.m_builder.GetWillBeMadePlatformName();
        if (m_gameMode == MODE.NORMAL || m_gameMode == MODE.BMO)
        {
            if (string.IsNullOrEmpty(willbemadename) == false)
            {
                if (willbemadename.Equals(ingameManager.GetCurEpisodeLastMapName()))
                {
                    PlatformNode node = DynamicPlatform.Instance.GetNode(GetMain().GetPosition());
                    Vector3 pos = node.GetMax();

                    pos.z -= gap;
                    
                    return distance >= pos.z;
                }
            }
        }
        return false;
    }

    public bool CheckFinishDistance(List<Vector3> vdist, float gap = 40)
    {
        return false;
    }
    #endregion

    /// <summary>
    /// Keeps the object as the ending item for FinishiAnimation; outside BMO episodes it is also
    /// reset to zero rotation and set to idle.
    /// </summary>
    public void SetCutSceneEndingItem(InGameObject obj)
    {
        m_cutSceneEndingItem = obj.GetComponent<TomInGameItem>();
        if (m_cutSceneEndingItem != null && PlayerData.instance.IsBMOEpisode == false)
        {
            m_cutSceneEndingItem.SetRotation(Vector3.zero);
            m_cutSceneEndingItem.PlayAnimation("idle");
        }
    }

    /// <summary>
    /// Ignores ids with no stage info, leaving the previous stage values in place.
    /// </summary>
    public void SetCurStage(int id)
    {
        var eInfo = ingameManager.GetEpisodeStageInfo(id);
        if (eInfo != null)
        {
            stageId = eInfo.StageId;
            stageHpReduce = eInfo.Hpr;
            stageSpeedVariation = eInfo.SpeedVariation;
        }
    }

    public void SetEnterModeNumber(int number)
    {
        m_EnterModeNumber = number;
    }


    void ResetInputCount()
    {
        for(int i=0; i < InputCount.Length; ++i)
        {
            InputCount[i] = 0;
        } 
    }

    /// <summary>
    /// Types whose integer value is outside the array are silently not counted.
    /// </summary>
    public void AddInputCount(TomInGameInputManager.InputType type )
    {
        if(InputCount.Length > (int)type)
        {
            InputCount[(int)type]++;
        }
    }

    /// <summary>
    /// Returns the live array, so later AddInputCount calls show through it.
    /// </summary>
    public int[] GetInputCount()
    {
        return InputCount;
    }

    public int GetStageId()
    {
        return stageId;
    }

    public int GetStageHpr()
    {
        return stageHpReduce;
    }

    public float GetStageSpeedVariation()
    {
        return stageSpeedVariation;
    }

    public int GetEnterModeNumber()
    {
        return m_EnterModeNumber;
    }

    public bool IsBarren()
    {
        return isBarrenDebuff;
    }

    /// <summary>
    /// One queue entry per available use of each revival ability, each holding that ability's
    /// Value2. One ability with 2 uses and Value2 500 gives the queue [500, 500].
    /// </summary>
    void SetRevivalCountByAbility()
    {
        qRevivalCount.Clear();

        List<ItemAbilityValueInfo> abilities = ingameManager.GetAdditiveAbilityList(0, 0, ItemTableMgr.Ability_Effect.Revival, 0, ItemTableMgr.Ability_TriggerCondition.None);
        for (int i=0; i< abilities.Count; ++i)
        {
            for(int j=0; j< abilities[i].AvailableNumber; j++)
            {
                qRevivalCount.Enqueue(abilities[i].Value2);
            }
        }
    }

    /// <summary>
    /// Replaces any remaining revivals with a single entry, making exactly one revival available.
    /// </summary>
    public void SetRevivalCountByCashOrAds()
    {
        qRevivalCount.Clear();
        int value1 = GameDefine.BuildType == GameDefine.eBuildType.GSP_NoSpecificPlatform_Global ? ConfigTableMgr.instance.GetConfigData("AdviewRelay_HPType_Global") : ConfigTableMgr.instance.GetConfigData("AdviewRelay_HPType");
        int value2 = GameDefine.BuildType == GameDefine.eBuildType.GSP_NoSpecificPlatform_Global ? ConfigTableMgr.instance.GetConfigData("AdviewRelay_HPVlaue_Global") : ConfigTableMgr.instance.GetConfigData("AdviewRelay_HPVlaue");
        int hp = 0;
        if (value1 == 1)//퍼센트
        {
            hp = Mathf.RoundToInt(m_runner.GetBaseMaxHP() * value2 * 0.0001f);
        }
        else if (value1 == 0)
        {
            hp = value2;
        }
        else
        {
            Debug.LogError("Config-AdviewRelay_HpType Error");
        }
        hp = Mathf.RoundToInt(m_runner.GetMaxHP());
        qRevivalCount.Enqueue(hp);
    }

    /// <summary>
    /// Removes the ending item left from a previous round before a new one starts.
    /// </summary>
    void ClearCutSceneEndingItem()
    {
        if (m_cutSceneEndingItem != null)
        {
            m_cutSceneEndingItem.ClearEffect();
            m_cutSceneEndingItem.DeleteMe();
            m_cutSceneEndingItem = null;
        }
    }

    /// <summary>
    /// True when the current character (the BMO character in BMO episodes) or a relay character is
    /// still alive. If the current character has no runner yet, it returns false. The relay list is
    /// checked only while everything checked so far is dead. Relay characters without a runner, and
    /// null entries, are skipped, so they never count as alive.
    /// </summary>
    public bool CheckAliveCharacters()
    {
        int itemid = PlayerData.instance.GetCurCharacterID();
        if (PlayerData.instance.IsBMOEpisode == true)
        {
            itemid = PlayerData.instance.m_BMOMapCharacterId;
        }
        bool result = false;
        if (m_friends.ContainsKey(itemid))
        {
            result = m_friends[itemid].IsDead();
        }
        else
        {
            return false;
        }

        var relaylist = PlayerData.instance.m_RelayCharacterList;
        for (int i = 0; i < relaylist.Count; ++i)
        {
            if (relaylist[i] == null)
                continue;
            if (result == true && m_friends.ContainsKey(relaylist[i].ItemId))
            {
                result = m_friends[relaylist[i].ItemId].IsDead();
            }
        }
        return !result;
    }
}
