using UnityEngine;
using System.Collections.Generic;
using ElsarixFramework;
using Tangent.Game;
using Tangent.Game.Buff;

/// <summary>
/// The run of this game: it starts the battle and the track, follows the main character, and
/// answers the in-game objects' questions about the run and its tables.
/// </summary>
public class TomInGameManager : InGameManager
{
	public enum CHARACTER
	{
		TOM,
		JERRY,
	}

	/// <summary>
	/// The run's tuning.
	/// </summary>
	public class InGameSetting
	{
		public float runSpeed = 12f;
		public float speedIncreasePerMeter = 0.002f;
		public float maxRunSpeed = 24f;
		public float laneChangeSpeed = 10f;
		public float gravityScale = 3f;
		public float jumpHeight = 2.5f;
		public float jetpackJumpHeight = 8f;
		public float pogoTime = 0.3f;
		public float itemDuration = 10f;
		public float invincibleTime = 2f;
		public float magnetRange = 8f;
		public float rowLength = 10f;
		public float patternUnitSize = 10f;
		public float portalGenDistance = 500f;
		public float food1GenDistance = 150f;
		public float food2GenDistance = 300f;
		public float food3GenDistance = 450f;
		public float shiftingTime = 1f;
		public float busShiftSpeed = 5f;
		public float busShiftTailSpeed = 2f;
		public float ePortalChance = 50f;
		public float rPortalChance = 50f;
		public float wPortalChance = 50f;
		public float sPortalChance = 50f;
		public float randomPortalChance = 50f;
		public int ePortalSystemId = 0;
		public int rPortalSystemId = 0;
		public int wPortalSystemId = 0;
		public int sPortalSystemId = 0;
	}

	public static InGameSetting ingameSetting = new InGameSetting();

	static string s_startPattern = string.Empty;

	public AnimationCurve m_busShiftingCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

	Vector3 m_inGameCenter;
	float m_meters;

	ATBattleManager battleManager
	{
		get { return BattleManager.Instance as ATBattleManager; }
	}

	#region Run
	/// <summary>
	/// Starts the battle, which puts the main character on the track, and the camera follows it.
	/// </summary>
	public override void StartGame()
	{
		base.StartGame();
		battleManager.StartBattle();
		TomInGameCamera.Instance.SetTarget(GetMainCharacter());
		m_meters = GetMainCharacter().GetPosition().z;
	}

	public override void EndGame()
	{
		base.EndGame();
		if (battleManager != null && battleManager.IsBattling())
			battleManager.FinishBattle();
	}

	/// <summary>
	/// The next character goes on after the last one fell.
	/// </summary>
	public void Revive()
	{
		battleManager.ReviveBattle();
		SetState(STATE.INGAME_PLAYING);
	}

	void Update()
	{
		var runner = GetMainCharacter();
		if (runner == null)
			return;
		if (m_state == STATE.START_INGAME && runner.running)
			SetState(STATE.INGAME_PLAYING);
		m_inGameCenter = new Vector3(0f, 0f, runner.GetPosition().z);
		if (isPlaying && runner.running)
			CountRun(runner);
	}

	/// <summary>
	/// The run's record while the main character runs: the time played, and each metre further run
	/// adds to the distance and one point to the score.
	/// </summary>
	void CountRun(TomRunnerController runner)
	{
		var data = MonoSingleton<OngoingGameDataMgr>.instance;
		data.AddPlayTime(TimeManager.deltaTime);
		int meters = Mathf.FloorToInt(runner.GetPosition().z - m_meters);
		if (meters > 0)
		{
			m_meters += meters;
			data.AddDistance(meters);
			data.AddScore(meters);
		}
		data.SetNormalizedDistance(GetNormalizedGoalDistance());
	}

	public TomRunnerController GetMainCharacter()
	{
		return battleManager == null ? null : battleManager.GetMain();
	}

	/// <summary>
	/// Tells the listeners that the main character changed.
	/// </summary>
	public void CharacterChange(TomRunnerController runner)
	{
		SendEvent("CharacterChange", runner);
	}

	public int GetMainCharacterID()
	{
		return PlayerData.instance.GetCurCharacterID();
	}

	public int GetRelayCharacterID()
	{
		return PlayerData.instance.m_RelayCharacterId;
	}

	public bool IsTutorial()
	{
		return TutorialMgr.instance.GetCurTutorialInfo() != null;
	}

	public void SendEvent(string eventName, object data)
	{
		MonoSingleton<ListenerManager>.instance.SendDirectEvent(eventName, data);
	}

	public void ShakeCamera(float duration, Vector3 amount)
	{
		TomInGameCamera.Instance.Shake(duration, amount);
	}

	public static void ShowHUDText(string text, ColorType color)
	{
		StageInGame.ShowHUDText(text, Color.red);
	}

	public static string GetStartPattern()
	{
		return s_startPattern;
	}

	public static void SetStartPattern(string pattern)
	{
		s_startPattern = pattern;
	}
	#endregion

	#region Track
	/// <summary>
	/// The middle of the track level with the main character.
	/// </summary>
	public Vector3 GetPlatformCenter()
	{
		var runner = GetMainCharacter();
		return runner == null ? m_inGameCenter : new Vector3(0f, 0f, runner.GetPosition().z);
	}

