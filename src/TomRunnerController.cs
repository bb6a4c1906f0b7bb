using UnityEngine;
using System.Collections.Generic;
using ElsarixFramework;
using Tangent.Game;
using Tangent.Game.Buff;
using TangentFramework.Buff;

/// <summary>
/// The runner: it runs forward at the track's speed, changes lanes, jumps and slides on input,
/// picks up items, takes damage from obstacles, uses its skill, and dies when its HP runs out.
/// </summary>
public partial class TomRunnerController : ATMainCharacter
{
	public enum JUMPTYPE
	{
		NONE,
		NORMAL,
		POGO,
		JETPACK,
	}

	public TomInGameManager.CHARACTER m_character;
	/// <summary>
	/// Set by the ranger skill: the next spring jump lays the big coin pattern.
	/// </summary>
	public bool requireBigDispensePattern = false;
	/// <summary>
	/// True while the ranger skill runs.
	/// </summary>
	public bool rangerPowermeter = false;
	public bool running = false;
	public bool tagging = false;
	public bool isInvincible = false;

	SnappingMover m_snapper;
	SpeedController m_speedController;
	Skill m_skill;

	bool m_controllable = true;
	ATBattleManager.MODE m_controlMode = ATBattleManager.MODE.NORMAL;
	bool m_battleMode = false;
	float m_battleZone;

	JUMPTYPE m_jumpType = JUMPTYPE.NONE;
	JUMPTYPE m_prevJumpType = JUMPTYPE.NONE;
	float m_verticalSpeed;
	float m_jumpStartZ;
	float m_jumpStartY;
	float m_jumpSpeed;
	float m_pogoEndTime;

	float m_speedFactor = 1f;
	float m_normalSpeedDuration = 0.1f;
	float m_speedEndTime = -1f;

	float m_invincibleEndTime = -1f;
	float m_doubleCoinEndTime = -1f;
	float m_doubleScoreEndTime = -1f;
	float m_magnetEndTime = -1f;
	float m_shoesEndTime = -1f;
	float m_jetpackEndTime = -1f;
	bool m_magnet = false;

	float m_nextSkillTime;
	bool m_skillPaused = false;
	bool m_skillActive = false;

	bool m_btnClick = false;
	bool m_btnPress = false;

	Vector3 m_rememberedPos;
	float m_tagHealValue;
	GameObject m_weapon;

	static TomInGameManager.InGameSetting setting
	{
		get { return TomInGameManager.ingameSetting; }
	}

	#region Setup
	protected override void SetupActionsOnce()
	{
		base.SetupActionsOnce();
		m_snapper = AddToActionPool(new SnappingMover());
		m_speedController = AddToActionPool(new SpeedController());

		// The runner moves itself and meets the track's objects through its triggers.
		var body = GetComponent<Rigidbody>();
		if (body != null)
			body.isKinematic = true;
		foreach (var c in GetComponentsInChildren<Collider>())
			c.isTrigger = true;
	}

	protected override void OnInitialization()
	{
		base.OnInitialization();
		m_character = m_param is FinnParameter ? TomInGameManager.CHARACTER.TOM : TomInGameManager.CHARACTER.JERRY;
		if (m_skill != null)
			RemoveAction(m_skill);
		m_skill = m_param.GetSkill(GetAttack(), m_param.GetDuration());
		if (m_skill != null)
			AddToActionPool(m_skill);
		ScheduleSkill();
		m_snapper.Set(GetPosition().x);
		running = false;
		tagging = false;
		isInvincible = false;
		m_controllable = true;
		m_jumpType = m_prevJumpType = JUMPTYPE.NONE;
		m_verticalSpeed = 0f;
		m_doubleCoinEndTime = m_doubleScoreEndTime = m_magnetEndTime = m_shoesEndTime = m_jetpackEndTime = m_invincibleEndTime = -1f;
		m_magnet = false;
		if (m_buddy == null)
			SetupBuddy();
	}
	#endregion

	#region Speed
	/// <summary>
	/// The base speed, scaled by the character's move speed stat, with the speed buffs.
	/// </summary>
	public float GetBaseSpeed()
	{
		float speed = setting.runSpeed * (1f + m_param.GetMoveSpeed());
		return speed + GetBuffValue(ItemTableMgr.Ability_Effect.AddSpeed, (long)speed);
	}

	/// <summary>
	/// The normal speed at a point of the track: it grows with the distance run, up to the maximum.
	/// </summary>
	public float GetSpeedAt(float z)
	{
		return Mathf.Min(GetBaseSpeed() + Mathf.Max(0f, z) * setting.speedIncreasePerMeter, setting.maxRunSpeed);
	}

