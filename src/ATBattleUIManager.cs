/*
 * Shows a UI element for each mob: a floating HP label created for every ATMob that appears in
 * BATTLE or BOSS mode. Start registers creation, destruction, HP and death callbacks with
 * BattleManager and loads the UI template and canvas. It also creates one icon element used for
 * skill icons. The HP labels are kept in m_uiList and looked up by owner, and they are destroyed
 * when their mob dies or is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Tangent.Game;
using ElsarixFramework;

public class ATBattleUIManager : MonoBehaviour {

	/// <summary>
	/// Set in Start and cleared in OnDestroy, so it is null before Start and after destruction.
	/// </summary>
	public static ATBattleUIManager Instance;
	private GameObject m_mobUITemplate;
	private Canvas m_parentCanvas;
	private List<InGameObjectUI> m_uiList = new List<InGameObjectUI>();
	private InGameObjectUI m_MainIconUI = null;

	// Use this for initialization
	void Start ()
	{
		BattleManager.Instance.SetObjectCallback(OnInGameObjectCreation, OnInGameObjectDestroy, OnInGameObjectHPUpdate, OnInGameObjectDeath);

        Instance = this;
		m_mobUITemplate = MonoSingleton<ObjectMgr>.instance.GetObject("InGameObjectUI");
		m_parentCanvas = BuildUI.Instance.GetCanvas("InGameCanvas");
		OnInGameObjectIconCreation();
	}

	void OnDestroy()
	{
        Instance = null;
    }

	public Canvas GetCanvas()
	{
		return m_parentCanvas;
	}

	private void OnInGameObjectCreation(Actor o)
	{
		// Mobs created in any other mode get no label, so HP updates and destruction for them find
		// nothing in m_uiList.
		if ((BattleManager.Instance as ATBattleManager).GetMode() == ATBattleManager.MODE.BATTLE
			|| (BattleManager.Instance as ATBattleManager).GetMode() == ATBattleManager.MODE.BOSS)
		{
			if (o is ATMob)
			{
				var ui = GameObject.Instantiate (m_mobUITemplate) as GameObject;
				ui.transform.SetParent (m_parentCanvas.transform);
				ui.transform.position = Vector3.zero;
				var rect = ui.GetComponent<RectTransform>();
				rect.localScale = Vector3.one;
				var inGameObjectUI = ui.GetComponent<InGameObjectUI>();
				inGameObjectUI.SetUIType(InGameObjectUI.UIType.HP);
				// Registered by owner so the HP and destroy callbacks can find this element with
				// List.Find.
				m_uiList.Add (inGameObjectUI);
				inGameObjectUI.SetOwner(o as InGameObject);
			}
		}
	}

	private void OnInGameObjectIconCreation()
	{
		// Ensures a single icon element exists.
		if (m_MainIconUI != null)
			return;
		var ui = GameObject.Instantiate (m_mobUITemplate) as GameObject;
		ui.transform.SetParent (m_parentCanvas.transform);
		ui.transform.position = Vector3.zero;
		var rect = ui.GetComponent<RectTransform>();
		rect.localScale = Vector3.one;
		m_MainIconUI = ui.GetComponent<InGameObjectUI>();
		m_MainIconUI.SetUIType(InGameObjectUI.UIType.Icon);
	}

    public void ShowSkillIcon(Sprite sprite, Sprite sprite_bg)
    {
		if (m_MainIconUI != null)
		{
			m_MainIconUI.ShowSkillIcon(sprite, sprite_bg);
		}
    }

	private void OnInGameObjectHPUpdate(Actor o, float amount)
	{
		if (o is ATMob)
		{
			var ui = m_uiList.Find(a => a.GetOwner() == o);
			if (ui != null)
			{
				// The amount is shown as an absolute value truncated to int; for example, -12.7
				// displays as "12".
				if (amount < 0)
				{
					amount *= -1;
				}
				ui.ShowText(string.Format("{0}", (int)amount));
			}
		}
	}

	private void OnInGameObjectDeath(Actor o)
	{
		// Death is handled like destruction, so the label is removed at death and a later destroy
		// callback finds nothing to remove.
		OnInGameObjectDestroy(o);
	}

	private void OnInGameObjectDestroy(Actor o)
	{
		if (o is ATMob)
		{
			var ui = m_uiList.Find(a => a.GetOwner() == o);
			
			if (ui != null)
			{
				GameObject.Destroy(ui.gameObject);
				m_uiList.Remove(ui);
			}
		}
	}
}