	public Vector3 GetInGameCenter()
	{
		return m_inGameCenter;
	}

	public void SetInGameCenterReturnNormalMode(Vector3 pos, Vector3 offset, Quaternion rotation)
	{
		m_inGameCenter = pos + offset;
	}

	/// <summary>
	/// Seconds until the main character reaches pos.z at its speed; negative once passed.
	/// </summary>
	public float GetEstimatedArrivalTimeFromPlayer(Vector3 pos)
	{
		var runner = GetMainCharacter();
		if (runner == null)
			return float.MaxValue;
		float speed = runner.moveSpeed > 0f ? runner.moveSpeed : runner.GetSpeedAt(runner.GetPosition().z);
		return (pos.z - runner.GetPosition().z) / speed;
	}

	public float GetNormalizedGoalDistance()
	{
		return battleManager.GetNormalizedGoalDistance();
	}

	/// <summary>
	/// The maps of the current episode, in order, each stage's between its EpisodeStage marker and
	/// the end marker that the builder reads.
	/// </summary>
	public string[] GetPlatformSequence()
	{
		return EpisodeTableMgr.instance.GetEpisodeMapNames(PlayerData.instance.CurEpisodeID, true);
	}

	public string GetCurEpisodeLastMapName()
	{
		return EpisodeTableMgr.instance.GetCurEpisodeLastMapName();
	}

	public EpisodeStageInfo GetEpisodeStageInfo(int stageId)
	{
		return EpisodeTableMgr.instance.GetEpisodeStageInfo(stageId);
	}

	public string GetEpisodeStageBgmName(int stageId)
	{
		var info = GetEpisodeStageInfo(stageId);
		return info == null ? string.Empty : info.StageSound;
	}
	#endregion

	#region Tables
	public ItemInfo GetItemInfo(int itemId)
	{
		return ItemTableMgr.instance.GetItemData(itemId);
	}

	public ItemInfo GetItemInfo(string prefabName)
	{
		return ItemTableMgr.instance.GetItemInfoByPrefabName(prefabName);
	}

	public string GetItemPrefabName(int itemId)
	{
		var info = GetItemInfo(itemId);
		return info == null ? null : info.PrefabName;
	}

	public string GetItemPrefabName(TomInGameObject.TYPE type)
	{
		var info = ItemTableMgr.instance.GetItemInfoByInGameItemType(type);
		return info == null ? null : info.PrefabName;
	}

	/// <summary>
	/// The model of the character.
	/// </summary>
	public string GetBMOPrefabName(int characterId)
	{
		return GetItemPrefabName(characterId);
	}

	public CharacterEquipmentInfo GetCharacterEquipData(int itemId)
	{
		return CharacterEquipmentInfoTableMgr.instance.GetCharacterEquipData(itemId);
	}

	public CharacterStatInfo GetCharacterStat(int characterId)
	{
		return ItemTableMgr.instance.GetCharacterStat(characterId);
	}

	/// <summary>
	/// An item's stats as its abilities give them; the battle scales them by level itself.
	/// </summary>
	public CharacterStatInfo GetItemStat(int itemId, int level, ItemTableMgr.ItemAbility_EnhanceType enhanceType)
	{
		return ItemTableMgr.instance.GetCharacterStat(itemId);
	}

	/// <summary>
	/// The values of the abilities with the effect: of a character and a companion item, or with a
	/// character of 0, of the main character's skills that the player has (a skill's level is the
	/// player's enhanced level, else the table's default; at 0 it is not learned) and of its
	/// equipped treasures.
	/// </summary>
	public List<ItemAbilityValueInfo> GetAdditiveAbilityList(int characterId, int subItemId, ItemTableMgr.Ability_Effect effect, long value, ItemTableMgr.Ability_TriggerCondition condition)
	{
		if (characterId != 0)
			return ItemTableMgr.instance.GetAdditiveAbilityList(characterId, subItemId, effect, value, condition);
		var list = ItemTableMgr.instance.GetAdditiveAbilityList(0, subItemId, effect, value, condition);
		foreach (var ability in ItemTableMgr.instance.GetItemAbilityData(GetMainCharacterID()))
		{
			var skill = PlayerData.instance.GetUserCharacterSkill(ability.ItemId, ability.ItemAbilityId);
			int level = skill != null ? skill.EnhanceLevel : ability.DefaultLevel;
			if (ability.Ability != null && ability.Ability.Effect == effect && ability.Ability.TriggerCondition == condition
				&& (ability.EnhanceType != ItemTableMgr.ItemAbility_EnhanceType.SkillLevel || level > 0))
				list.Add(ability.GetAbilityValueInfo());
		}
		foreach (var treasure in PlayerData.instance.GetEquipUserTreasureList())
			list.AddRange(ItemTableMgr.instance.GetAdditiveAbilityList(treasure.ItemId, 0, effect, value, condition));
		return list;
	}

	public int GetConfigData(string key)
	{
		return ConfigTableMgr.instance.GetConfigData(key);
	}
	#endregion
}