	/// <summary>
	/// The speed at which the runner now moves forward.
	/// </summary>
	public float moveSpeed
	{
		get { return m_speedController.GetMainValue() * m_speedFactor; }
	}

	/// <summary>
	/// Runs at the given speed for the duration, then at the normal speed again.
	/// </summary>
	public void SetSpeed(float speed, float duration)
	{
		m_speedController.SetTargetSpeed(speed);
		m_speedEndTime = TimeManager.time + duration;
	}

	/// <summary>
	/// The time that the runner takes from a stop to its full speed.
	/// </summary>
	public void SetNormalSpeedDuration(float duration)
	{
		m_normalSpeedDuration = duration;
	}
	#endregion

	#region Running
	public void StartNormalRunning()
	{
		running = true;
		m_speedEndTime = -1f;
		m_speedController.Restore();
		PlayAnimation("run", 0.2f);
	}

	public void StopRunning()
	{
		m_speedController.Stop();
		PlayAnimation("idle", 0.2f);
	}

	/// <summary>
	/// Starts the runner, which from now on is one of the run's played characters (the result
	/// sends them).
	/// </summary>
	public void SetStartRun()
	{
		string played = PlayerPrefs.GetString("Relay_PlayedItemId");
		if (System.Array.IndexOf(played.Split(','), GetID().ToString()) < 0)
			PlayerPrefs.SetString("Relay_PlayedItemId", played.Length == 0 ? GetID().ToString() : played + "," + GetID());
		running = true;
		tagging = false;
		m_skillPaused = false;
		m_speedFactor = 0f;
	}

	/// <summary>
	/// Runs again after a relay; a catching-up runner runs faster than normal until it is given
	/// control.
	/// </summary>
	public void Rerun(bool catchUp)
	{
		SetStartRun();
		Heal(m_tagHealValue);
		StartNormalRunning();
		if (catchUp)
			m_speedController.SetTargetSpeed(GetSpeedAt(GetPosition().z) * 1.5f);
	}

	/// <summary>
	/// Hands over to the next runner: this one slows down and no longer plays.
	/// </summary>
	public void StartTag()
	{
		tagging = true;
		m_controllable = false;
		isInvincible = true;
		CancelAbility();
		m_speedController.SetTargetSpeed(GetSpeedAt(GetPosition().z) * 0.5f);
		PlayAnimation("tag", 0.2f);
	}

	public void SetTagHealValue(float value)
	{
		m_tagHealValue = value;
	}

	public void SetControllable(bool b)
	{
		m_controllable = b;
		if (b && running && !m_battleMode)
			m_speedController.Restore();
	}

	public bool GetControllable()
	{
		return m_controllable;
	}

	public void SetControlMode(ATBattleManager.MODE mode)
	{
		m_controlMode = mode;
	}

	/// <summary>
	/// In a battle zone the runner stops at the zone and fights; a zone behind it steps it back, no
	/// farther than the wave's back-step limit. Leaving it, it runs on.
	/// </summary>
	public void SetBattleMode(bool on, float zone, bool boss = false)
	{
		m_battleMode = on;
		m_battleZone = zone;
		if (on)
		{
			var battle = BattleManager.Instance as ATBattleManager;
			m_battleZone = Mathf.Max(zone, (boss ? battle.GetBackStepLimitForBossMode() : battle.GetBackStepLimit()).z);
			m_speedController.Stop();
		}
		else if (running && m_controllable)
			m_speedController.Restore();
	}

	/// <summary>
	/// On entering a mode the runner lands in the middle lane.
	/// </summary>
	public void SetChangeMode(int portalSystemId, bool ingameStart)
	{
		m_verticalSpeed = 0f;
		m_jumpType = JUMPTYPE.NONE;
		m_jetpackEndTime = -1f;
		m_snapper.Set(0f);
		if (!ingameStart)
			m_speedFactor = 0f;
	}

	public void RememberCurPosbyEnterPortal(bool ingameStart)
	{
		m_rememberedPos = GetPosition();
	}

	public void ApplyRememberbyChangeMode()
	{
		m_rememberedPos.x = 0f;
		SetPosition(m_rememberedPos, Vector3.forward, Vector3.up);
	}

	public void OnEnteringPortal(Vector3 portalPos)
	{
		m_controllable = false;
		isInvincible = true;
		m_snapper.Move(portalPos.x, setting.laneChangeSpeed);
		PlayAnimation("jump", 0.1f);
	}

