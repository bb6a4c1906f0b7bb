/*
 * Collectible pickup whose instances join the static m_items list on initialization and leave it
 * on deletion, so GetTheNearest searches only live ones. Each item runs two pooled actions: a
 * common action that either pulls it toward a magnet target or spins its mesh, and a shrinker
 * started by Disappear. Coin and score types can carry an Effect child that is shown while the
 * main hero has the matching double bonus.
 */
using UnityEngine;
using System;
using Tangent.Game;
using System.Collections.Generic;

public class TomInGameItem : TomInGameObject
{
    /// <summary>
    /// Runs without a time limit from initialization; SetMagnetized switches it from spinning to a
    /// 0.7-second pull toward a target.
    /// </summary>
    class InGameItemCommonAction : AIAction
    {
        protected override void OnExecution()
        {
            m_ownerItem = (TomInGameItem) GetOwner();
        }

        protected override void OnInit()
        {
            m_magnetizedTarget = null;

            SetExecutionTimeAsUnlimited();
            Execute();
        }

        public void SetMagnetized(Transform target, Vector3 offset)
        {
            // Repeated calls with the same target are ignored, so the pull timer is not restarted
            // every frame.
            if (m_magnetizedTarget != target)
            {
                Execute();
                SetExecutionTime(0.7f);
                m_magnetizedTarget = target;
                m_magnetizedTargetOffset = offset;
            }
        }

        protected override void OnUpdate()
        {
            if (TimeManager.IsPaused())
                return;

            if (GetOwner().IsDeleting())
                return;

            if (m_magnetizedTarget != null)
            {
                Vector3 newPos = m_magnetizedTarget.TransformPoint(m_magnetizedTargetOffset);
                float time = GetNormalizedExecutionTime();
                // Lerping from the current position by t⁴ keeps early frames slow and closes the
                // gap as t nears 1: at t = 0.5 the step is 6.25% of the remaining distance, and at
                // t = 1 the item lands on the target point.
                GetOwner().transform.position = Vector3.Lerp(GetOwner().transform.position, newPos, time * time * time * time) ;
            }
            else if(m_ownerItem.isRotatingItem)
            {
                if(m_ownerItem.m_type == TYPE.Coin2 ||
                    m_ownerItem.m_type == TYPE.Coin4)
                {
                    m_ownerItem.GetRotObject().transform.localRotation =
                        Quaternion.AngleAxis(Mathf.Repeat(Time.time * 180.0f, 360.0f), Vector3.up);
                }
                else
                {
                    float zPos = GetOwner().GetPosition().z;
                    // Other rotating types spin once with easing, then rest equally long; each
                    // phase lasts 1/1.5 ≈ 0.67 s, and items 10 units apart along z are a full
                    // phase out of step. Example: z = 0 at Time.time 0.2 gives t = 0.3, count 0
                    // (even), and SmoothStep(0, 360, 0.3) ≈ 78°.
                    float t = Time.time * 1.5f - zPos * 0.1f;
                    
                    int cnt = Mathf.FloorToInt(t);
                    if (cnt % 2 == 0)
                    {
                        t -= cnt;
                        m_ownerItem.GetRotObject().transform.localRotation =
                            Quaternion.AngleAxis(Mathf.SmoothStep(0.0f, 360.0f, t), Vector3.up);
                    }
                }
            }
        }

        TomInGameItem m_ownerItem;

        Transform m_magnetizedTarget;
        Vector3 m_magnetizedTargetOffset;
    }

    public static List<TomInGameItem> m_items = new List<TomInGameItem>();

    /// <summary>
    /// Linear scan that skips null and inactive items and compares squared distances; returns null
    /// when none qualifies.
    /// </summary>
    public static TomInGameItem GetTheNearest(Vector3 pos)
    {
        float nearestSqrDist = float.MaxValue;
        TomInGameItem nearestItem = null;

        for (int i = 0; i < m_items.Count; ++i)
        {
            TomInGameItem item = m_items[i];
            if (item != null && item.IsActiveObject)
            {
                float sqrDist = Vector3.SqrMagnitude(pos - item.GetPosition());
                if (sqrDist < nearestSqrDist)
                {
                    nearestItem = item;
                    nearestSqrDist = sqrDist;
                }
            }
        }

        return nearestItem;
    }

