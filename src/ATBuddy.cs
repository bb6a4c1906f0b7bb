/*
 * Controls a buddy companion that trails the runner. In LateUpdate it eases toward the runner
 * position plus an offset, with a random sideways jitter every second. SetAbility records the
 * buddy's id and level and its vertical gap. When the buddy is at evolve step Level3, it registers
 * the first ability of its level-3 item as a buff on the runner and keeps the returned value info
 * for the timing getters. Other methods map character states to animator states, loop random idles
 * in the lobby, toggle the effect child and attach pooled effects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Tangent.Game;
using ElsarixFramework;
using AT;

public class ATBuddy : ATInGameObjectAbility
{
	private Animator	_animator = null;
	private GameObject	Effect;
	Transform			bipedTransform;

	private ItemTableMgr.Ability_Effect				curAbilityEffect = ItemTableMgr.Ability_Effect.None;
	private ItemTableMgr.Ability_TriggerCondition	curAbilityTriggerCondition = ItemTableMgr.Ability_TriggerCondition.None;
	/// <summary>
	/// Stays null when no level-3 ability is registered, so the three timing getters return 0.
	/// </summary>
	private ItemAbilityValueInfo					curBuddyAbilityValueInfo = null;

	private int	buddyId;
	private int buddyLevel;

	private TomRunnerController m_runner;
	private Vector3		m_targetOffset;
	private Vector3		m_randomMoveTargetPos;
	private Vector3		m_curOffset;
	/// <summary>
	/// Counts down to the next random sideways target; reset to 1 second.
	/// </summary>
	private float		m_randomMoveTimer;
	/// <summary>
	/// Added to the y coordinate every frame after smoothing.
	/// </summary>
	private float		gapY;
	private bool		isLobby;
	IEnumerator 		ani_iter;

    Animator animator
    {
        get
        {
            // The Animator is looked up once in children and cached; it stays null if none exists,
            // and PlayAnimation then does nothing.
            if (_animator != null)
            {
                return _animator;
            }

            _animator = gameObject.GetComponentInChildren<Animator>();

            return _animator;
        }
    }

    protected override void SetupActionsOnce()
	{
		AddToActionPool(new ShadowCaster(.15f));
	}

	void LateUpdate()
	{
		if (TimeManager.IsPaused())
		{
			return;
		}

		if (m_runner)
		{
			m_randomMoveTimer -= TimeManager.deltaTime;
			if (m_randomMoveTimer < 0)
			{
				m_randomMoveTimer = 1;
				// The x offset lies within ±0.2 because the point is inside a circle of radius
				// 0.2. z is zeroed and y is never set here, so only the sideways target changes.
				var rnd = UnityEngine.Random.insideUnitCircle*.2f;
				m_randomMoveTargetPos.x = rnd.x; 
				m_randomMoveTargetPos.z = 0;
			}

			var targetPos = m_runner.GetPosition() + m_targetOffset + m_randomMoveTargetPos;
			var myPos = GetPosition(); 
			var diff = targetPos - myPos;
			var moveSpeed = 10f;
			// Closes a fraction dt*10 of the gap each frame. At a dt of 0.02, that is 20% of the
			// remaining distance.
			myPos += diff*TimeManager.deltaTime*moveSpeed;
			// Because gapY is added after smoothing, y settles above the target. With a dt of 0.02
			// and a gapY of 0.035, the buddy rests about 0.175 above the target.
			myPos.y += gapY;
			// Depth snaps exactly to the target so the buddy never lags behind along z.
			myPos.z = targetPos.z;
			SetPosition(myPos);
		}
	}

	protected override void OnFirstInitialization ()
	{
		UnityEngine.Transform effectTransform = base.transform.FindChild("Effect");
		Effect = effectTransform.gameObject;
		bipedTransform = Radical.FindChildIncludingDeactivated(transform, "DummyEffect");
	}

	public void SetLobbyAnimation()
	{
		isLobby = true;
		PlayAnimation("Idle1");
		if (ani_iter != null)
		{
			// The previous loop is stopped first, so repeated calls leave only one idle coroutine
			// running.
			StopCoroutine (ani_iter);
		}
		ani_iter = PlayAnimationBuddy ();
		StartCoroutine (ani_iter);
	}

	IEnumerator PlayAnimationBuddy()
	{
		while (true)
		{
			yield return new WaitForSeconds(5f);
			// Every 5 seconds it picks Idle1, Idle2 or Idle3, since the integer Range excludes 4.
			PlayAnimation(string.Format("Idle{0}", UnityEngine.Random.Range(1,4)));
		}
	}
	
	public void SetOffsetPosition(Vector3 offset)
	{
		m_targetOffset = offset;
	}

	public void SetAbility(TomRunnerController runner, PlayerData.UserBuddyItem buddyData)
	{
		m_runner = runner;
		// Ability state is reset first so a buddy without a level-3 ability reports None and zero
		// times.
		curAbilityEffect = ItemTableMgr.Ability_Effect.None;
		curAbilityTriggerCondition = ItemTableMgr.Ability_TriggerCondition.None;
		curBuddyAbilityValueInfo = null;

		buddyId = buddyData.ItemId;
		var iteminfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(buddyId);

		// If the item data is missing, gapY keeps its previous value.
		if (iteminfo != null) {
			if (buddyId == 1000004) {
				gapY = 0.05f;
			} else {
				gapY = iteminfo.InGamePosY == 0f ? 0.035f : 0f;
			}
		}

		buddyLevel = buddyData.EvolveLevel;
		// Only the Level3 evolve step registers an ability; other levels leave the reset values.
		if (buddyData.EvolveLevel == (int)PlayerData.BuddyEvolveStep.Evolve01_Level3)
		{
			var info = MonoSingleton<ItemTableMgr>.instance.GetItemData(buddyData.Level3_AbilityID);
			if (info != null && info.ListItemAbility.Count > 0)
			{
				// Only the first ability in the list is registered, and curAbilityEffect records
				// its effect.
				switch (info.ListItemAbility[0].Ability.Effect)
				{
				case ItemTableMgr.Ability_Effect.AddHp:
					curBuddyAbilityValueInfo = runner.AddBuffDataByBuddy(
						ItemTableMgr.Ability_Effect.AddHp,
						runner.Heal,
						ItemTableMgr.Ability_TriggerCondition.Behavior_Click);
					break;
				case ItemTableMgr.Ability_Effect.AddSpeed:
					curBuddyAbilityValueInfo = runner.AddBuffDataByConstanceCheckConditionBuddy(
						ItemTableMgr.Ability_Effect.AddSpeed,
						ItemTableMgr.Ability_TriggerCondition.Behavior_Press,
						runner.IsBtnPress);
					break;
				case ItemTableMgr.Ability_Effect.ScoreMagnet:
					curBuddyAbilityValueInfo = runner.AddBuffDataByBuddy(
						ItemTableMgr.Ability_Effect.ScoreMagnet,
						null,
						ItemTableMgr.Ability_TriggerCondition.Behavior_Click,
						runner.IsBtnClick,
						runner.SetMagnet );
					break;
				default:
					break;
				}
				// This is recorded even for effects that have no case above, so the effect can be
				// set while the timing getters still return 0.
				curAbilityEffect = info.ListItemAbility[0].Ability.Effect;
				curAbilityTriggerCondition = info.ListItemAbility[0].Ability.TriggerCondition;
            }
		}
    }

    public void PlayAnimationByCharacterAniState(string state)
    {
        switch (state)
        {
            case "run":
                // Run is not played while a buddy skill is playing, so the skill animation is not
                // interrupted.
                if(!StageInGame.PlayingBuddySkill())
                    PlayAnimation("Run");
                break;
            
			case "Dead":
			PlayAnimation("Die");
                break;
            
            case "Action":
                PlayAnimation("Action1");
                break;
			case "CutSceneEnding":
				PlayAnimation("Idle2");
                // The buddy is turned to face backward for the ending cut scene.
                GetTransform().localRotation = Quaternion.Euler(0f, 180f, 0f);
				break;
            default:
                break;
        }
    }

	public void SetEffectBuddy(bool isUpdate)
    {
		Effect.SetActive(isUpdate);
		// The effect faces backward while active and resets to zero rotation when hidden.
		if (Effect.activeSelf) {
			GetTransform().localRotation = Quaternion.Euler(0f, 180f, 0f);
		} else {
			GetTransform().localRotation = Quaternion.Euler(0f, 0f, 0f);
		}
    }
    #region public 함수
    private void PlayAnimation(string state, float transitionDuration = .2f, float normalizedTime = float.NegativeInfinity, int layer = -1)
    {
        if (animator)
        {
            // A duration of exactly 0 switches states at once; any other value cross-fades, with
            // 0.2 seconds by default.
            if (transitionDuration != 0.0f)
            {
                animator.CrossFade(state, transitionDuration, layer, normalizedTime);
            }
            else
            {
                animator.Play(state, layer, normalizedTime);
            }
        }
    }
	
	public ItemTableMgr.Ability_Effect GetCurAbilityEffect()
	{
		return curAbilityEffect;
	}

	public ItemTableMgr.Ability_TriggerCondition GetCurAbilityTriggerCondition()
	{
		return curAbilityTriggerCondition;
	}

	public float GetAbilityMaxTime()
	{
		return curBuddyAbilityValueInfo == null ? 0 : curBuddyAbilityValueInfo.AbilityMaxTime;
	}

	public float GetAbilityClickMinTime()
	{
		return curBuddyAbilityValueInfo == null ? 0 : curBuddyAbilityValueInfo.MinCoolTime;
	}

	public float GetAbilityClickMaxTime()
	{
		return curBuddyAbilityValueInfo == null ? 0 : curBuddyAbilityValueInfo.MaxCoolTime;
    }

	public int GetBuddyID()
	{
		return buddyId;
	}

	public int GetBuddyLevel()
	{
		return buddyLevel;
	}

	public void AttachEffect(string effectName, bool isSkyEffect, Vector3 offset = default(Vector3) )
    {
        // Nothing is attached if a child with this name already exists, so repeated calls do not
        // duplicate the effect.
        if (Radical.FindChildIncludingDeactivated(transform, effectName))
            return;

		GameObject effect = Pool.Instantiate(effectName);

        if (isSkyEffect == false)
        {
            effect.transform.parent = transform;

            TomInGameEffect ef = effect.GetComponent<TomInGameEffect>();
            if (ef != null)
            {
                ef.SetTarget(transform, offset);
            }
        }
        else
        {
            // Each sky-effect attach shifts the DummyEffect transform by the offset, so offsets
            // add up across calls. The effect then sits at that transform's origin.
            bipedTransform.position += offset;
            effect.transform.parent = bipedTransform;
            effect.transform.localPosition = Vector3.zero;
        }
    }

	#endregion
}