	public void OnExitingFromPortal()
	{
		m_speedFactor = 0f;
		PlayAnimation("run", 0.2f);
	}

	public void FinishPortalProcess()
	{
		isInvincible = false;
		m_controllable = true;
	}

	/// <summary>
	/// The goal is reached: the runner stops and the results follow.
	/// </summary>
	public void FinishGame()
	{
		running = false;
		m_controllable = false;
		StopRunning();
		PlayAnimation("win", 0.2f);
		MonoSingleton<ListenerManager>.instance.SendDirectEvent("episodeFinish");
	}
	#endregion

	#region Input
	/// <summary>
	/// A placed runner keeps to its new x.
	/// </summary>
	public override void SetPosition(Vector3 pos, Vector3 dir, Vector3 up)
	{
		base.SetPosition(pos, dir, up);
		if (m_snapper != null)
			m_snapper.Set(pos.x);
	}

	public void HorMove(bool left)
	{
		if (!CanControl())
			return;
		float x = Mathf.Clamp(m_snapper.GetSnappingValue() + (left ? -1 : 1) * DynamicPlatform.widthPerLine, DynamicPlatform.minX, DynamicPlatform.maxX);
		m_snapper.Move(x, setting.laneChangeSpeed);
	}

	/// <summary>
	/// A jump, higher with the shoes on; in the air it does nothing.
	/// </summary>
	public void Up()
	{
		if (!CanControl() || m_jumpType != JUMPTYPE.NONE)
			return;
		Launch(TimeManager.time < m_shoesEndTime ? setting.jetpackJumpHeight : setting.jumpHeight);
	}

	/// <summary>
	/// In the air it drops the runner at once; on the ground it slides.
	/// </summary>
	public void Down()
	{
		if (!CanControl())
			return;
		if (m_jumpType == JUMPTYPE.JETPACK)
			return;
		if (m_jumpType != JUMPTYPE.NONE)
		{
			m_verticalSpeed = -JumpSpeed(setting.jumpHeight) * 2f;
			return;
		}
		PlayAnimation("slide", 0.1f);
	}

	/// <summary>
	/// A drag moves the runner sideways freely in battle and boss modes.
	/// </summary>
	public void MoveOffset(Vector3 offset)
	{
		if (!CanControl() || (m_controlMode != ATBattleManager.MODE.BATTLE && m_controlMode != ATBattleManager.MODE.BOSS))
			return;
		m_snapper.Set(Mathf.Clamp(m_snapper.Get() + offset.x, DynamicPlatform.minX, DynamicPlatform.maxX));
	}

	/// <summary>
	/// The end of a touch: outside battle the runner settles into the nearest lane.
	/// </summary>
	public override void StopMove()
	{
		if (m_snapper == null || m_snapper.IsTransitioning() || m_controlMode == ATBattleManager.MODE.BATTLE || m_controlMode == ATBattleManager.MODE.BOSS)
			return;
		float lane = Mathf.Clamp(Mathf.Round(m_snapper.Get() / DynamicPlatform.widthPerLine) * DynamicPlatform.widthPerLine, DynamicPlatform.minX, DynamicPlatform.maxX);
		if (lane != m_snapper.Get())
			m_snapper.Move(lane, setting.laneChangeSpeed);
	}

	bool CanControl()
	{
		return m_controllable && running && !IsDead() && !Timer.IsPause();
	}

	public void SetBtnState(bool click, bool press)
	{
		m_btnClick = click;
		m_btnPress = press;
	}

	public bool IsBtnClick()
	{
		bool click = m_btnClick;
		m_btnClick = false;
		return click;
	}

	public bool IsBtnPress()
	{
		return m_btnPress;
	}
	#endregion

	#region Jump
	static float Gravity()
	{
		return setting.gravityScale * 9.8f;
	}

	static float JumpSpeed(float height)
	{
		return Mathf.Sqrt(2f * Gravity() * height);
	}

	/// <summary>
	/// Seconds from the take-off of a normal jump to its landing.
	/// </summary>
	public static float CalculateJumpDuration()
	{
		return 2f * JumpSpeed(setting.jumpHeight) / Gravity();
	}

	/// <summary>
	/// A spring's pogo: it bounces first, then launches a high leap along which the spring coins
	/// are laid.
	/// </summary>
	void Pogo()
	{
		m_jumpType = JUMPTYPE.POGO;
		m_pogoEndTime = TimeManager.time + setting.pogoTime;
		PlayAnimation("pogo", 0.1f);
		DynamicPlatform.Instance.m_builder.AddSpecialCoinPattern(GetPosition(), TomInGameObject.TYPE.Spring, 0f, null);
	}