    InGameItemCommonAction	m_ai		= new InGameItemCommonAction();
    Tangent.Game.Action m_shrinker      = new Shrinker();

    bool isRotatingItem 
    {
        get
        {
            if (m_type == TYPE.Potion ||
                m_type == TYPE.Coin2 || m_type == TYPE.Coin3 || m_type == TYPE.Coin4 ||
                m_type == TYPE.Coin || m_type == TYPE.Score || m_type == TYPE.BMOCoin
                || m_type == TYPE.EventCoin
                )
            {
                return true;
            }
            return false;
        }
    }


    public bool isDoubleCoin 
    {
        get 
        {
            // Potion and the numbered coin types count as double coins and Score alone as a double
            // score; these two properties decide whether the Effect child is looked up.
            if (m_type == TYPE.Potion ||
                m_type == TYPE.Coin2 || m_type == TYPE.Coin3 || m_type == TYPE.Coin4
                )
            {
                return true;
            }
            return false;
        }
    }

    public bool isDoubleScore
    {
        get
        {
            if (m_type == TYPE.Score)
            {
                return true;
            }
            return false;
        }
    }
    


    protected override void SetupActionsOnce()
    {
        base.SetupActionsOnce();

        AddToActionPool(m_ai);
        AddToActionPool(m_shrinker);

        if (isRotatingItem)
        {
            // The spinning target is the first MeshRenderer found on this object or its children.
            m_rotator = GetComponentInChildren<MeshRenderer>().transform;
        }

        if (isDoubleCoin || isDoubleScore)
        {
            // The Effect child starts hidden; OnInitialization later matches it to the hero's
            // current bonus.
            Transform t = transform.FindChild("Effect");
            if (t != null)
            {
                EffectObj = t.gameObject;
                EffectObj.SetActive(false);
            }
        }
    }

    public Transform GetRotObject()
    {
        return m_rotator;
    }

    public GameObject GetEffectObject()
    {
        return EffectObj;
    }

    public void SetDoubleEffect(bool on)
    {
        if (EffectObj != null)
        {
            EffectObj.SetActive(on);
        }
    }

    private bool hasLightEffect
    {
        get
        {
            if (m_type == TYPE.Shoes ||
                m_type == TYPE.Magnet ||
                m_type == TYPE.RandomBox ||
                m_type == TYPE.Jetpack)
            {
                return true;
            }

            return false;
        }
    }

    protected override void OnInitialization()
    {
        SetRigidbody();
        m_items.Add(this);
        SetupTriggers();

        if (EffectObj != null)
        {
            // If no main hero exists, the effect keeps whatever state it already had.
            var hero = ((ATBattleManager)BattleManager.Instance).GetMain();
            if (hero != null)
            {
                if (isDoubleCoin)
                {
                    EffectObj.SetActive(hero.IsDoubleCoin());
                }
                else if (isDoubleScore)
                {
                    EffectObj.SetActive(hero.IsDoubleScore());
                }
                else
                {
                    EffectObj.SetActive(false);
                }
            }
        }

		// This optional object is hidden whenever the player's local optimization setting is on,
		// and shown otherwise.
		if (removeEffectForOptimization != null) {
			if( ElsarixFramework.MonoSingleton<PlayerData>.instance.LocalOptimization ){
				removeEffectForOptimization.SetActive(false);
			}else
				removeEffectForOptimization.SetActive(true);
		}
    }


    protected override void OnDelete()
    {
        // Scale returns to one and the item leaves m_items, so GetTheNearest stops returning it.
        transform.localScale = Vector3.one;
        m_items.Remove(this);

        if (effect)
        {
            Pool.Despawn(effect.gameObject, 0);
        }
    }

    public void SetMagnetized(Transform target, Vector3 offset)
    {
        m_ai.SetMagnetized(target, offset);
    }

    public void Disappear(float duration = 0.1f)
    {
        // Delete and the shrinker receive the same duration, 0.1 seconds by default.
        Delete(duration);
        m_shrinker.SetExecutionTime(duration);
        m_shrinker.Execute();
    }

    private GameObject EffectObj;
    private Transform effect;

    public GameObject removeEffectForOptimization;
    private Transform m_rotator;
	int groupID;
}