	void Launch(float height)
	{
		var pos = GetPosition();
		m_jumpType = JUMPTYPE.NORMAL;
		m_jumpStartZ = pos.z;
		m_jumpStartY = pos.y;
		m_jumpSpeed = JumpSpeed(height);
		m_verticalSpeed = m_jumpSpeed;
		PlayAnimation("jump", 0.1f);
	}

	public JUMPTYPE GetJumpType()
	{
		return m_jumpType;
	}

	public JUMPTYPE GetPrevJumpType()
	{
		return m_prevJumpType;
	}

	/// <summary>
	/// The height of the runner's path at pos.z, from its leap now under way; 0 where it has
	/// landed. False when the runner is not in a leap.
	/// </summary>
	public bool GetNextPositionHeight(Vector3 pos, out float height)
	{
		height = pos.y;
		float speed = moveSpeed;
		if (m_jumpType != JUMPTYPE.NORMAL || speed <= 0f)
			return false;

		float t = (pos.z - m_jumpStartZ) / speed;
		height = Mathf.Max(0f, m_jumpStartY + m_jumpSpeed * t - 0.5f * Gravity() * t * t);
		return true;
	}

	float GroundHeight(Vector3 pos)
	{
		var platform = DynamicPlatform.Instance;
		var node = platform == null ? null : platform.GetNode(pos);
		if (node == null)
			return 0f;
		Vector3 center, tangent, up, gravity;
		node.GetTransformedPositionAndTangent(pos, out center, out tangent, out up, out gravity);
		return center.y;
	}
	#endregion

	#region Frame
	protected override void Update()
	{
		base.Update();
		if (m_snapper == null || IsDead() || Timer.IsPause())
			return;

		float dt = TimeManager.deltaTime;
		float now = TimeManager.time;

		if (m_speedEndTime >= 0 && now >= m_speedEndTime)
		{
			m_speedEndTime = -1f;
			if (running && !m_battleMode)
				m_speedController.Restore();
		}
		m_speedFactor = Mathf.MoveTowards(m_speedFactor, 1f, m_normalSpeedDuration > 0 ? dt / m_normalSpeedDuration : 1f);

		var pos = GetPosition();
		if (running)
		{
			pos.z += moveSpeed * dt;
			if (m_battleMode)
				pos.z = Mathf.Min(pos.z, m_battleZone);
		}
		pos.x = m_snapper.Get();
		UpdateHeight(ref pos, dt, now);
		base.SetPosition(pos, Vector3.forward, Vector3.up);

		if (running)
		{
			UpdateTimedEffects(now);
			UpdateMagnet();
			UpdateSkill(now);
			UpdateBuffs(now);
			if (m_controlMode == ATBattleManager.MODE.NORMAL && m_controllable)
				AddHP(-m_param.GetHPDrainPerSec() * dt);
		}
	}

	void UpdateHeight(ref Vector3 pos, float dt, float now)
	{
		float ground = GroundHeight(pos);
		if (m_jumpType == JUMPTYPE.JETPACK)
		{
			if (now < m_jetpackEndTime)
			{
				pos.y = Mathf.MoveTowards(pos.y, ground + setting.jetpackJumpHeight, JumpSpeed(setting.jumpHeight) * dt);
				return;
			}
			m_jumpType = JUMPTYPE.NORMAL;
			m_verticalSpeed = 0f;
		}

		if (m_jumpType == JUMPTYPE.POGO)
		{
			pos.y = ground;
			if (now >= m_pogoEndTime)
			{
				m_prevJumpType = JUMPTYPE.POGO;
				Launch(setting.jetpackJumpHeight);
			}
			return;
		}

		if (m_jumpType == JUMPTYPE.NONE && pos.y <= ground + 0.01f)
		{
			pos.y = ground;
			return;
		}

		m_verticalSpeed -= Gravity() * dt;
		pos.y += m_verticalSpeed * dt;
		if (pos.y <= ground)
		{
			pos.y = ground;
			m_verticalSpeed = 0f;
			if (m_jumpType != JUMPTYPE.NONE)
			{
				m_prevJumpType = m_jumpType;
				m_jumpType = JUMPTYPE.NONE;
				PlayAnimation("run", 0.1f);
			}
		}
	}

	void UpdateTimedEffects(float now)
	{
		if (m_invincibleEndTime >= 0 && now >= m_invincibleEndTime)
		{
			m_invincibleEndTime = -1f;
			isInvincible = false;
			SetColor(Color.white, 0f);
		}
		if (m_doubleCoinEndTime >= 0 && now >= m_doubleCoinEndTime)
		{
			m_doubleCoinEndTime = -1f;
			ShowDoubleEffect(true, false);
		}
		if (m_doubleScoreEndTime >= 0 && now >= m_doubleScoreEndTime)
		{
			m_doubleScoreEndTime = -1f;
			ShowDoubleEffect(false, false);
		}
		if (m_magnetEndTime >= 0 && now >= m_magnetEndTime)
		{
			m_magnetEndTime = -1f;
			m_magnet = false;
		}
	}
	#endregion

	#region Items
	public bool IsDoubleCoin()
	{
		return TimeManager.time < m_doubleCoinEndTime;
	}

	public bool IsDoubleScore()
	{
		return TimeManager.time < m_doubleScoreEndTime;
	}

	/// <summary>
	/// Turns on or off the magnet that draws coins and score items within range to the runner.
	/// </summary>
	public void SetMagnet(bool on)
	{
		m_magnet = on;
		m_magnetEndTime = -1f;
	}

	void UpdateMagnet()
	{
		if (!m_magnet)
			return;
		var pos = GetPosition();
		for (int i = 0; i < TomInGameItem.m_items.Count; ++i)
		{
			var item = TomInGameItem.m_items[i];
			if (item != null && item.IsActiveObject && item.IsMagnetizable() && Vector3.Distance(item.GetPosition(), pos) < setting.magnetRange)
				item.SetMagnetized(transform, Vector3.up * GetRadius());
		}
	}

	void ShowDoubleEffect(bool coin, bool on)
	{
		for (int i = 0; i < TomInGameItem.m_items.Count; ++i)
		{
			var item = TomInGameItem.m_items[i];
			if (item != null && (coin ? item.isDoubleCoin : item.isDoubleScore))
				item.SetDoubleEffect(on);
		}
	}

	/// <summary>
	/// The item's effect on the runner, then its gain for the run.
	/// </summary>
	void PickUp(TomInGameItem item)
	{
		float until = TimeManager.time + setting.itemDuration;
		switch (item.m_type)
		{
			case TomInGameObject.TYPE.Magnet:
				m_magnet = true;
				m_magnetEndTime = until;
				break;
			case TomInGameObject.TYPE.Shoes:
				m_shoesEndTime = until;
				break;
			case TomInGameObject.TYPE.Jetpack:
				m_jumpType = JUMPTYPE.JETPACK;
				m_jetpackEndTime = until;
				DynamicPlatform.Instance.m_builder.AddSpecialCoinPattern(GetPosition(), TomInGameObject.TYPE.Jetpack, setting.itemDuration, null);
				break;
			case TomInGameObject.TYPE.DoubleCoin:
				m_doubleCoinEndTime = until;
				ShowDoubleEffect(true, true);
				break;
			case TomInGameObject.TYPE.DoubleScore:
			case TomInGameObject.TYPE.FlyingDoubleScore:
				m_doubleScoreEndTime = until;
				ShowDoubleEffect(false, true);
				break;
			case TomInGameObject.TYPE.Shield:
				SetInvincible(setting.itemDuration);
				break;
		}

		var info = MonoSingleton<ItemTableMgr>.instance.GetItemInfoByPrefabName(item.name);
		if (info == null)
			info = MonoSingleton<ItemTableMgr>.instance.GetItemInfoByInGameItemType(item.m_type);
		if (info != null)
			MonoSingleton<OngoingGameDataMgr>.instance.GainItem(info.ItemId, this);
		item.Disappear();
	}

	public bool CheckToMatchCharacterWithScore(ItemTableMgr.OriginalCharacter originalCharacter)
	{
		var info = MonoSingleton<ItemTableMgr>.instance.GetItemData(GetID());
		return info != null && originalCharacter != ItemTableMgr.OriginalCharacter.None && info.OriginalCharacterName == originalCharacter;
	}
	#endregion

	#region Collision
	void OnTriggerEnter(Collider other)
	{
		var obj = TomInGameObject.GetTomInGameObject(other);
		if (obj == null || obj.IsDeleting() || IsDead() || !running)
			return;

		var battle = BattleManager.Instance as ATBattleManager;
		if (obj.IsPortal())
		{
			if (!m_controllable)
				return;
			if (obj.m_type == TomInGameObject.TYPE.ExitPortal)
				battle.SetMode(ATBattleManager.MODE.NORMAL, obj);
			else if (obj.m_type == TomInGameObject.TYPE.Inverse)
			{
				TomInGameCamera.Instance.isInverse = !TomInGameCamera.Instance.isInverse;
				battle.ShowInverseText();
			}
			else
			{
				// A big portal's mode runs the waves of the big portal.
				var mode = ATBattleManager.GetTargetMode(obj.m_type);
				battle.SetBattleModePortalSize(mode, obj.m_type.ToString().EndsWith("_Big"));
				battle.SetMode(mode, obj);
			}
			return;
		}

		var item = obj as TomInGameItem;
		if (item != null && (item.name.Contains("MagicStone") || item.name.Contains("BMOitem")))
		{
			// The episode's ending item: the goal's cut scene, then the results.
			m_controllable = false;
			isInvincible = true;
			battle.FinishGame();
			return;
		}
		if (item != null)
		{
			PickUp(item);
			return;
		}

		if (obj.m_type == TomInGameObject.TYPE.Spring)
		{
			Pogo();
			return;
		}

		if (isInvincible || !GetVulnerable() || m_jumpType == JUMPTYPE.JETPACK)
			return;
		GetDamagedBy(obj);
	}

	/// <summary>
	/// An obstacle hurts the runner, which is then invincible for a while.
	/// </summary>
	public override void GetDamagedBy(InGameObject attacker)
	{
		if (isInvincible || !GetVulnerable() || IsDead())
			return;
		base.GetDamagedBy(attacker);
		MonoSingleton<OngoingGameDataMgr>.instance.AddCollisionCount();
		if (!IsDead())
		{
			SetInvincible(setting.invincibleTime);
			PlayAnimation("hit", 0.1f);
		}
	}

	void SetInvincible(float duration)
	{
		isInvincible = true;
		m_invincibleEndTime = TimeManager.time + duration;
		SetColor(Color.red, duration);
	}

	protected override void OnDeath()
	{
		base.OnDeath();
		MonoSingleton<OngoingGameDataMgr>.instance.SubtractSurviveCharacterCount();
		running = false;
		m_controllable = false;
		CancelAbility();
		m_speedController.Stop();
		PlayAnimation("die", 0.1f);
		MonoSingleton<ListenerManager>.instance.SendDirectEvent("characterDead");
	}

	public float GetBaseMaxHP()
	{
		return m_param.GetHP();
	}

	/// <summary>
	/// Brings the runner back with the given HP.
	/// </summary>
	public void Revive(float hp)
	{
		AddHP(hp);
	}

	/// <summary>
	/// Marks the runner as just revived: it cannot be hurt for a while.
	/// </summary>
	public void Revive(bool revived)
	{
		if (revived)
			SetInvincible(setting.invincibleTime);
	}
	#endregion

	#region Buffs
	List<BuffData> m_buffs = new List<BuffData>();
	ATBuddy m_buddy;

	BuffData AddBuff(ItemAbilityInfo ability, bool isBaseStat)
	{
		var buff = new BuffData();
		buff.effect = ability.Ability.Effect;
		buff.condition = ability.Ability.TriggerCondition;
		buff.value = ability.GetAbilityValueInfo();
		buff.isBaseStat = isBaseStat;
		m_buffs.Add(buff);
		return buff;
	}

	void AddAbilities(int itemId, bool isBaseStat)
	{
		foreach (var ability in ItemTableMgr.instance.GetItemAbilityData(itemId))
		{
			if (ability.Ability != null && ability.Ability.Effect != ItemTableMgr.Ability_Effect.None)
				AddBuff(ability, isBaseStat);
		}
	}

	/// <summary>
	/// The character's own abilities, which it keeps for the whole run.
	/// </summary>
	public void SetAbilityBaseStat()
	{
		m_buffs.RemoveAll(b => b.isBaseStat);
		AddAbilities(GetID(), true);
	}

	/// <summary>
	/// The abilities of the equipped treasures join the character's own, unless kept from before;
	/// an HP buff raises the maximum HP at once.
	/// </summary>
	public void SetAbilityStat(bool keep)
	{
		if (!keep)
		{
			ClearBuffDataIgnoreBaseStat();
			foreach (var treasure in PlayerData.instance.GetEquipUserTreasureList())
				AddAbilities(treasure.ItemId, false);
		}
		float bonus = GetBuffValue(ItemTableMgr.Ability_Effect.AddHp, (long)GetBaseMaxHP());
		SetMaxHP(GetBaseMaxHP() + bonus);
		Heal(bonus);
	}

	public void ClearBuffDataIgnoreBaseStat()
	{
		foreach (var buff in m_buffs)
		{
			if (!buff.isBaseStat && buff.activeUntil >= 0f && buff.onActive != null)
				buff.onActive(false);
		}
		m_buffs.RemoveAll(b => !b.isBaseStat);
	}

	/// <summary>
	/// The value of the ability of the character's buddy that has the effect.
	/// </summary>
	ItemAbilityValueInfo BuddyAbility(ItemTableMgr.Ability_Effect effect)
	{
		var buddy = PlayerData.instance.GetEquipBuddy(GetID());
		var info = buddy == null ? null : ItemTableMgr.instance.GetItemData(buddy.Level3_AbilityID);
		var ability = info == null ? null : info.ListItemAbility.Find(a => a.Ability != null && a.Ability.Effect == effect);
		return ability == null ? null : ability.GetAbilityValueInfo();
	}

	/// <summary>
	/// A buddy's ability that triggers on a behaviour: asked through the check each frame, or told
	/// through NotifyConditionBuff when there is none.
	/// </summary>
	public ItemAbilityValueInfo AddBuffDataByBuddy(ItemTableMgr.Ability_Effect effect, System.Action<float> onTrigger, ItemTableMgr.Ability_TriggerCondition condition, System.Func<bool> check = null, System.Action<bool> onActive = null)
	{
		var value = BuddyAbility(effect);
		if (value == null)
			return null;
		var buff = new BuffData();
		buff.effect = effect;
		buff.condition = condition;
		buff.value = value;
		buff.onTrigger = onTrigger;
		buff.checkCondition = check;
		buff.onActive = onActive;
		m_buffs.Add(buff);
		return value;
	}

	/// <summary>
	/// A buddy's ability that acts exactly while the check holds.
	/// </summary>
	public ItemAbilityValueInfo AddBuffDataByConstanceCheckConditionBuddy(ItemTableMgr.Ability_Effect effect, ItemTableMgr.Ability_TriggerCondition condition, System.Func<bool> check)
	{
		var value = AddBuffDataByBuddy(effect, null, condition, check);
		if (value != null)
			m_buffs[m_buffs.Count - 1].isConstant = true;
		return value;
	}

	bool IsActive(BuffData buff)
	{
		if (buff.isConstant)
			return buff.checkCondition();
		return buff.condition == ItemTableMgr.Ability_TriggerCondition.None || TimeManager.time < buff.activeUntil;
	}

	/// <summary>
	/// The sum of the acting buffs of the effect on the base value.
	/// </summary>
	public float GetBuffValue(ItemTableMgr.Ability_Effect effect, long baseValue)
	{
		float sum = 0f;
		foreach (var buff in m_buffs)
		{
			if (buff.effect == effect && IsActive(buff))
				sum += buff.GetValue(baseValue);
		}
		return sum;
	}

	/// <summary>
	/// The buffs of the effect on the base yield of the given in-game item.
	/// </summary>
	public float GetBuffValue(ItemTableMgr.Ability_Effect effect, int itemId, long baseValue)
	{
		return GetBuffValue(effect, baseValue);
	}

	/// <summary>
	/// The character's own buffs of the effect: on the value, or their plain values.
	/// </summary>
	public float GetBaseBuffValue(ItemTableMgr.Ability_Effect effect, long value, bool onValue)
	{
		float sum = 0f;
		foreach (var buff in m_buffs)
		{
			if (buff.isBaseStat && buff.effect == effect && IsActive(buff))
				sum += onValue ? buff.GetValue(value) : buff.value.Value2;
		}
		return sum;
	}

	public BuffData GetBuff(ItemTableMgr.Ability_Effect effect)
	{
		return m_buffs.Find(b => b.effect == effect && IsActive(b));
	}

	public bool CheckBuffEffect(ItemTableMgr.Ability_Effect effect)
	{
		return GetBuff(effect) != null;
	}

	/// <summary>
	/// A behaviour happened: the buffs that it triggers, of the given character or of any when 0,
	/// run with their chance.
	/// </summary>
	public void NotifyConditionBuff(ItemTableMgr.Ability_TriggerCondition condition, int itemId)
	{
		foreach (var buff in m_buffs.ToArray())
		{
			if (buff.condition == condition && buff.checkCondition == null && (itemId == 0 || buff.value.itemid == itemId))
				TriggerBuff(buff);
		}
	}

	/// <summary>
	/// Value1 is the chance in percent; a triggered buff acts for its time and then cools down.
	/// </summary>
	void TriggerBuff(BuffData buff)
	{
		float now = TimeManager.time;
		if (now < buff.nextTriggerTime || !Util.CheckProbability(buff.value.Value1))
			return;
		buff.nextTriggerTime = now + Random.Range(buff.value.MinCoolTime, buff.value.MaxCoolTime);
		if (buff.onTrigger != null)
			buff.onTrigger(buff.GetValue((long)GetMaxHP()));
		buff.activeUntil = now + buff.value.AbilityMaxTime;
		if (buff.onActive != null)
			buff.onActive(true);
	}

	void UpdateBuffs(float now)
	{
		foreach (var buff in m_buffs.ToArray())
		{
			if (!buff.isConstant && buff.checkCondition != null && buff.checkCondition())
				TriggerBuff(buff);
			if (buff.activeUntil >= 0f && now >= buff.activeUntil)
			{
				buff.activeUntil = -1f;
				if (buff.onActive != null)
					buff.onActive(false);
			}
		}
	}

	/// <summary>
	/// The buddy equipped to the character runs beside it, and goes with it.
	/// </summary>
	void SetupBuddy()
	{
		var buddyData = PlayerData.instance.GetEquipBuddy(GetID());
		var info = buddyData == null ? null : ItemTableMgr.instance.GetItemData(buddyData.ItemId);
		if (info == null)
			return;
		m_buddy = BattleManager.Instance.UnmanagedNew(info.PrefabName) as ATBuddy;
		if (m_buddy == null)
			return;
		m_buddy.transform.SetParent(transform);
		m_buddy.SetOffsetPosition(new Vector3(-DynamicPlatform.widthPerLine * 0.5f, 1f, -1f));
		m_buddy.SetAbility(this, buddyData);
	}

	public ATBuddy GetBuddy()
	{
		return m_buddy;
	}
	#endregion

	#region Skill
	void ScheduleSkill()
	{
		m_nextSkillTime = TimeManager.time + Random.Range(m_param.GetMinCooltime(), m_param.GetMaxCooltime());
	}

	/// <summary>
	/// When its cool time is over the skill is used with its execution chance, and the cool time
	/// starts again.
	/// </summary>
	void UpdateSkill(float now)
	{
		if (m_skillActive && !m_skill.IsInSkill())
		{
			// A skill may leave the runner invulnerable; its end makes it vulnerable again.
			m_skillActive = false;
			SetVulnerable(true);
		}
		if (m_skill == null || m_skillPaused || !m_controllable || m_skill.IsInSkill())
			return;
		if (now < m_nextSkillTime)
			return;
		if (Util.CheckProbability(m_param.GetExecutionChance()))
			UseSkill();
		else
			ScheduleSkill();
	}

	/// <summary>
	/// Uses the skill now (the skill key), unless it is running, paused or the runner is not
	/// controlled; its cool time starts again.
	/// </summary>
	public void UseSkill()
	{
		if (m_skill == null || m_skillPaused || !m_controllable || m_skill.IsInSkill())
			return;
		ScheduleSkill();
		m_skillActive = true;
		m_skill.StartSkill();
	}

	/// <summary>
	/// The skill's cool time stands still while paused.
	/// </summary>
	public void OnPauseAbility(bool pause, bool barren = false)
	{
		if (pause && m_skill != null && m_skill.IsInSkill())
			CancelAbility();
		if (!pause && m_skillPaused)
			ScheduleSkill();
		m_skillPaused = pause;
	}

	public void CancelAbility()
	{
		if (m_skill == null || !m_skill.IsInSkill())
			return;
		m_skill.Cancel();
		m_skill.FinishSkill();
		m_skillActive = false;
		SetVulnerable(true);
		ScheduleSkill();
	}

	/// <summary>
	/// The runner leaves the play: its skill stops until it runs again.
	/// </summary>
	public void DestroyAbility()
	{
		CancelAbility();
		m_skillPaused = true;
	}

	public void AddExplosionEffect()
	{
		if (!string.IsNullOrEmpty(m_param.GetExplosion()))
			AttachEffect(m_param.GetExplosion(), 1f, Vector3.zero);
	}

	public void AttachWeapon(bool show)
	{
		if (m_weapon == null && !string.IsNullOrEmpty(m_param.GetWeapon()))
		{
			m_weapon = Pool.Instantiate(m_param.GetWeapon());
			if (m_weapon != null)
			{
				var hand = Radical.FindChildIncludingDeactivated(transform, "Dummy_weapon");
				m_weapon.transform.SetParent(hand != null ? hand : transform);
				m_weapon.transform.localPosition = Vector3.zero;
			}
		}
		if (m_weapon != null)
			m_weapon.SetActive(show);
	}

	public void DetachWeapon()
	{
		if (m_weapon != null)
			Pool.Despawn(m_weapon);
		m_weapon = null;
	}
	#endregion
}
